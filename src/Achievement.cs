/*
 * Check matches each Logro's threshold against the counter that Valor reads from GameController
 * and reports full progress (100) through Unity's Social API, only while the local user is signed
 * in. The PlayerPrefs key "ach_" plus the id is written only after the platform confirms the
 * report, so a confirmed logro is skipped from then on and a failed one is tried again on the next
 * Check. Check keeps no state of its own, so it can be called after any change of the totals, as
 * ArrayControl.Fly does.
 */
using System.Collections.Generic;
using UnityEngine;

// Reports each achievement once its total reaches the threshold.
public class Achievement : MonoBehaviour
{
    public enum Total { Altura, MaxAltura, TotalAltura, TotalMonedas, TotalDiamantes, Partidas, Sesiones }

    [System.Serializable]
    public class Logro
    {
        public string id;
        public Total total;
        public int threshold;
    }

    public static Achievement instance;
    public List<Logro> logros = new List<Logro>();

    void Awake()
    {
        instance = this;
    }

    int Valor(Total total)
    {
        GameController gc = GameController.instance;
        switch (total)
        {
            case Total.Altura: return gc.altura;
            case Total.MaxAltura: return gc.maxAltura;
            case Total.TotalAltura: return gc.totalAltura;
            case Total.TotalMonedas: return gc.totalMonedas;
            case Total.TotalDiamantes: return gc.totalDiamantes;
            case Total.Partidas: return gc.partidasAch;
            // Sesiones falls here, as does any Total value not listed above.
            default: return gc.sesionesAch;
        }
    }

    public void Check()
    {
        if (!Social.localUser.authenticated)
            return;
        foreach (Logro logro in logros)
        {
            string key = "ach_" + logro.id;
            // Example: a threshold of 100 on MaxAltura is skipped at 99 and reported at 100.
            if (PlayerPrefs.HasKey(key) || Valor(logro.total) < logro.threshold)
                continue;
            Social.ReportProgress(logro.id, 100, ok =>
            {
                if (ok)
                    PlayerPrefs.SetInt(key, 1);
            });
        }
    }
}
