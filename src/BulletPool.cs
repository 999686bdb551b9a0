/*
 * Keeps reusable pools of bullets, hit effects, death effects and bullet buffs, with one queue per
 * type, all parked as children of a single root object. Each Get method returns null when no
 * prefab is set for the type, creates the type's queue on first use and instantiates one new
 * object only when that queue is empty, then dequeues. Recycle methods reverse this: they reparent
 * under the root, deactivate and enqueue into the type's queue, which must already exist, so an
 * object should come from the matching Get before it is recycled. Callers reach the pool through
 * the static share set in Awake.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Assertions;

public class BulletPool : SerializedMonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null until this component has awakened; the last instance to awake
    /// replaces it.
    /// </summary>
    public static BulletPool share;
    /// <summary>
    /// Prefabs per type, filled in the inspector, since SerializedMonoBehaviour lets these
    /// dictionaries be serialized.
    /// </summary>
    public Dictionary<BulletType, GameObject> hitEffects = new Dictionary<BulletType, GameObject>();
    /// <summary>
    /// Idle hit effects per type; GetHitEffect creates an entry lazily and RecycleHitEffect refills
    /// it.
    /// </summary>
    private Dictionary<BulletType, Queue<GameObject>> _hitEffectPools = new Dictionary<BulletType, Queue<GameObject>>();
    public Dictionary<BulletType, GameObject> bullets = new Dictionary<BulletType, GameObject>();
    private Dictionary<BulletType, Queue<GameObject>> _bulletPools = new Dictionary<BulletType, Queue<GameObject>>();

    public Dictionary<BulletBuffType, GameObject> deadEffects = new Dictionary<BulletBuffType, GameObject>();
    private Dictionary<BulletBuffType, Queue<DeadEffect>> _deadEffectPools = new Dictionary<BulletBuffType, Queue<DeadEffect>>();

    public Dictionary<BulletBuffType, GameObject> bulletBuffs = new Dictionary<BulletBuffType, GameObject>();
    
    private Dictionary<BulletBuffType, Queue<GameObject>> _bulletBuffPools = new Dictionary<BulletBuffType, Queue<GameObject>>();

    /// <summary>
    /// Filled only by ResetBullet; the Get methods draw from the typed queues instead.
    /// </summary>
    private Queue<GameObject> _pool = new Queue<GameObject>();

    private GameObject _poolRoot;
    /// <summary>
    /// Created on first access, and again if the root has been destroyed, because a destroyed
    /// GameObject compares equal to null.
    /// </summary>
    private GameObject PoolRoot
    {
        get
        {
            if (_poolRoot == null)
            {
                _poolRoot = new GameObject("PoolRoot");
            }

            return _poolRoot;
        }
    }

    void Awake()
    {
        share = this;
    }

    public GameObject GetHitEffect(BulletType t)
    {
        GameObject effect = null;

        // A type with no entry or a null prefab returns null and creates no queue.
        if (!hitEffects.ContainsKey(t) || hitEffects[t] == null) return effect;
        
        if (!_hitEffectPools.ContainsKey(t)) _hitEffectPools.Add(t, new Queue<GameObject>()); 

        if (_hitEffectPools[t].Count == 0)
        {
            // The pool grows by one object at a time and only on demand; new instances start under
            // the root with a reset local pose.
            GameObject effectObject = Instantiate(hitEffects[t], PoolRoot.transform);
            effectObject.transform.rotation = Quaternion.identity;
            effectObject.transform.localScale = Vector3.one;
            effectObject.transform.localPosition = Vector3.zero;
            // The type stored on the HitEffect is the key RecycleHitEffect uses to find this
            // object's queue again.
            effectObject.AddComponent<HitEffect>().type = t;
        
            _hitEffectPools[t].Enqueue(effectObject);
        }

        // This is the object just created or the oldest recycled one; it is not activated here,
        // which is left to the caller, as HitEffect.Play does.
        effect = _hitEffectPools[t].Dequeue();

        return effect;
    }
    
    public DeadEffect GetDeadEffect(BulletBuffType t)
    {
        DeadEffect effect = null;

        if (!deadEffects.ContainsKey(t) || deadEffects[t] == null) return effect;
        
        if (!_deadEffectPools.ContainsKey(t)) _deadEffectPools.Add(t, new Queue<DeadEffect>()); 

        if (_deadEffectPools[t].Count == 0)
        {
            GameObject effectObject = Instantiate(deadEffects[t], PoolRoot.transform);
            effectObject.transform.rotation = Quaternion.identity;
            effectObject.transform.localScale = Vector3.one;
            effectObject.transform.localPosition = Vector3.zero;
            // The queue holds the DeadEffect components themselves, so callers get Play and the
            // type without another lookup.
            DeadEffect dead = effectObject.AddComponent<DeadEffect>();
            dead.type = t;
        
            _deadEffectPools[t].Enqueue(dead);
        }

        effect = _deadEffectPools[t].Dequeue();

        return effect;
    }
    
    public GameObject GetBulletBuff(BulletBuffType t)
    {
        GameObject buff = null;

        if (!bulletBuffs.ContainsKey(t) || bulletBuffs[t] == null) return buff;
        
        if (!_bulletBuffPools.ContainsKey(t)) _bulletBuffPools.Add(t, new Queue<GameObject>()); 

        if (_bulletBuffPools[t].Count == 0)
        {
            GameObject buffObject = Instantiate(bulletBuffs[t], PoolRoot.transform);
            buffObject.transform.rotation = Quaternion.identity;
            buffObject.transform.localScale = Vector3.one;
            buffObject.transform.localPosition = Vector3.zero;
            // Records the buff type that RecycleBulletBuff uses as the queue key.
            buffObject.AddComponent<BulletBuff>().type = t;
        
            _bulletBuffPools[t].Enqueue(buffObject);
        }

        buff = _bulletBuffPools[t].Dequeue();

        return buff;
    }

    public BulletBase GetBullet(BulletType t)
    {
        BulletBase bullet = null;

        if (bullets.ContainsKey(t))
        {
            if (!_bulletPools.ContainsKey(t)) _bulletPools.Add(t, new Queue<GameObject>());
            
            if (_bulletPools[t].Count == 0)
            {
                // Bullets get no component added; RecycleBullet later reads the type from the
                // prefab's own BulletBase.
                GameObject bulletObject = Instantiate(bullets[t], PoolRoot.transform);
                bulletObject.transform.rotation = Quaternion.identity;
                bulletObject.transform.localScale = Vector3.one;
                bulletObject.transform.localPosition = Vector3.zero;
            
                _bulletPools[t].Enqueue(bulletObject);
            }

            GameObject pooled = _bulletPools[t].Dequeue();
            // A queued object destroyed elsewhere compares equal to null, so the method calls
            // itself, which takes the next queued object or builds a fresh one. Each round removes
            // one entry, so the recursion ends. Example: with a queue of [destroyed, live], the
            // first call drops the destroyed one and the recursive call returns the live one.
            bullet = pooled != null ? pooled.GetComponent<BulletBase>() : GetBullet(t);
        }
        
        return bullet;
    }

    /// <summary>
    /// Parks the object inactive under the root and adds it to _pool, not to a typed queue.
    /// </summary>
    public void ResetBullet(GameObject bullet)
    {
        bullet.SetActive(false);
        bullet.transform.SetParent(PoolRoot.transform);
        _pool.Enqueue(bullet);
    }

    public void RecycleBullet(BulletBase bullet)
    {
        bullet.transform.SetParent(PoolRoot.transform);
        bullet.gameObject.SetActive(false);
        // The key comes from the bullet's own type field, so it must be the type the bullet was
        // fetched with.
        _bulletPools[bullet.type].Enqueue(bullet.gameObject);
    }

    public void RecycleHitEffect(HitEffect hit)
    {
        hit.transform.SetParent(PoolRoot.transform);
        hit.gameObject.SetActive(false);
        _hitEffectPools[hit.type].Enqueue(hit.gameObject);
    }

    public void RecycleHitEffect(GameObject hit)
    {
        // Goes through the HitEffect component that GetHitEffect added when it created the effect.
        RecycleHitEffect(hit.GetComponent<HitEffect>());
    }
    
    public void RecycleDeadEffect(DeadEffect effect)
    {
        effect.transform.SetParent(PoolRoot.transform);
        effect.gameObject.SetActive(false);
        _deadEffectPools[effect.type].Enqueue(effect);
    }
    
    public void RecycleBulletBuff(BulletBuff buff)
    {
        // A null buff is ignored here.
        if (buff == null) return;
        buff.transform.SetParent(PoolRoot.transform);
        buff.gameObject.SetActive(false);
        _bulletBuffPools[buff.type].Enqueue(buff.gameObject);
    }
}
