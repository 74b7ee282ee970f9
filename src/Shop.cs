/*
 * Runs the character shop. `characters` holds the Character templates, and `instancias` holds
 * display copies on stands under podio, which Populate builds on enable and DePopulate destroys.
 * Dragging moves podio sideways, and Update turns its x into `nearest`, the negated index of the
 * centered character. Update also applies inertia and snapping and sets SelectButton's state. The
 * `active` setter keeps a separate in-game instance of the chosen template and hands it to the
 * player. A random draw (sorteo) freezes dragging while CO_Sorteo flashes stands and reveals
 * whichever instance is flagged active.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Skin
{
	public int id;
	public Texture texture;
	public Sprite sprite;
	public bool owned;
	public bool active;
}

public class Shop : MonoBehaviour
{
	public static Shop instance;
	public GameObject ShopBackground;
	public Image panelCentral;
	public int ownedNbr;
	public GameObject shopInterface;
	public GameObject sorteoInterface;
	[Space]
	public Sprite spriteFly;
	public Sprite spriteClimb;
	public Sprite spriteMagnet;

	/// <summary>
	/// In-game instance created by the active setter, not a template and not a shop display copy.
	/// </summary>
	public Character _active;
	[Space]
	public List<Character> characters = new List<Character>();
	public List<Character> instancias = new List<Character>();
	public Transform podio;
	public float separacion = 1.35f;
	public Transform soporte;
	public Transform sombra;
	/// <summary>
	/// Scales a drag: a drag across the full screen width moves podio 3 units, about 2.2 slots at
	/// separacion 1.35.
	/// </summary>
	public float scrrenmult = 3;
	bool pressed;
	float vel;
	[Space]
	public SelectButton selectButton;
	/// <summary>
	/// Zero or negative: podio x -2.7 with separacion 1.35 rounds to -2, which centers
	/// characters[2].
	/// </summary>
	public float nearest = 0;


	//SORTEO
	public float sorteoTime;
	public bool sorteo;
	public bool is_IOS;
	public Character active
	{
		get { return _active; }
		set
		{
			// Null is ignored, so a failed SetActiveChar lookup leaves the current character in
			// place.
			if (value == null)
			{
				return;
			}
			SetActiveChar(value._name);
			// The old in-game instance is destroyed before a fresh copy of the template is made,
			// so only one exists at a time.
			if (_active != null) Destroy(active.gameObject);
			GameObject temp = Instantiate(value.gameObject);
			_active = temp.GetComponent<Character>();
			PlayerPrefs.SetString("active", _active._name);
			ArrayControl.instance.player.player = _active.GetComponent<Player>();
			ArrayControl.instance.player.Restart();
		}
	}

	public void Init()
	{
		is_IOS = false;

		// Seeds the one key that ClearStored never deletes, before Reload runs each character's
		// Load.
		if (!PlayerPrefs.HasKey("Timmy")) PlayerPrefs.SetInt("Timmy", 1);
		Reload();

	}

	public void Reload()
	{
		int n = 0;
		List<Character> toRemove = new List<Character>();
		foreach (var _item in characters)
		{
			_item.Load();
			if (is_IOS && _item.noIOS)
			{
				toRemove.Add(_item);
			}
			else if (_item.owned) n++;
		}

		// Removal waits until after the loop, because changing a List inside its own foreach
		// throws.
		foreach (var item in toRemove)
		{
			characters.Remove(item);
		}

		ownedNbr = n;
	}

	[ContextMenu("Limpiar")]
	public void ClearStored()
	{
		Debug.LogWarning("Borrando");
		foreach (var item in characters)
		{
			if (item._name != "Timmy")
			{
				PlayerPrefs.DeleteKey(item._name);
				item.owned = false;
			}
		}
		// Outside a game, the active character falls back to Timmy, the only one still owned.
		if(!GameController.instance.inGame)
			active = SetActiveChar("Timmy");
	}

	[ContextMenu("SORTEO")]
	public void Sorteo()
	{
		// While sorteo is set, Update and HandleAction return early, so the draw animation has
		// sole control of podio.
		sorteo = true;
		InterfaceControl.instance.Sorteo();
		MusicController.Sorteo();
	}

	public IEnumerator CO_Sorteo()
	{
		List<int> pendientes = new List<int>();
		int count = 0;
		panelCentral.materialForRendering.SetFloat("_intensity", 2);
		foreach (var item in characters)
		{
			pendientes.Add(count);
			count++;
		}
		yield return new WaitForSeconds(.3f);

		// The integer Random.Range excludes its upper bound, so 20 to 24 flashes, or one if there
		// is only a single character.
		count = Random.Range(20, 25);
		if (pendientes.Count == 1) count = 1;
		int initcount = count;

		int cur = pendientes[Random.Range(0, pendientes.Count)];
		podio.position = new Vector3(-cur * separacion, 0, 0);
		instancias[cur].soporte.Hide();
		while (count > 0)
		{
			instancias[cur].transform.parent.localScale = Vector3.zero;

			int anterior = cur;
			cur = pendientes[Random.Range(0, pendientes.Count)];
			// Never repeats the previous index unless only one exists, so every flash visibly
			// moves.
			while (pendientes.Count > 1 && cur == anterior)
				cur = pendientes[Random.Range(0, pendientes.Count)];

			podio.position = new Vector3(-cur * separacion, 0, 0);
			instancias[cur].soporte.Hide();
			instancias[cur].transform.parent.localScale = Vector3.one;
			// Brings the centered character forward: world x 0 gives local z -2, and |x| 1 gives
			// 0. Update applies the same formula.
			instancias[cur].transform.localPosition = new Vector3(0, 0, (-1 + Mathf.Abs(instancias[cur].transform.position.x)) * 2);
			// The curve is sampled by progress: with initcount 20, the first step uses 0 and the
			// last 0.95, so the curve sets how the pace changes.
			float delay = GameController.instance.sorteoTiming.Evaluate(1 - (float)count / initcount);
			GameController.instance.audios.TapSorteo();
			yield return new WaitForSeconds(delay);
			count--;
		}
		GameController.instance.audios.SorteoEnd();
		instancias[cur].transform.parent.localScale = Vector3.zero;
		count = 0;
		// The reveal shows the instance flagged active, not the last flashed index; podio moves to
		// that index.
		foreach (var item in instancias)
		{
			if (item.active)
			{
				podio.position = new Vector3(-count * separacion, 0, 0);

				item.transform.parent.localScale = Vector3.one;
				item.transform.localPosition = new Vector3(0, 0, (-1 + Mathf.Abs(item.transform.position.x)) * 2);

				item.gameObject.AddComponent<RotateChar>();

				Transform text = item.transform.Find("Text");

				// Moves the label onto the stand so it no longer follows the character's own
				// transform.
				text.parent = item.transform.parent;
				text.gameObject.SetActive(true);
			}
			count++;
		}
		DisableSwipe();
		sorteo = false;
		PurchaseAnim(false);
		shopInterface.SetActive(false);
		sorteoInterface.SetActive(true);
			MusicController.PlayShop();
	}

	/// <summary>
	/// Same reveal as the end of CO_Sorteo, without the flashing; every other stand is hidden.
	/// </summary>
	public void ChallengeSuccess()
	{
		int count = 0;
		GameController.instance.audios.SorteoEnd();
		foreach (var item in instancias)
		{
			if (item.active)
			{
				podio.position = new Vector3(-count * separacion, 0, 0);

				item.transform.parent.localScale = Vector3.one;
				item.transform.localPosition = new Vector3(0, 0, (-1 + Mathf.Abs(item.transform.position.x)) * 2);

				item.gameObject.AddComponent<RotateChar>();

				Transform text = item.transform.Find("Text");

				text.parent = item.transform.parent;
				text.gameObject.SetActive(true);
			}
			else
			{
				item.transform.parent.localScale = Vector3.zero;
			}
			count++;
		}
		DisableSwipe();
		sorteo = false;
		PurchaseAnim(false);
		shopInterface.SetActive(false);
		sorteoInterface.SetActive(true);
		MusicController.PlayShop();
	}

	private void Update()
	{
		if (sorteo) return;

		foreach (var item in instancias)
		{
			if (item.transform.position.x > -1 && item.transform.position.x < 1)
			{
				item.transform.localPosition = new Vector3(0, 0, (-1 + Mathf.Abs(item.transform.position.x)) * 2);
			}
			else
			{
				item.transform.localPosition = Vector3.zero;
			}
		}

		// Clamped to the valid range -(Count-1)..0, so the index -nearest used below stays inside
		// characters.
		nearest = Mathf.Clamp(Mathf.Round(podio.position.x / separacion), -(characters.Count - 1), 0);
		if (!pressed)
		{

			vel = Mathf.Lerp(vel, 0, Time.deltaTime * 3);

			// Past either end while still moving outward, the velocity is halved and reversed,
			// which bounces the carousel.
			if ((podio.position.x / separacion) < -characters.Count && vel < 0)
			{
				vel /= 2;
				vel = -vel;
			}
			if ((podio.position.x / separacion) > 1 && vel > 0)
			{
				vel /= 2;
				vel = -vel;
			}


			if (Mathf.Abs((podio.position.x * separacion) - nearest) > 0.001f)
			{
				float mult = 1;
				// At low speed the lerp factor is divided by the distance left, so the last
				// stretch closes faster; Lerp caps the factor at 1.
				if (Mathf.Abs(vel) < 3)
				{
					mult = Mathf.Abs((podio.position.x / separacion) - nearest);
				}
				// Within 0.01 of a slot it snaps exactly, which keeps the lerp from creeping
				// forever.
				if (Mathf.Abs((podio.position.x / separacion) - nearest) < 0.01f)
				{
					podio.position = new Vector3(nearest * separacion, podio.position.y, podio.position.z);

				}
				else
				{
					podio.position = Vector3.Lerp(podio.position, new Vector3(nearest * separacion, podio.position.y, podio.position.z), Time.deltaTime / mult);
				}
			}

			if (Mathf.Abs(vel) > 0.3f)
			{
				podio.position += new Vector3(vel / Screen.width * scrrenmult, 0, 0);
			}
			// Below 0.1 the velocity is zeroed; between 0.1 and 0.3 it no longer moves podio but
			// keeps decaying.
			if (Mathf.Abs(vel) < 0.1f) vel = 0;
		}

		// Hard limits that apply even while dragging.
		if ((podio.position.x / separacion) < -characters.Count)
		{
			podio.position = new Vector3(-characters.Count * separacion, podio.position.y, podio.position.z);
			vel /= 3;
		}
		if ((podio.position.x) > 1f)
		{
			podio.position = new Vector3(1, podio.position.y, podio.position.z);
			vel /= 3;
		}
		if (selectButton.gameObject.activeInHierarchy)
		{
			// Fast spinning greys the button out; otherwise ownership of the centered character
			// chooses between select and buy.
			if (Mathf.Abs(vel) > 10)
			{
				selectButton.Undefined();
			}
			else if (characters[(int)-nearest].owned)
			{
				selectButton.Select();
			}
			else if (!characters[(int)-nearest].owned)
			{
				selectButton.Buy();
			}
		}
	}

	private void OnEnable()
	{
		ShopBackground.SetActive(true);
		panelCentral.GetComponent<Image>().material.color = GameController.instance.escenarios.activo.color3;
		EnableSwipe();
		Populate();
	}

	/// <summary>
	/// Each += adds another subscription, so every call must be matched by DisableSwipe or
	/// OnDisable.
	/// </summary>
	void EnableSwipe()
	{
		if (SwipeManager.instance != null)
		{
			// getStatus carries the drag; the other three events only end the press, handing podio
			// back to inertia and snapping.
			SwipeManager.instance.getStatus += HandleAction;
			SwipeManager.instance.onLongPress += HandleNone;
			SwipeManager.instance.onSwipe += HandleNone;
			SwipeManager.instance.onTap += HandleNone;
		}

	}

	void DisableSwipe()
	{
		if (SwipeManager.instance != null)
		{
			SwipeManager.instance.getStatus -= HandleAction;
			SwipeManager.instance.onLongPress -= HandleNone;
			SwipeManager.instance.onSwipe -= HandleNone;
			SwipeManager.instance.onTap -= HandleNone;
		}
	}

	private void HandleAction(SwipeAction obj)
	{
		if (sorteo) return;
		pressed = true;
		// The drag moves podio directly, and its delta is stored as the inertia velocity used
		// after release.
		podio.position += new Vector3(obj.delta.x / Screen.width * scrrenmult, 0, 0);
		vel = obj.delta.x;
	}

	private void HandleNone(SwipeAction obj)
	{
		pressed = false;
	}

	private void OnDisable()
	{
		if (ShopBackground != null)
		{
			ShopBackground.SetActive(false);
		}
		SwipeManager.instance.getStatus -= HandleAction;
		SwipeManager.instance.onLongPress -= HandleNone;
		SwipeManager.instance.onSwipe -= HandleNone;
		SwipeManager.instance.onTap -= HandleNone;
		DePopulate();
	}

	public void Populate()
	{
		// During a draw the normal shop UI stays hidden and every stand starts at scale zero, so
		// CO_Sorteo can reveal them one at a time.
		shopInterface.SetActive(!sorteo);
		sorteoInterface.SetActive(false);
		DePopulate();
		podio.position = Vector3.zero;
		int pos = 0, initialpos = 0;
		foreach (var item in characters)
		{
			Transform stand = Instantiate(soporte);
			// Stands sit at i*separacion under podio, so podio x = -i*separacion centers index i;
			// Update's nearest relies on this.
			stand.position = new Vector3(pos * separacion, -10, 7);
			stand.parent = podio;

			Character temp = Instantiate(item);
			temp.transform.parent = stand;
			temp.transform.localPosition = Vector3.zero;
			temp.soporte = stand.GetComponent<Soporte>();

			Animator anim = temp.GetComponent<Animator>();
			anim.SetTrigger("Shop");
			anim.SetFloat("Blend", Random.Range(0f, 4f));

			Instantiate(sombra, temp.transform);

			temp.transform.Rotate(new Vector3(0, 180, 0));
			instancias.Add(temp);
			// Starts the carousel on the active template's index.
			if (item.active) initialpos = pos;

			Player player = item.GetComponent<Player>();

			stand.GetComponent<Soporte>().Display(item.alias != string.Empty && is_IOS ? item.alias : item._name, player.power.tipo, item.owned);

			if(sorteo)
			{
				stand.localScale = Vector3.zero;
			}


			pos++;
		}
		podio.position = new Vector3(-initialpos * separacion, 0, 0);
		if (active != null)
			PoolManager.RecicleAll();

	}

	/// <summary>
	/// Destroying each stand also removes the character parented to it; the null check skips copies
	/// already destroyed.
	/// </summary>
	public void DePopulate()
	{
		foreach (var item in instancias)
		{
			if (item != null)
				Destroy(item.transform.parent.gameObject);
		}
		instancias.Clear();

	}

	public void Sortea()
	{
		// With fewer than 100 coins the call does nothing; otherwise 100 are spent before the draw
		// starts.
		if (GameController.instance.monedas < 100)
		{
			return;
		}
		GameController.instance.monedas -= 100;

		if (Social.localUser.authenticated)
		{
			PlayGamesPlatform.Instance.Events.IncrementEvent("PLAY_GAMES_EVENT_ID_PLACEHOLDER", 100);
		}

		Sorteo();
	}

	/// <summary>
	/// Picks uniformly among unowned templates, grants it, makes it the in-game character and
	/// reports it; with nothing unowned it does nothing.
	/// </summary>
	public void CO_Sortea()
	{
		List<Character> candidatos = new List<Character>();

		foreach (var item in this.characters)
		{
			if (!item.owned)
			{
				candidatos.Add(item);
			}
		}
		int RandomLootbox = Random.Range(0, candidatos.Count);
		if (candidatos.Count > 0)
		{
			candidatos[RandomLootbox].Get();
			active = candidatos[RandomLootbox];
			APICom.instance.EarnChar(active._name);
		}
	}

	/// <summary>
	/// Swaps in a random unowned character without Get or the PlayerPrefs write the active setter
	/// does, so it stays unowned and the saved choice is unchanged.
	/// </summary>
	public void Challenge()
	{
		List<Character> candidatos = new List<Character>();

		foreach (var item in this.characters)
		{
			if (!item.owned)
			{
				candidatos.Add(item);
			}
		}
		int RandomLootbox = Random.Range(0, candidatos.Count);
		if (candidatos.Count > 0)
		{
			if (_active != null) Destroy(active.gameObject);
			_active = candidatos[RandomLootbox];
			SetActiveChar(_active._name);
			GameObject temp = Instantiate(candidatos[RandomLootbox].gameObject);
			_active = temp.GetComponent<Character>();
			ArrayControl.instance.player.player = _active.GetComponent<Player>();
			ArrayControl.instance.player.Restart();
		}

	}

	/// <summary>
	/// Restores the saved choice. If that name matches nothing, the null result is ignored and,
	/// when still empty, the first template is used.
	/// </summary>
	public static void ResetActive()
	{
		if (PlayerPrefs.HasKey("active"))
			instance.active = instance.SetActiveChar(PlayerPrefs.GetString("active"));
		if (instance.active == null)
			instance.active = instance.SetActiveChar(instance.characters[0]._name);
	}

	/// <summary>
	/// Flags the matching template(s) active and all others inactive, recounts ownedNbr, and
	/// returns the last match or null. An empty name returns at once without touching any flag.
	/// </summary>
	public Character SetActiveChar(string character)
	{
		Character temp = null;
		int n = 0;

		if (string.IsNullOrEmpty(character))
		{
			return temp;
		}

		foreach (var item in characters)
		{
			if (item._name == character)
			{
				item.active = true;
				temp = item;
			}
			else
			{
				item.active = false;
			}
			if (item.owned)
			{
				n++;
			}

		}
		ownedNbr = n;
		return temp;
	}

	public void SelectCurrent()
	{
		// nearest is zero or negative, so negating it gives the centered index.
		int current = (int)-nearest;
		// A failed purchase opens the coin shop. On success the shop plays the purchase animation
		// and shrinks instances whose name differs from active.
		if (!characters[current].owned)
		{
			if (!characters[current].Purchase())
			{
				InterfaceControl.instance.OpenCoinShop();
				return;
			}
			else
			{
				PurchaseAnim(true);
				shopInterface.SetActive(false);
				foreach (var item in instancias)
				{
					if (item._name != active._name)
					{
						StartCoroutine(item.ScaleDown());
					}
				}
			}
		}
		else if (characters[current].owned)
		{
			active = characters[current];
			APICom.instance.SelectChar(active._name);
			PurchaseAnim(true);
			shopInterface.SetActive(false);
			GameController.instance.audios.SorteoEnd();
			foreach (var item in instancias)
			{
				if (item._name != active._name)
				{
					StartCoroutine(item.ScaleDown());
				}
			}
		}

	}

	/// <summary>
	/// Plays the animation only on the display copy named like active; close is passed straight to
	/// Player.
	/// </summary>
	public void PurchaseAnim(bool close)
	{
		foreach (var item in instancias)
		{
			if (item._name == active._name)
			{
				item.GetComponent<Player>().PurchaseAnim(close);
			}
		}
	}

	/// <summary>
	/// Linear search that returns null when no name matches; SelectButton reads diamantes from the
	/// result without checking.
	/// </summary>
	public Character GetCharacter(string name)
	{
		foreach (var item in characters)
		{
			if (item._name == name)
			{
				return item;
			}
		}
		return null;
	}

	public void WaitAndClose()
	{
		StartCoroutine(CO_WaitAndClose());
	}

	IEnumerator CO_WaitAndClose()
	{
		// A half-second pause before InterfaceControl closes the shop.
		yield return new WaitForSeconds(0.5f);
		InterfaceControl.instance.CloseShop();
	}

	public string NearestName()
	{
		return characters[(int)-nearest]._name;
	}

}
