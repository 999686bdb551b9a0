/*
 * Moves by offset on its local y at speed units per second, then calls MakeDamage and recycles;
 * for example, an offset of 10 at speed 5 takes 2 seconds.
 */
using DG.Tweening;
using UnityEngine;

public class NuclearBomb : BulletBase
{
    public float offset;
    
    private void OnEnable()
    {
        base.OnEnable();
        hitPoint = target.transform;
        SoundManager.PlayAudioClip("Hit_Hedan_shoot");
        transform.DOBlendableLocalMoveBy(new Vector3(0, offset, 0), speed)
            .SetSpeedBased()
            .OnComplete(() =>
            {
                MakeDamage();
                BulletPool.share.RecycleBullet(this);
            });
    }
}
