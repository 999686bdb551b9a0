/*
 * Lobs the bullet in one jump, 2 units high, to the target's hit point, then calls MakeDamage and
 * recycles; with no target it recycles at once.
 */
using DG.Tweening;
using UnityEngine;

public class Fireworks : BulletBase
{
    private void OnEnable()
    {
        base.OnEnable();
        
        if (target)
        {
            transform.DOJump(target.hitPoint.position, 2f, 1, 1 / speed)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .SetAutoKill()
                .OnComplete(() =>
                {
                    MakeDamage();
                    BulletPool.share.RecycleBullet(this);
                });
        }
        else
        {
            BulletPool.share.RecycleBullet(this);
        }
    }
}
