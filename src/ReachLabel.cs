/*
 * On enable, shows the active character's desbloqueo value as the label text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReachLabel : MonoBehaviour {

	void OnEnable()
    {
        GetComponent<Text>().text = Shop.instance.active.desbloqueo.ToString();
    }
}
