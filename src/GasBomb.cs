/*
 * Ground-level homing bomb that turns toward the target each frame and moves forward at speed
 * units per second.
 */
using UnityEngine;

public class GasBomb : BulletBase
{
    private void OnEnable()
    {
        base.OnEnable();
        hitPoint = target.transform;
    }
    
    protected void Update()
    {
        base.Update();
        if (target && !target.dead)
        {
            // The target's y is replaced with the bomb's own, so it moves flat, and the 0.5 check
            // measures this flattened distance. Example: a speed of 6 at 60 frames per second
            // moves 0.1 units per frame.
            Vector3 pos = target.transform.position;
            pos.y = transform.position.y;

            transform.rotation = Quaternion.LookRotation(pos - transform.position, transform.up);
            transform.position += transform.forward * Time.deltaTime * speed;
            
            if (Vector3.Distance(transform.position, pos) < 0.5f)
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
