/*
 * After movement each frame, moves the object 35 pixels from the screen's left edge, keeping its
 * screen height.
 */
using UnityEngine;

public class PlaceAtBorder : MonoBehaviour {

    void Start () {

    }
	
   void LateUpdate()
    {
        Vector3 res = Camera.main.WorldToScreenPoint(transform.position);
        res.x = 35;
        Vector3 wor = Camera.main.ScreenToWorldPoint(res);
        // World z is fixed at -0.01 whatever depth the conversion gave.
        wor.z = -0.01f;
        transform.position = wor;
    }
}
