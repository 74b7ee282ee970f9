/*
 * Keeps named pools of reusable PoolItem copies behind the static instance set in Awake, which
 * must run before any call. Spawn takes an item from the pool's free stack or instantiates the
 * pool's prefab under the manager, records it as live, and places it with no lifetime. Recycle
 * hands the item to Devolver, which moves it from the live table back onto the free stack.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    [System.Serializable]
    public class Pool
    {
        public string name;
        public PoolItem prefab;
    }

    public static PoolManager instance;
    public List<Pool> pools = new List<Pool>();

    // pool name -> instance id -> live item
    MultiKeyDictionary<string, int, PoolItem> vivos = new MultiKeyDictionary<string, int, PoolItem>();
    Dictionary<string, Stack<PoolItem>> libres = new Dictionary<string, Stack<PoolItem>>();

    void Awake()
    {
        instance = this;
    }

    public static PoolItem Spawn(string name, Vector3 pos, Quaternion rot)
    {
        PoolItem item;
        Stack<PoolItem> libre;
        if (instance.libres.TryGetValue(name, out libre) && libre.Count > 0)
            item = libre.Pop();
        else
        {
            Pool pool = instance.pools.Find(p => p.name == name);
            if (pool == null)
            {
                Debug.LogWarning("PoolManager: no pool " + name);
                return null;
            }
            item = Instantiate(pool.prefab, instance.transform);
            item.pool = name;
        }
        // Live items are keyed by instance id, so an item spawned again from the free stack is
        // registered once.
        instance.vivos[name][item.GetInstanceID()] = item;
        item.Spawn(0, pos, rot);
        return item;
    }

    // A random pool whose name starts with prefix; the Vacio ones when none does.
    public static PoolItem SpawnRandom(string prefix, Vector3 pos)
    {
        List<Pool> candidatos = instance.pools.FindAll(p => p.name.StartsWith(prefix));
        if (candidatos.Count == 0)
            candidatos = instance.pools.FindAll(p => p.name.StartsWith("Vacio"));
        // Random.Range(0, n) on ints gives 0 to n-1, so with pools Arbol1 and Arbol2 each is
        // equally likely. If neither the prefix nor Vacio matches, Random.Range(0, 0) gives 0 and
        // indexing the empty list throws.
        return Spawn(candidatos[Random.Range(0, candidatos.Count)].name, pos, Quaternion.identity);
    }

    public static void ReciclePool(string name)
    {
        // The live items are copied first because each Recycle removes its item from this table
        // through Devolver, which would break the enumeration.
        foreach (PoolItem item in new List<PoolItem>(instance.vivos[name].Values))
            item.Recycle();
    }

    public static void RecicleAll()
    {
        foreach (string name in new List<string>(instance.vivos.Keys))
            ReciclePool(name);
    }

    // Called by PoolItem.Recycle; an item already free is not added twice.
    public static void Devolver(PoolItem item)
    {
        if (item.pool == null || !instance.vivos[item.pool].Remove(item.GetInstanceID()))
            return;
        Stack<PoolItem> libre;
        // A pool's free stack is created when its first item comes back, so until then Spawn's
        // TryGetValue misses and it instantiates.
        if (!instance.libres.TryGetValue(item.pool, out libre))
            instance.libres[item.pool] = libre = new Stack<PoolItem>();
        libre.Push(item);
    }
}
