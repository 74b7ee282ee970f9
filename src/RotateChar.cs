/*
 * Spins the object about its Y axis at speed degrees per second.
 */
using UnityEngine;

public class RotateChar : MonoBehaviour {

    public float speed = 70f;
	void Update () {
        transform.Rotate(new Vector3(0, Time.deltaTime * speed, 0));
	}
}
