/*
 * Runs a gift-box screen. On enable it resets to the closed box; the first tap starts a timed
 * shaking coroutine that opens the box and credits random coins; a second tap returns to the main
 * menu. Which prompt text is visible decides what a tap does.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Gift : MonoBehaviour
{
    public Text tapToCollect;
    public Text tapToContinue;
    public Text premio;
    public Image Box;
    public Image BoxOpen;
    public float timeToOpen = 1, desplazamiento = 40, rotacion = 15, fuerza = 0.9f;
    public ParticleSystem particles;
    float opentime;
    bool opening;
    Vector3 initpos;
    Quaternion initrot;
    void Start()
    {
        initpos = Box.transform.localPosition;
        // The rest pose is kept so the box can snap back after shaking.
        initrot = Box.transform.localRotation;

    }
    void OnEnable()
    {
        CameraMovement.instance.posicion = CameraMovement.Posicion.Tienda;
        ArrayControl.instance.Destroy();
        tapToCollect.gameObject.SetActive(true);
        tapToContinue.gameObject.SetActive(false);
        Box.gameObject.SetActive(true);
        BoxOpen.gameObject.SetActive(false);
        premio.gameObject.SetActive(false);
        particles.Stop();
    }


    public void OnClick()
    {
        // The visible prompt acts as the state: tapToCollect while closed, neither prompt during
        // the animation so taps do nothing, and tapToContinue after the reward.
        if (tapToCollect.gameObject.activeSelf)
        {

            OpenGift();
        }
        else if (tapToContinue.gameObject.activeSelf)
        {
            InterfaceControl.instance.MainMenu();
            this.transform.parent.gameObject.SetActive(false);
        }
    }

    void OpenGift()
    {
        opentime = Time.time;
        opening = true;
        tapToCollect.gameObject.SetActive(false);
        StartCoroutine(Co_OpenGift());
    }
    IEnumerator Co_OpenGift()
    {
        yield return null;
        // Shakes for timeToOpen seconds from the tap. Each frame moves a fuerza fraction of the
        // way toward a random offset within desplazamiento and a random roll within rotacion.
        while (opentime + timeToOpen > Time.time)
        {
            Vector3 randPos = Random.insideUnitCircle * desplazamiento;
            Vector3 randRot = Vector3.zero;
            randPos.z = initpos.z;
            randRot.z = Random.Range(-rotacion, rotacion);

            Box.transform.localPosition = Vector3.Lerp(Box.transform.localPosition, randPos, fuerza);
            Box.transform.localRotation = Quaternion.Slerp(Box.transform.localRotation, Quaternion.Euler(randRot), fuerza);


            yield return new WaitForEndOfFrame();
        }


        // A last shake at a third of the strength, and then the box snaps back to its rest pose
        // before the open sprite replaces it.
        Vector3 smallPos = Random.insideUnitCircle * desplazamiento / 3f;
        Vector3 smallRot = Vector3.zero;
        smallRot.z = Random.Range(-rotacion, rotacion) / 3f;

        Box.transform.localPosition = Vector3.Lerp(Box.transform.localPosition, smallPos, fuerza);
        Box.transform.localRotation = Quaternion.Slerp(Box.transform.localRotation, Quaternion.Euler(smallRot), fuerza);


        yield return new WaitForEndOfFrame();

        Box.transform.localPosition = initpos;
        Box.transform.localRotation = initrot;

        yield return new WaitForEndOfFrame();
        GameController.instance.audios.GetGift();
        BoxOpen.transform.localPosition = Box.transform.localPosition;
        Box.gameObject.SetActive(false);
        BoxOpen.gameObject.SetActive(true);
        // The integer Range excludes its maximum, so the reward is 25 to 89 coins. Adding it
        // through monedas also counts it in the lifetime and per-run totals and saves it.
        int randCoins = Random.Range(25, 90);
        GameController.instance.monedas += randCoins;
        GameController.instance.nextreward = 0;
        APICom.instance.GetGift(randCoins);
        premio.text = "+" + randCoins.ToString();
        premio.gameObject.SetActive(true);
        particles.Play();

        yield return new WaitForSeconds(0.5f);
        tapToContinue.gameObject.SetActive(true);
    }
}
