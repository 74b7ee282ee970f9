/*
 * Keeps the wall as parrilla, a list of LineaArray rows of ancho holds each, and drives the
 * climber through it. Taps from SwipeManager are queued as sides only during a run. Whenever the
 * climber is idle, Update either spends the oldest tap or, under the Climb power, lets AutoSide
 * choose the side. Fly jumps straight to the power's endLine, building rows ahead and dropping
 * rows far below. The while loops rely on each new LineaArray() adding a row to parrilla. Restart
 * empties the grid and rebuilds lineasIniciales rows.
 */
using System.Collections.Generic;
using UnityEngine;

// Taps waiting to be climbed (true = left).
[System.Serializable]
public class Buffer
{
    /// <summary>
    /// A Queue, so taps are climbed oldest first.
    /// </summary>
    public Queue<bool> side = new Queue<bool>();
}

public class ArrayControl : MonoBehaviour
{
    public static ArrayControl instance;
    public PlayerControl player;
    public List<LineaArray> parrilla = new List<LineaArray>();
    public int ancho = 9;
    public Vector2 distanciaAgarres = new Vector2(1f, 1f);
    public Dificultad dificultad;
    public Buffer buffer = new Buffer();
    public float climbSpeed = 2.5f;
    public int lineasIniciales = 12;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SwipeManager.instance.onTap += Tap;
    }

    void Tap(SwipeAction tap)
    {
        // A tap left of the screen's middle queues true (left). Taps outside a run are dropped.
        if (GameController.instance.inGame)
            buffer.side.Enqueue(tap.startPosition.x < Screen.width / 2f);
    }

    void Update()
    {
        if (player.player == null)
            return;
        Player p = player.player;
        bool climb = p.power.tipo == Autopilot.Type.Climb && p.power.IsActive();
        // Set every frame, even outside a run, so the speed returns to 1 as soon as Climb ends.
        p.Speed(climb ? climbSpeed : 1f);
        if (!GameController.instance.inGame)
            return;
        // The Iman power ends on reaching endLine. Reset also restarts charging from the current
        // line.
        if (p.power.tipo == Autopilot.Type.Iman && p.power.IsActive() && player.line >= p.power.endLine)
            p.power.Reset();
        // During the Fly jump the climber waits for ResetAutopilot; taps stay queued.
        if (p.active || p.fail || (p.power.tipo == Autopilot.Type.Fly && p.power.IsActive()))
            return;
        if (climb)
        {
            // Queued taps are discarded under Climb, so they do not replay once the power ends.
            buffer.side.Clear();
            player.GoUp(AutoSide());
        }
        else if (buffer.side.Count > 0)
            player.GoUp(buffer.side.Dequeue());
    }

    // Climb power: a usable hold, not a fake one if there is a choice.
    bool AutoSide()
    {
        List<Agarre> next = parrilla[player.line + 1].agarres;
        // A missing neighbour at the edge scores 0. Example: at spot 0, l is 0, so the right hold
        // wins unless it also scores 0, and then the choice is a coin flip.
        int l = player.spot > 0 ? Valor(next[player.spot - 1]) : 0;
        int r = player.spot < ancho - 1 ? Valor(next[player.spot + 1]) : 0;
        if (l == r)
            return Random.value < 0.5f;
        return l > r;
    }

    int Valor(Agarre a)
    {
        if (a.tipo == Agarre.Type.Vacio || !a.IsUsable(player.animTime))
            return 0;
        // Scores: 0 for an empty or unusable hold, 1 for a fake one, 2 for any other usable hold.
        // Example: a fake on the left (1) and a normal on the right (2) give false, the right
        // side.
        return a.tipo == Agarre.Type.Fake ? 1 : 2;
    }

    // Called by the special button.
    public void Special()
    {
        Player p = player.player;
        // Remaining() >= 1 means the power is fully charged.
        if (GameController.instance.inGame && !p.active && !p.fail && !p.power.IsActive() && p.power.Remaining() >= 1f)
            p.FlyStart();
    }

    // The Fly power's jump (animation event through Player.Fly): up to power.endLine.
    public void Fly()
    {
        int destino = player.player.power.endLine;
        parrilla[player.line].agarres[player.spot].Sale();
        // Builds rows until lineasIniciales lines exist beyond the landing line.
        while (destino + lineasIniciales > parrilla.Count)
            new LineaArray();
        Agarre agarre = Cercano(parrilla[destino].agarres, true);
        // With no Normal hold in the row, the nearest hold that is not Vacio is turned into a
        // Normal one to land on.
        if (agarre == null)
        {
            agarre = Cercano(parrilla[destino].agarres, false);
            agarre.tipo = Agarre.Type.Normal;
        }
        player.line = destino;
        player.spot = agarre.columna;
        player.player.transform.position = new Vector3((agarre.columna - ancho / 2) * distanciaAgarres.x, destino * distanciaAgarres.y, 0);
        player.Next = agarre;
        // Rows below destino - 4 are destroyed but stay in the list, so indices still match line
        // numbers. Example: destino 30 keeps rows 26 to 30.
        for (int i = 0; i < destino - 4; i++)
            parrilla[i].Destroy();
        for (int i = 0; i <= destino; i++)
            player.SpawnWall();
        // Set before Check, so height achievements see the new line.
        GameController.instance.altura = destino;
        Achievement.instance.Check();
    }

    // The hold nearest the climber's column: a Normal one, or any non-Vacio one.
    Agarre Cercano(List<Agarre> linea, bool normal)
    {
        // The search runs outward from the climber's column, left before right. Example: from spot
        // 4 it checks 4, 4, 3, 5, 2, 6, and so on.
        for (int d = 0; d < ancho; d++)
            foreach (int c in new int[] { player.spot - d, player.spot + d })
                if (c >= 0 && c < ancho && (normal ? linea[c].tipo == Agarre.Type.Normal : linea[c].tipo != Agarre.Type.Vacio))
                    return linea[c];
        return null;
    }

    public void Destroy()
    {
        foreach (LineaArray linea in parrilla)
            linea.Destroy();
        parrilla.Clear();
    }

    // A new wall with the climber at the start.
    public void Restart()
    {
        Destroy();
        buffer.side.Clear();
        Agarre.ResetCounters();
        player.Restart();
        player.player.transform.position = Vector3.zero;
        player.player.power.Reset();
        SlenderEffect.End();
        while (parrilla.Count < lineasIniciales)
            new LineaArray();
    }
}
