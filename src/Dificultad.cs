/*
 * Holds the tuning curves that randomly choose each new grip's type and any item on it. Difficulty
 * is read from the level, raised by the character's currentDif in challenge mode, and divided by
 * maxLimit. A temporary boost, started at random every difCadaLineas levels, multiplies it for a
 * stretch of levels. Counters on the grip shift the weights to limit repeats, and item and prize
 * chances are weighted by how long ago each prize last appeared.
 */
using UnityEngine;

[System.Serializable]
public class Dificultad {
    public CurvasProgreso generacionAgarres;
}

[System.Serializable]
public class CurvasProgreso {
    public AnimationCurve normal;
    public AnimationCurve giratorio;
    public AnimationCurve rompible;
    public AnimationCurve vacio;

    [Space]
    public AnimationCurve itemsChance;

    [Space]
    public int difCadaLineas;
    public AnimationCurve posibilidadIncremento;
    public AnimationCurve duracionDif;
    public AnimationCurve incrementoDif;

    /// <summary>
    /// State of the temporary difficulty boost, shared by both GetType overloads through
    /// TestIncremento.
    /// </summary>
    private int lineaIncremento;
    private int hastaIncremento;
    private bool incrementado;

    [Range(0, 0.5f)]
    public float monedas = 0.45f;
    [Range(0, 0.5f)]
    public float tiempo = 0.45f;
    [Range(0, 0.1f)]
    public float cofre = 0.05f;
    [Range(0, 0.1f)]
    public float diamante = 0.05f;

    public float maxLimit = 300f;
    public float scarcity = 4f;

    public float incremento = 1f;

    /// <summary>
    /// While no boost is active, each level that is a multiple of difCadaLineas rolls to start one,
    /// so difCadaLineas must be non-zero. For example, with a step of 20 at level 60, a successful
    /// roll with duracionDif(0.2) = 15 sets incremento from incrementoDif until level 75, then back
    /// to 1.
    /// </summary>
    private void TestIncremento(int level) {
        if (!incrementado) {
            if (level % difCadaLineas == 0 && posibilidadIncremento.Evaluate(level / 300f) > Random.value) {
                incrementado = true;
                hastaIncremento = (int)duracionDif.Evaluate(level / 300f) + level;
                lineaIncremento = level;
                incremento = incrementoDif.Evaluate(level / 300f);
            }
        } else {
            if (level >= hastaIncremento) {
                incrementado = false;
                incremento = 1f;
            }
        }
    }

    /// <summary>
    /// Weighted draw, checked in the order Normal, Rompible, Giratorio, then Fake. For example,
    /// with weights of 1, 0.5 and 0.5 plus a fake of 0.25·4 = 1, the sum is 3: a roll of 1.2 gives
    /// Rompible and 2.5 gives Fake. Fake's weight is added only when any is true.
    /// </summary>
    public Agarre.Type GetType(int level, bool any) {
        if (InterfaceControl.instance.challenge) level += ArrayControl.instance.player.player.character.currentDif;

        TestIncremento(level);

        // Here the boost scales the curve position for every type.
        float tNormal = normal.Evaluate(level * incremento / maxLimit);
        float tGiratorio = giratorio.Evaluate(level * incremento / maxLimit);
        float tRompible = rompible.Evaluate(level * incremento / maxLimit);
        float tFake = vacio.Evaluate(level * incremento / maxLimit) * scarcity;

        float sum = tNormal + tGiratorio + tRompible;
        if (any) sum += tFake;

        float valor = Random.Range(0f, sum);

        if (valor <= tNormal) {
            return Agarre.Type.Normal;
        }

        if (valor <= tNormal + tRompible) {
            return Agarre.Type.Rompible;
        }

        if (valor <= tNormal + tRompible + tGiratorio) {
            return Agarre.Type.Giratorio;
        }

        return Agarre.Type.Fake;
    }

    /// <summary>
    /// Same draw, but the grip's recent counts tilt the weights, and the boost multiplies only the
    /// Giratorio weight.
    /// </summary>
    public Agarre.Type GetType(int level, bool any, Agarre agarre) {
        if (InterfaceControl.instance.challenge) level += ArrayControl.instance.player.player.character.currentDif;

        TestIncremento(level);

        float factorNormal = 1f;
        float factorRompible = 1f;
        float factorGiratorio = 1f;

        // A long run of normal grips (more than 4) makes breakable and rotating grips 1.5–3.5
        // times likelier.
        if (agarre.countN > 4 && agarre.countN <= 7) {
            factorRompible *= 1.5f;
            factorGiratorio *= 2.5f;

        } else if (agarre.countN > 7) {
            factorRompible *= 2.5f;
            factorGiratorio *= 3.5f;
        }

        if (agarre.countF > 1) {
            factorNormal *= 2f;
        }

        // These checks add up: with more than two rotating grips, both blocks apply, so Normal is
        // multiplied by 100 and Giratorio by 0.001.
        if (agarre.countG > 2) {
            factorNormal *= 10f;
            factorGiratorio *= 0.01f;

        }
        
        if (agarre.countG > 1) {
            factorNormal *= 10f;
            factorGiratorio *= 0.1f;

        } else if (agarre.countG > 0) {
            factorNormal *= 2f;
        }

        float tNormal = factorNormal * normal.Evaluate(level / maxLimit);
        float tGiratorio = factorGiratorio * giratorio.Evaluate(level / maxLimit) * incremento;
        float tRompible = factorRompible * rompible.Evaluate(level / maxLimit);
        float tFake = vacio.Evaluate(level / maxLimit) * scarcity;

        float sum = tNormal + tGiratorio + tRompible;
        if (any) sum += tFake;

        float valor = Random.Range(0f, sum);

        if (valor <= tNormal) {
            return Agarre.Type.Normal;
        }

        if (valor <= tNormal + tRompible) {
            return Agarre.Type.Rompible;
        }

        if (valor <= tNormal + tRompible + tGiratorio) {
            return Agarre.Type.Giratorio;
        }

        return Agarre.Type.Fake;
    }

