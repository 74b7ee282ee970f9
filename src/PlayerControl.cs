using UnityEngine;

[System.Serializable]
public class PlayerControl {   
    public int line;   
    public int spot;
    public Player player;
    public bool lastleft;
    public float animTime = 0.05f;
    Agarre next;
    private int lastwallint;

    public void Restart()
    {
        // Places the climber on the centre column, which FirstLine always fills with a Normal
        // hold.
        line = 0;
        spot = Mathf.FloorToInt(ArrayControl.instance.ancho / 2);
        if (Shop.instance.active == null && PlayerPrefs.HasKey("active"))
        {
            Shop.instance.active = Shop.instance.SetActiveChar(PlayerPrefs.GetString("active"));
        }
        if (Shop.instance.active == null)
            Shop.instance.active = Shop.instance.characters[0];       
        player.Reset();
        next = null;
        lastwallint = 0;
        // The wall is rebuilt with three segments 10 units apart. SpawnWall relies on lastwallint
        // being reset here.
        PoolManager.ReciclePool("wall");
        PoolManager.Spawn("wall", new Vector3(.37f, 0, 0), Quaternion.Euler(-90, 0, 0));
        PoolManager.Spawn("wall", new Vector3(.37f, 10, 0), Quaternion.Euler(-90, 0, 0));
        PoolManager.Spawn("wall", new Vector3(.37f, 20, 0), Quaternion.Euler(-90, 0, 0));
    }

    public bool IsNext() { return next != null; }

    public Agarre Next { set { next = value; } }

    public bool GoUp(bool left)
    {
        // Ignores input while an animation is running, after a fall, or outside a game.
        if (player.active || player.fail || !GameController.instance.inGame)
            return false;
        //cogemos la matriz de linea siguiente en la parrilla
        LineaArray lineaSiguiente = ArrayControl.instance.parrilla[this.line + 1];
        //si tenemos que ir a la izquierda
        if (left)
        {
            //comprobamos que la posicion x - 1 no sea menos que 0 y que esta en la posicion no este vacia
            if (spot > 0 && lineaSiguiente.agarres[spot-1].tipo != Agarre.Type.Vacio && lineaSiguiente.agarres[spot-1].IsUsable(this.animTime))
            {
                //llamamos al metodo salir de la posicion actual
                ArrayControl.instance.parrilla[this.line].agarres[spot].Sale();
                //aumentamos la posicion en Y
                this.line++;
                //disminuimos la posicion en x
                spot--;
                player.SetLeft();
                // next is entered later through EnterNext, once the animation reaches the hold.
                player.transform.position += new Vector3(-ArrayControl.instance.distanciaAgarres.x, ArrayControl.instance.distanciaAgarres.y, 0);
                //next es el agarre que comprobaremos si estamos usando para suprimir la caida y para ejecutar el metodo entra.
                next = ArrayControl.instance.parrilla[this.line].agarres[spot];
            }
            else
            {
                //llamamos al metodo salir de la posicion actual
                ArrayControl.instance.parrilla[this.line].agarres[spot].Sale();
                //next es nulo por que ira a la izquierda pero se caera
                next = null;

                //ejecutamos la caida.
                Fall(left);
            }
        }
        else
        {
            //calculamos la ultima posicion a la derecha
            int ultimaColumna = ArrayControl.instance.ancho - 1;
            
            if (spot < ultimaColumna && lineaSiguiente.agarres[spot+1].tipo != Agarre.Type.Vacio && lineaSiguiente.agarres[spot + 1].IsUsable(this.animTime))
            {
                //llamamos al metodo salir de la posicion actual
                ArrayControl.instance.parrilla[this.line].agarres[spot].Sale();
                //aumentamos la posicion en Y
                this.line++;
                //aumentamos la posicion en x                
                spot++;                
                player.SetRight();
                player.transform.position += new Vector3(ArrayControl.instance.distanciaAgarres.x, ArrayControl.instance.distanciaAgarres.y, 0);
                //next es el agarre que comprobaremos si estamos usando para suprimir la caida y para ejecutar el metodo entra.
                this.next = ArrayControl.instance.parrilla[this.line].agarres[spot];
            }
            else
            {
                //llamamos al metodo salir de la posicion actual
                this.next = null;
                // A missed move still leaves the current hold. Fall then does nothing while a
                // Climb power is active.
                ArrayControl.instance.parrilla[this.line].agarres[spot].Sale();
                Fall(left);
            }
        }

        // Keeps at least 12 lines generated above the climber so the next index always exists.
        lastleft = left;
        SpawnWall();
        
        //mientras estemos a menos de 12 lineas del final
        while (this.line + 12 > ArrayControl.instance.parrilla.Count)
            new LineaArray();

        //borramos la linea que queda 5 por detras por razones de rendimiento
        if (this.line > 4)
            ArrayControl.instance.parrilla[this.line - 5].Destroy();

        //reseteamos el poder de escalada al llegar a su linea final
        if (player.power.IsActive() && this.line >= player.power.endLine && player.power.tipo == Autopilot.Type.Climb)
        {
            player.power.Reset();
        }

        // Height is counted in lines climbed, not in world units.
        GameController.instance.altura = this.line;
        InterfaceControl.instance.UpdateAltura(this.line);

        Achievement.instance.Check();

        return true;
    }

    public void SpawnWall()
    {
        // Adds one wall segment each time the climber passes another 10 units of height, staying
        // 20 units ahead.
        if (line * ArrayControl.instance.distanciaAgarres.y > lastwallint + 10)
        {
            PoolManager.Spawn("wall", new Vector3(.37f, 20 + lastwallint + 10, 0), Quaternion.Euler(-90, 0, 0));
            lastwallint += 10;
        }
    }

    public void EnterNext()
    {        
        if (next != null)
            next.Entra();
        next = null;
        if (player.power.IsActive() && player.power.tipo == Autopilot.Type.Iman)
        {
            Iman();
        }
    }

    public void Iman()
    {
        // Attracts prizes within 3 lines and 4 columns of the climber. Columns and lines below 0
        // are skipped.
        for (int i = line - 3; i <= line + 3; i++)
        {
            for (int j = spot - 4; j <= spot + 4; j++)
            {
                if (i >= 0 && j >= 0 && j < ArrayControl.instance.ancho)
                    if (ArrayControl.instance.parrilla[i].agarres[j].item != null)
                        if (ArrayControl.instance.parrilla[i].agarres[j].item.premio != null)
                            ArrayControl.instance.parrilla[i].agarres[j].item.Iman();
            }
        }
    }

    public void Fall(bool left)
    {
        if (player.power.IsActive() && player.power.tipo == Autopilot.Type.Climb)
            return;
        if (left)
        {
            player.SetFallLeft();
        }
        else
        {
            player.SetFallRight();
        }
        next = null;
    }

    public void SetPlayer(Player _player)
    {
        this.player = _player;
    }
}
