/*
 * A breakable hold whose material _intensidad rises from intensidadInicial toward 1 over
 * tiempoCiclo seconds while the player is on it; playerin enables or disables that countdown. Past
 * 1, with the buffer's side list empty, the hold is released to physics, pushed by an explosion
 * force, clanks and makes the player fall. An active Climb or Fly power freezes the rise. Reset
 * restores the start value and the hold's pose for reuse.
 */
using UnityEngine;

public class Rompible : MonoBehaviour {
    Material mat;
    public Renderer rend;
    public Rigidbody agarre;
    public float intensidadInicial;
    [HideInInspector]
    public float intensidad;
    public float tiempoCiclo;
    public AudioSource aud;
    public AudioClip clank;
    public bool _playerin;

	void Start () {
        mat = rend.material;
        mat.SetFloat("_intensidad", intensidad);
	}

    public void Reset()
    {
        intensidad = intensidadInicial;
        // Reset leaves the component disabled, so Update does not run until playerin is set true.
        enabled = false;
        mat = rend.material;
        mat.SetFloat("_intensidad", intensidad);
        agarre.isKinematic = true;
        agarre.transform.localPosition = Vector3.zero;
        agarre.transform.localRotation = Quaternion.identity;        
    }

    void OnEnable()
    {                
        aud.PlayDelayed(0.1f);
    }

    void OnDisable()
    {
        aud.Stop();
    }

    public bool playerin
    {
        get { return _playerin; }
        set
        {
            if (value)
            {                
                enabled = true;
            }
            else
            {
                enabled = false;                
            }
            _playerin = value;
        }
    }

    void Update () {
        if ((ArrayControl.instance.player.player.power.tipo == Autopilot.Type.Climb || ArrayControl.instance.player.player.power.tipo == Autopilot.Type.Fly) && ArrayControl.instance.player.player.power.IsActive())
        {

        }
        else
            intensidad = intensidad + (Time.deltaTime / tiempoCiclo) * (1 - intensidadInicial);
        mat.SetFloat("_intensidad", intensidad);
        if (intensidad > 1 && ArrayControl.instance.buffer.side.Count == 0)
        {
            aud.Stop();
            agarre.isKinematic = false;
            agarre.AddExplosionForce(400f, agarre.transform.position + new Vector3(0.1f, Random.Range(0.1f,0.2f) , Random.Range(0.1f, 0.2f)), 1f);
            enabled = false;
            aud.PlayOneShot(clank);
            ArrayControl.instance.player.player.SetFall();
        }
	}
}
