/*
 * Pooled object that moves and activates itself on Spawn, deactivates after lifeTime seconds when
 * lifeTime is positive, and returns itself to PoolManager when recycled.
 */
using UnityEngine;

public class PoolItem : MonoBehaviour
{
    [HideInInspector]
    public string pool;

    public virtual void Spawn(float lifeTime, Vector3 position, Quaternion rotation)
    {
        transform.position = position;
        transform.rotation = rotation;
        gameObject.SetActive(true);
        if (lifeTime > 0)
            Invoke("Recycle", lifeTime);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
        PoolManager.Devolver(this);
    }
}
