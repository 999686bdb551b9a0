/*
 * Ground-level homing bomb that uses the target's hit point as its hitPoint.
 */
using UnityEngine;

public class NarcoticBomb : BulletBase
{
    private void OnEnable()
    {
        base.OnEnable();
        hitPoint = target.hitPoint;
    }
    
    protected void Update()
    {
        base.Update();
        if (target && !target.dead)
        {
            Vector3 pos = target.transform.position;
            // The target's y is flattened to the bomb's height, so it moves level at speed units
            // per second and strikes within 0.5 units of that point.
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
            // A lost or dead target recycles the bomb without calling MakeDamage.
            BulletPool.share.RecycleBullet(this);
        }
    }
}
