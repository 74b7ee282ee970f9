using UnityEngine;

// A character's power: charged by the lines climbed since its last reset, it lasts duracion lines.
[System.Serializable]
public class Autopilot
{
    public enum Type { Climb, Fly, Iman }
    public Type tipo;
    public float powerTime = 1.5f;
    public float animation;
    public int carga = 30;
    public int duracion = 15;
    public int endLine;
    bool activo;
    int inicio;

    /// <summary>
    /// Every method reads ArrayControl.instance, so it must exist before any call.
    /// </summary>
    int Linea { get { return ArrayControl.instance.player.line; } }

    public void Apply()
    {
        if (activo || Remaining() < 1f)
            return;
        activo = true;
        endLine = Linea + duracion;
    }

    public bool IsActive()
    {
        return activo;
    }

    public void Reset()
    {
        activo = false;
        inicio = Linea;
    }

    public float Remaining()
    {
        if (activo)
            return Mathf.Clamp01((endLine - Linea) / (float)duracion);
        return Mathf.Clamp01((Linea - inicio) / (float)carga);
    }
}
