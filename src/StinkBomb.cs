/*
 * Ground-level homing bomb aimed at the target's transform, moving flat toward it at speed units
 * per second.
 */
using UnityEngine;

public class StinkBomb : BulletBase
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
            Vector3 pos = target.transform.position;
            pos.y = transform.position.y;

            transform.rotation = Quaternion.LookRotation(pos - transform.position, transform.up);
            transform.position += transform.forward * Time.deltaTime * speed;
            
            // Within 0.5 units of the flattened target position it calls MakeDamage and recycles;
            // a lost or dead target recycles it without damage.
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