    /// <summary>
    /// Decides whether a grip gets an item. The itemsChance curve at the current height is
    /// multiplied by a factor from the gaps since the last diamond, coin and time prize. For
    /// example, gaps of 40, 12 and 8 give 1.2·1.5·1.5 = 2.7. A gap under 3 for any prize cuts the
    /// factor twentyfold.
    /// </summary>
    public Premio.Type SetItem(AgarrePool agarre) {
        float nivel = ArrayControl.instance.parrilla.Count;
        if (InterfaceControl.instance.challenge) nivel += ArrayControl.instance.player.player.character.currentDif;

        float result = nivel / maxLimit;
        float factor = 1f;
        if (agarre.agarre.lastD > 30) {
            factor *= 1.2f;
        }
        if (agarre.agarre.lastC > 10) {
            factor *= 1.5f;
        }
        if (agarre.agarre.lastT > 10) {
            factor *= 4f;
        }
        else if (agarre.agarre.lastT > 7) {
            factor *= 1.5f;
        }
        else if (agarre.agarre.lastT > 5) {
            factor *= 1.2f;
        }
        else if (agarre.agarre.lastT < 3) {
            factor *= 0.5f;
        }
        if (agarre.agarre.lastT < 3 || agarre.agarre.lastC < 3 || agarre.agarre.lastD < 3) {
            factor *= 0.05f;
        }

        if (agarre.fake) {
            factor *= 0.3f;
            // Fake grips get 30% of the chance, scaled down further below 150 rows; at 75 rows
            // that is another half.
            if (ArrayControl.instance.parrilla.Count < 150) factor *= ArrayControl.instance.parrilla.Count / 150f;
        }

        if (ArrayControl.instance.dificultad.generacionAgarres.itemsChance.Evaluate(result) * factor > Random.value) {
            // Grips on the first three lines never get items, even when the roll succeeds.
            if (agarre.agarre.linea > 2) {
                return GetPremioType(agarre);
            }
            else {
                return Premio.Type.Ninguno;
            }
        } else {
            return Premio.Type.Ninguno;
        }
    }

    /// <summary>
    /// Picks the prize by weight. With the defaults and no adjustment, the weights are 0.45 coin,
    /// 0.45 time, 0.05 chest and 0.05 diamond. A time gap under 3 multiplies time by 0.5·0.01 =
    /// 0.005, which nearly rules it out.
    /// </summary>
    public Premio.Type GetPremioType(AgarrePool agarre) {
        float monedas_ = 1f;
        float tiempo_ = 1f;
        float diamantes_ = 1f;

        if (agarre.agarre.lastD > 30) {
            diamantes_ *= 1.5f;
        }
        if (agarre.agarre.lastC > 10) {
            monedas_ *= 1.5f;
        }
        if (agarre.agarre.lastT > 15) {
            tiempo_ *= 6f;
        }
        else if (agarre.agarre.lastT > 15) {
            tiempo_ *= 1.4f;
        }
        else if (agarre.agarre.lastT > 10) {
            tiempo_ *= 1.2f;
        }
        else if (agarre.agarre.lastT < 5) {
            tiempo_ *= 0.5f;
        }
        if (agarre.agarre.lastT < 3) {
            tiempo_ *= 0.01f;
        }

        float sum = (monedas_ * monedas) + (tiempo_ * tiempo) + cofre + (diamantes_ * diamante);

        float valor = Random.Range(0f, sum);

        if (valor <= monedas_ * monedas) {
            return Premio.Type.Moneda;
        }

        if (valor <= (monedas_ * monedas) + (tiempo_ * tiempo)) {
            return Premio.Type.Tiempo;
        }

        if (valor <= (monedas_ * monedas) + (tiempo_ * tiempo) + cofre) {
            return Premio.Type.Cofre;
        }

        if (valor <= (monedas_ * monedas) + (tiempo_ * tiempo) + cofre + (diamantes_ * diamante)) {
            return Premio.Type.Diamante;
        }

        return Premio.Type.Ninguno;
    }
}
