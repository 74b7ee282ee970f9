/*
 * Moves the camera between four set-ups: in-game, shop, lottery and challenge. Setting posicion
 * snaps the camera to that set-up's start pose and field of view. Update then eases it each frame
 * toward the set-up's end position and rotation. While in-game, the easing waits until the
 * player's line is no longer 0.
 */
using UnityEngine;

[System.Serializable]
public class CameraPos {
    public Transform parent;
    public Vector3 initPos;
    public Vector3 endPos;
    public Vector3 initRot;
    public Vector3 endRot;
    public float FOV;

    public void PlaceInit(Transform transform, Camera cam) {
        transform.parent = parent;
        // Position is set locally under the new parent, but rotation is set in world space from
        // initRot.
        transform.localPosition = initPos;
        transform.rotation = Quaternion.Euler(initRot);
        cam.fieldOfView = FOV;
    }
}

public class CameraMovement : MonoBehaviour {
    public static CameraMovement instance;
    public CameraPos InGame;
    public CameraPos Tienda;
    public CameraPos Sorteo;
    public CameraPos Challenge;
    private Camera cam;

    public enum Posicion { InGame, Tienda, Sorteo, Challenge }

    public Posicion _posicion;

    /// <summary>
    /// The setter snaps the camera at once, so assigning a set-up restarts its move. It relies on
    /// cam, which is cached in Awake.
    /// </summary>
    public Posicion posicion {
        get { return _posicion; }
        set { 
            if (value == Posicion.InGame) {
                InGame.PlaceInit(transform, cam);

            }
            if (value == Posicion.Tienda) {
                Tienda.PlaceInit(transform, cam);

            }
            if (value == Posicion.Sorteo) {
                Sorteo.PlaceInit(transform, cam);
            }
            if (value == Posicion.Challenge) {
                Challenge.PlaceInit(transform, cam);
            }
            _posicion = value;
        }
    }

    private void Awake() {
        instance = this;
        cam = GetComponent<Camera> ();
    }

    void Update () {
        CameraPos pos = InGame;
        if (posicion == Posicion.Tienda) pos = Tienda;
        if (posicion == Posicion.Sorteo) pos = Sorteo;
        if (posicion == Posicion.Challenge) pos = Challenge;

        if (ArrayControl.instance.player.line != 0 || posicion != Posicion.InGame) {
            if (transform.localPosition != pos.endPos || transform.localRotation != Quaternion.Euler(pos.endRot)) {
                if (transform.localPosition != pos.endPos) {
                    // Each frame covers a deltaTime share of the remaining gap, which slows as it
                    // nears the end. The snaps at 0.005 units and 0.1 degrees let the pose reach
                    // its exact end and stop the lerping.
                    transform.localPosition = Vector3.Lerp(transform.localPosition, pos.endPos, Time.deltaTime);
                    if (Vector3.Distance(transform.localPosition, pos.endPos) < 0.005f) transform.localPosition = pos.endPos;
                }

                if (transform.localRotation != Quaternion.Euler(pos.endRot)) {
                    transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(pos.endRot), Time.deltaTime);
                    if (Quaternion.Angle(transform.localRotation, Quaternion.Euler(pos.endRot)) < 0.1f) transform.localRotation = Quaternion.Euler(pos.endRot);
                }
            }
        }
    }
}
