/*
 * Flies a pooled projectile level toward its living target each frame. It damages and recycles
 * itself within 0.5 units of the target, or recycles at once when the target is missing or dead.
 */
using UnityEngine;

public class BiochemicalBomb : BulletBase
{
    void Update()
    {
        base.Update();
        if (target && !target.dead)
        {
            Vector3 direction = target.transform.position;
            // The aim point takes the projectile's own height, so it never climbs or dives toward
            // the target.
            direction.y = transform.position.y;
            transform.rotation = Quaternion.LookRotation(direction - transform.position, transform.up);
            transform.position += transform.forward * Time.deltaTime * speed;
            if (Vector3.Distance(transform.position, direction) < 0.5f)
            {
                MakeDamage();
                BulletPool.share.RecycleBullet(this);
            }
        }
        else
        {
            BulletPool.share.RecycleBullet(this);
        }
    }
}
