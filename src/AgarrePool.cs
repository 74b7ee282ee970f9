using UnityEngine;

// A pooled hold or scenery decoration.
public class AgarrePool : PoolItem
{
    public Agarre agarre;
    public bool fake;
    public Premio premio;

    public override void Spawn(float lifeTime, Vector3 position, Quaternion rotation)
    {
        agarre = null;
        premio = null;
        // Reset while still inactive, so a breakable hold does not start its loop sound.
        Faded faded = GetComponent<Faded>();
        if (faded != null)
        {
            faded.Reset();
            faded.playerin = false;
        }
        Rompible rompible = GetComponent<Rompible>();
        if (rompible != null)
        {
            rompible.Reset();
            rompible.playerin = false;
        }
        base.Spawn(lifeTime, position, rotation);
    }

    public void Iman()
    {
        if (premio != null)
            premio.Iman();
        premio = null;
    }
}
