/*
 * Holds the scene's effect object and lets static Init and End show and hide it, doing nothing
 * before an instance has awoken.
 */
using UnityEngine;

// Slender's power effect in the scene.
public class SlenderEffect : MonoBehaviour
{
    public static SlenderEffect instance;
    public GameObject efecto;

    void Awake()
    {
        instance = this;
    }

    public static void Init()
    {
        if (instance != null)
            instance.efecto.SetActive(true);
    }

    public static void End()
    {
        if (instance != null)
            instance.efecto.SetActive(false);
    }
}
