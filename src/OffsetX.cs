/*
 * Scrolls a material's _mask texture diagonally each frame at speed units per second.
 */
using UnityEngine;

public class OffsetX : MonoBehaviour {

    public Material mat;
    public float speed;

    void Update () {
        mat.SetTextureOffset("_mask", mat.GetTextureOffset("_mask") + new Vector2(Time.deltaTime * speed, -Time.deltaTime * speed));
	}
}
