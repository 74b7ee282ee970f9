/*
 * Shows one character's shop label: the name is coloured by ownership and by selection, the climb
 * or magnet badge by autopilot type, and Display then moves both under the child Character; Hide
 * and Show toggle the same two objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.SceneManagement;

public class Soporte : MonoBehaviour
{

	public Text nombre;
	public GameObject extraUp;
	public GameObject extraMagnet;
	public Color owned = Color.white;
	public Color notOwned = Color.grey;
	public Color selected = Color.yellow;

	public void Display(string _nombre, Autopilot.Type _extra, bool _owned)
	{
		nombre.text = _nombre;
		nombre.color = _owned ? owned : notOwned;
		extraUp.SetActive(_extra == Autopilot.Type.Climb || _extra == Autopilot.Type.Fly);
		extraMagnet.SetActive(_extra == Autopilot.Type.Iman);
		// Checked last so the active character shows the selected colour over its owned or
		// not-owned colour.
		if (_nombre == Shop.instance.active._name) nombre.color = selected;

		Transform p = transform.GetComponentInChildren<Character>().transform;
		nombre.transform.SetParent(p, true);
		extraUp.transform.parent.SetParent(p, true);
	}

	public void Hide()
	{
		nombre.gameObject.SetActive(false);
		extraUp.transform.parent.gameObject.SetActive(false);
	}

	public void Show()
	{
		nombre.gameObject.SetActive(true);
		extraUp.transform.parent.gameObject.SetActive(true);
	}
}
