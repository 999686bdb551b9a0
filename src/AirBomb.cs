/*
 * Steers a pooled projectile toward its living target at its own height each frame. It damages on
 * arrival and returns itself to the pool on arrival, or at once if the target is gone or dead.
 */
using UnityEngine;

public class AirBomb : BulletBase
{
    void Update()
    {
        base.Update();
        if (target && !target.dead)
        {
            Vector3 direction = target.transform.position;
            // Flattening the aim point keeps flight level, so the 0.5 arrival check ignores any
            // height difference.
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
