/*
 * Bullet pinned to its turret: each frame it recycles itself once the turret or its enemy is gone,
 * and otherwise it aims at the enemy's hit point from the muzzle.
 */
using UnityEngine;

public class Gatling : BulletBase
{
    private void OnEnable()
    {

    }
    
    protected void Update()
    {
        base.Update();
        if (turret == null || turret.targetEnemy == null)
        {
            BulletPool.share.RecycleBullet(this);
            return;
        }
        
        hitPoint = turret.targetEnemy.hitPoint;
        target = turret.targetEnemy;
        
        transform.position = turret.shootPoint.position;
        transform.rotation = turret.shootPoint.rotation;
    }
}
