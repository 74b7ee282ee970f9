using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.SceneManagement;

[System.Serializable]
//Cada parrilla la creamos basandonos en el tamaño indicado en ArrayControl y rellenamos con los datos del 
//array paralelo en dificultad.generacionAgarres
public class LineaArray
{
    //parrilla de elementos
    //parrilla que guarda todos los agarres
    public List<Agarre> agarres = new List<Agarre>();
    //parrilla que guarda el resto de items del escenario
    public List<AgarrePool> extras = new List<AgarrePool>();
    //constructor
    public LineaArray()
    {
        //si llamamos a generaciones iniciales
        if (ArrayControl.instance.parrilla.Count == 0)
        {            
            // The first line built lays out the starting row; every later line is derived from the
            // one below it.
            FirstLine();            
        }  
        //sino a generaciones de lineas intermedias
        else
        {
            NextLine();
        }
        //Añadimos la lineaArray al control 
        ArrayControl.instance.parrilla.Add(this);
    }

    /// <summary>
    /// Fills only even columns so rows alternate; odd columns stay empty. With ancho 7 the holds
    /// sit at columns 0, 2, 4, 6.
    /// </summary>
    public void FirstLine()
    {                
        for (int j = 0; j < ArrayControl.instance.ancho; j++)
        {
            //Para que se posicione de manera alterna
            if (j % 2 == 0)
            {
                //y pongo el del elemento central la primera vez como normal
                if (j == Mathf.FloorToInt(ArrayControl.instance.ancho / 2))
                {
                    // The centre column is where Restart places the climber, so it always starts
                    // on a Normal hold. It is only reached when ancho / 2 is even.
                    agarres.Add(new Agarre(Agarre.Type.Normal, ArrayControl.instance.parrilla.Count, j));
                }
                else
                {
                    agarres.Add(new Agarre(this.Tipo(), ArrayControl.instance.parrilla.Count, j));
                }
            }
            else
            {
                //si nó dejo vacio
                agarres.Add(new Agarre(Agarre.Type.Vacio, ArrayControl.instance.parrilla.Count, j));
            }
        }
    }

    public Agarre.Type Tipo(Agarre agarre)
    {
        return Tipo(true, agarre);
    }

    /// <summary>
    /// all is passed through to generacionAgarres.GetType. CreateAgarres uses false for one side of
    /// each pair and true for the other.
    /// </summary>
    public Agarre.Type Tipo(bool all, Agarre agarre)
    {                        
        return ArrayControl.instance.dificultad.generacionAgarres.GetType(ArrayControl.instance.parrilla.Count, all, agarre);
    }

    public Agarre.Type Tipo()
    {
        return ArrayControl.instance.dificultad.generacionAgarres.GetType(ArrayControl.instance.parrilla.Count, true);
    }

