/*
 * Bullet pinned to its turret: it recycles itself when the turret or its enemy is gone, and
 * otherwise it tracks the enemy and the muzzle pose.
 */
using UnityEngine;

public class IceFlame : BulletBase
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

        target = turret.targetEnemy;
        transform.position = turret.shootPoint.position;
        transform.rotation = turret.shootPoint.rotation;
    }

    protected override void PlayHitEffect(bool follow = false)
    {
        // Aims the hit effect at the enemy's transform and always passes false for follow,
        // whatever the caller asked for.
        hitPoint = turret.targetEnemy.transform;
        base.PlayHitEffect(false);
    }
}
