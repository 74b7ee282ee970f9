using UnityEngine;

public class EscaladoSin : MonoBehaviour
{
    /// <summary>
    /// At 5, one full pulse takes about 1.26 seconds.
    /// </summary>
    public float speed = 5f; // Velocidad de la pulsación

    /// <summary>
    /// Overwrites localScale every frame, so it swings between 0.9 and 1.1.
    /// </summary>
    void Update()
    {
        // Calcula la escala basada en una función seno para crear el efecto de pulsación
        transform.localScale = Vector3.one + Vector3.one * (0.1f * Mathf.Sin(Time.time * speed));
    }
}
