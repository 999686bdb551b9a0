/*
 * Subclasses call Update to cache the hit point's position and call MakeDamage on arrival.
 * MakeDamage plays a pooled hit effect and sound, then, if a turret is set, damages each live,
 * active spawned enemy within the turret's damage range. OnDisable clears the links when the pool
 * deactivates the bullet.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class BulletBase : MonoBehaviour
{
    public BulletType type;
    public float speed;
    [ValueDropdown("CustomAddStatsButton", AppendNextDrawer = true)]
    public string hitSoundKey;
    [HideInInspector]
    public Turret turret;
    public Enemy target;
    protected Transform hitPoint;
    protected Vector3 hitPosition;

    protected void OnEnable()
    {
        turret.bullet = null;
    }

    protected void OnDisable()
    {
        target = null;
        turret = null;
        hitPoint = null;
    }

    /// <summary>
    /// Unity calls this when an attached particle system stops with its stop action set to
    /// Callback, which hands the bullet back to the pool.
    /// </summary>
    void OnParticleSystemStopped()
    {
        BulletPool.share.RecycleBullet(this);
    }

    protected void Update()
    {
        if (hitPoint)
        {
            hitPosition = hitPoint.position;
        }
    }

    public void MakeDamage()
    {
        // Falls back to the last cached hit position when the target is gone or dead.
        var position = hitPosition;

        if (target && !target.dead)
        {
            if (hitPoint == null)
                hitPoint = target.hitPoint;
            position = target.transform.position;
        }

        PlayHitEffect();
        if (turret != null)
        {
            var critRate = turret.Property.CritRate;
            // One roll covers the whole blast. With CritRate 0.25, about a quarter of impacts crit
            // on every enemy hit.
            var isCrit = Random.Range(0f, 1f) <= critRate;
            var range = turret.Property.DamageRange;
            // A copy is enumerated, so changes to spawnedEnemies made while enemies are attacked
            // don't disturb the loop.
            foreach (var enemy in new List<Enemy>(GameManager.inst.spawnedEnemies))
            {
                if (enemy.dead || !enemy.gameObject.activeInHierarchy)
                    continue;
                var currentPosition = enemy.transform.position;
                // Equal heights make range a horizontal radius. With range 2, an enemy 1.5 units
                // away sideways is hit even if it is far above.
                currentPosition.y = position.y;
                if (Vector3.Distance(currentPosition, position) <= range)
                {
                    enemy.Attacked(turret.Property.GetDamage(enemy, isCrit) * GameManager.DamageMultiple, isCrit, turret);
                }
            }
        }
    }

    protected virtual void PlayHitEffect(bool follow = true)
    {
        var hit = BulletPool.share.GetHitEffect(type);
        if (hit != null)
        {
            // With a live hit point the effect is played on that transform with follow passed
            // along; otherwise it plays at the cached position.
            if (hitPoint)
                hit.GetComponent<HitEffect>().Play(hitPoint, follow);
            else
                hit.GetComponent<HitEffect>().Play(hitPosition);
            SoundManager.share.PlaySound(hitSoundKey);
        }
    }
}
