/*
 * Each hold is a grid cell (linea, columna) whose tipo setter does the spawning. Setting a type
 * other than Vacio recycles the old pooled item, spawns the pooled object named after the type at
 * the cell's world position, and lets dificultad.generacionAgarres choose a pickup to spawn with
 * it. Static counters shared by all holds track how many holds of one type were set in a row and
 * the last line of each pickup; the count and last properties expose them for Dificultad. Entra
 * and Sale pass the climber's presence to the item's Faded or Rompible component, and Destroy does
 * Sale and then the release.
 */
using UnityEngine;

// A hold of the wall; what is seen of it is the pooled item of its type.
public class Agarre
{
    public enum Type { Normal, Giratorio, Rompible, Vacio, Fake }

    // Holds laid in a row and the lines of the last pickups, for Dificultad.
    static int seguidosN, seguidosF, seguidosG, lineaD, lineaC, lineaT;

    public int linea;
    public int columna;
    public AgarrePool item;
    /// <summary>
    /// Starting at Vacio, a hold first set to Vacio returns early and spawns nothing.
    /// </summary>
    Type _tipo = Type.Vacio;

    /// <summary>
    /// This constructor assigns through the property, so an item spawns at once and the shared
    /// counters advance. linea and columna are set first because the setter uses them for the
    /// position.
    /// </summary>
    public Agarre(Type tipo, int linea, int columna)
    {
        this.linea = linea;
        this.columna = columna;
        this.tipo = tipo;
    }

    // A placeholder: nothing is spawned until its tipo is set.
    public Agarre(Type tipo, int linea, int columna, bool provisional)
    {
        this.linea = linea;
        this.columna = columna;
        _tipo = tipo;
    }

    public int countN { get { return seguidosN; } }
    public int countF { get { return seguidosF; } }
    public int countG { get { return seguidosG; } }
    public int lastD { get { return linea - lineaD; } }
    public int lastC { get { return linea - lineaC; } }
    public int lastT { get { return linea - lineaT; } }

    public static void ResetCounters()
    {
        seguidosN = seguidosF = seguidosG = 0;
        lineaD = lineaC = lineaT = 0;
    }

    public Type tipo
    {
        get { return _tipo; }
        set
        {
            // The early return happens only when the type is unchanged and an item exists, or when
            // the type is Vacio. Setting the same type on a hold with no item, such as a
            // placeholder, spawns one.
            if (value == _tipo && (item != null || value == Type.Vacio))
                return;
            Quitar();
            _tipo = value;
            if (value == Type.Vacio)
                return;
            // The counters follow the order in which setters run across all holds. Example:
            // Normal, Normal, then Fake leaves seguidosN at 0 and seguidosF at 1.
            seguidosN = value == Type.Normal ? seguidosN + 1 : 0;
            seguidosF = value == Type.Fake ? seguidosF + 1 : 0;
            seguidosG = value == Type.Giratorio ? seguidosG + 1 : 0;

            // ancho / 2 is integer division. With ancho 9 it is 4, so column 0 sits at x = -4 *
            // distanciaAgarres.x and column 4 sits at x 0.
            Vector3 pos = new Vector3((columna - ArrayControl.instance.ancho / 2) * ArrayControl.instance.distanciaAgarres.x, linea * ArrayControl.instance.distanciaAgarres.y, 0);
            item = PoolManager.Spawn(value.ToString(), pos, Quaternion.identity) as AgarrePool;
            item.agarre = this;
            item.fake = value == Type.Fake;
            // Ninguno means no pickup, and the pickup lines keep their old values.
            Premio.Type premio = ArrayControl.instance.dificultad.generacionAgarres.SetItem(item);
            if (premio == Premio.Type.Ninguno)
                return;
            item.premio = PoolManager.Spawn(premio.ToString(), pos, Quaternion.identity) as Premio;
            if (premio == Premio.Type.Diamante) lineaD = linea;
            if (premio == Premio.Type.Moneda) lineaC = linea;
            if (premio == Premio.Type.Tiempo) lineaT = linea;
        }
    }

    public bool IsUsable(float time)
    {
        if (_tipo == Type.Vacio)
            return false;
        // A turning hold is usable only as its Faded decides for that time. A breakable one is
        // usable until intensidad passes 1.
        if (_tipo == Type.Giratorio)
            return item.GetComponent<Faded>().IsUsable(time);
        if (_tipo == Type.Rompible)
            return item.GetComponent<Rompible>().intensidad <= 1f;
        return true;
    }

    public void Entra()
    {
        if (item == null)
            return;
        if (item.premio != null)
        {
            item.premio.Get();
            item.premio = null;
        }
        GameController.instance.audios.Golpe();
        Player player = ArrayControl.instance.player.player;
        // A fake hold gives way, except under the Climb power.
        if (_tipo == Type.Fake && !(player.power.IsActive() && player.power.tipo == Autopilot.Type.Climb))
            player.SetFall();
        // This runs even after SetFall, so the components still learn that the climber is on the
        // hold.
        PlayerIn(true);
    }

    public void Sale()
    {
        if (item != null)
            PlayerIn(false);
    }

    void PlayerIn(bool dentro)
    {
        Faded faded = item.GetComponent<Faded>();
        if (faded != null) faded.playerin = dentro;
        Rompible rompible = item.GetComponent<Rompible>();
        if (rompible != null) rompible.playerin = dentro;
    }

    public void Destroy()
    {
        Sale();
        Quitar();
    }

    // Gives the item and its pickup back, unless the pools already handed them to another hold.
    void Quitar()
    {
        if (item != null && item.agarre == this)
        {
            if (item.premio != null)
                item.premio.Recycle();
            item.Recycle();
        }
        // Cleared in every case, so Entra and Sale do nothing on a hold without an item.
        item = null;
    }
}
