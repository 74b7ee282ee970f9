/*
 * Deactivates its own object whenever it is enabled while the shop reports iOS.
 */
using UnityEngine;

public class HideOnIos : MonoBehaviour
{

    void OnEnable()
    {
        if (Shop.instance.is_IOS)
        {
            this.gameObject.SetActive(false);
        }

    }
}