    //Generacion de linea siguiente
    public void NextLine()
    {        
        //Coogemos la posicion de la ultima linea
        int lastLine = ArrayControl.instance.parrilla.Count - 1;
        // Odd rows shift the side decoration one column inward to follow the alternating grid.
        int offset = (lastLine % 2 == 0 ? 0 : -1);         
        float probCampo = 1 - GameController.instance.atrezzoLateral;
        string prefijo = "Vacio";
        if (GameController.instance.escenarios.activo != null)
            if (Random.value < GameController.instance.escenarios.activo.atrezzo)
                prefijo = GameController.instance.escenarios.activo.name;

        // Each of the four side slots is filled independently with chance atrezzoLateral. For
        // example, 0.25 gives about one decoration per line.
        if (Random.Range(0f, 1f) > probCampo)
            extras.Add(PoolManager.SpawnRandom(prefijo, new Vector3(-(ArrayControl.instance.ancho / 2 + offset + 2) * ArrayControl.instance.distanciaAgarres.x, lastLine * ArrayControl.instance.distanciaAgarres.y, 0)) as AgarrePool);
        if (Random.Range(0f, 1f) > probCampo)
            extras.Add(PoolManager.SpawnRandom(prefijo, new Vector3(-(ArrayControl.instance.ancho / 2 + offset + 4) * ArrayControl.instance.distanciaAgarres.x, lastLine * ArrayControl.instance.distanciaAgarres.y, 0)) as AgarrePool);
        if (Random.Range(0f, 1f) > probCampo)
            extras.Add(PoolManager.SpawnRandom(prefijo, new Vector3((ArrayControl.instance.ancho / 2 + offset + 4) * ArrayControl.instance.distanciaAgarres.x, lastLine * ArrayControl.instance.distanciaAgarres.y, 0)) as AgarrePool);
        if (Random.Range(0f, 1f) > probCampo)
            extras.Add(PoolManager.SpawnRandom(prefijo, new Vector3((ArrayControl.instance.ancho / 2 + offset + 2) * ArrayControl.instance.distanciaAgarres.x, lastLine * ArrayControl.instance.distanciaAgarres.y, 0)) as AgarrePool);

        //Relleno la lista de agarres con los datos de la parrilla paralela
        for (int i = 0; i < ArrayControl.instance.ancho; i++)
            agarres.Add(new Agarre(Agarre.Type.Vacio, ArrayControl.instance.parrilla.Count, i, true));        
        
        // A hold in the line below spawns candidate holds diagonally above it, since the climber
        // only moves one column left or right per step. The parity test keeps each row on the
        // opposite column parity from the last.
        for (int i = 0; i < ArrayControl.instance.ancho; i++)
        {
            //ademas la linea sera alterna, asi que sera alterna su posicionamiento
            //Siempre comprobamos el agarre inmediatamente anterior en la linea anterior a ver de que tipo es, aquel que comparta columna con este.
            //En caso de ser par empezamos con el primero sino empezamos con el segundo.   
            if (lastLine % 2 != 0)
            {
                if (ArrayControl.instance.parrilla[lastLine].agarres[i].tipo != Agarre.Type.Vacio)
                    if (i % 2 != 0)                    
                        CreateAgarres(lastLine, i);
            }
            else
            {
                if (ArrayControl.instance.parrilla[lastLine].agarres[i].tipo != Agarre.Type.Vacio)
                    if (i % 2 == 0)                    
                        CreateAgarres(lastLine, i);
            }
        }
    }

    //Creamos los agarres de segun el anterior
    public void CreateAgarres(int line, int position)
    {
        // At the left edge only the right diagonal exists.
        if (position == 0)
        {
            agarres[1].tipo = Tipo(false, agarres[1]);
        }
        else if (position == ArrayControl.instance.ancho - 1)
        {
            // At the right edge only the left diagonal exists. It is not overwritten if an earlier
            // column already set it.
            if (agarres[position - 1].tipo == Agarre.Type.Vacio) {
                agarres[position - 1].tipo = Tipo(false, agarres[position - 1]);
            }
        }
        else
        {
  
            if (ArrayControl.instance.parrilla[line].agarres[position].tipo != Agarre.Type.Vacio)
            {

                // On the very first step, the columns around the starting centre get two Normal
                // holds so the opening move can never fail.
                if (line == 0 && position > ArrayControl.instance.ancho / 2 - 1 && position < ArrayControl.instance.ancho / 2 + 2)
                {

                    agarres[position - 1].tipo = Agarre.Type.Normal;
                    agarres[position + 1].tipo = Agarre.Type.Normal;
                }
                else
                {
                    // One diagonal is drawn with all false and the other with all true, picked at
                    // random.
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        // A left neighbour already set by the previous column is kept, so holds
                        // shared by two parents are not rerolled.
                        if (agarres[position - 1].tipo == Agarre.Type.Vacio)
                            agarres[position - 1].tipo = Tipo(false, agarres[position - 1]);
                        agarres[position + 1].tipo = Tipo(agarres[position + 1]);
                    }
                    else
                    {
                        if (agarres[position - 1].tipo == Agarre.Type.Vacio)
                          agarres[position - 1].tipo = Tipo(agarres[position - 1]);

                        agarres[position + 1].tipo = Tipo(false, agarres[position + 1]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the line's holds and extras to their pools. The lists are cleared so a second call
    /// does nothing.
    /// </summary>
    public void Destroy()
    {
        foreach (Agarre agarre in agarres)
        {
            agarre.Destroy();
        }
        foreach (AgarrePool extra in extras)
            extra.Recycle();

        agarres.Clear();
        extras.Clear();
    }
}
