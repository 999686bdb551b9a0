/*
 * Beam bullet that flashes once on enable: the laser turns toward the target, scales out to the
 * target's distance in 0.1 seconds and calls MakeDamage at full length, then shrinks back in 0.1
 * seconds before the bullet recycles.
 */
using DG.Tweening;
using UnityEngine;

public class TimeLaser : BulletBase
{
    public Transform laser;

    /// <summary>
    /// Update follows the muzzle only while this is false; OnEnable clears it, but Attack sets it
    /// again before OnEnable returns.
    /// </summary>
    private bool _shoot;
    
    private void OnEnable()
    {
        base.OnEnable();
        hitPoint = target.transform;
        laser.localScale = Vector3.zero;
        _shoot = false;

        Attack();
    }

    private void Attack()
    {
        _shoot = true;
        // The extra 90 degrees about y lays the laser's x axis along the line to the target, and
        // that is the axis scaled to the distance below.
        laser.rotation = Quaternion.LookRotation(target.hitPoint.position - transform.position, transform.up) * Quaternion.Euler(new Vector3(0, 90, 0));
        
        float distance = Vector3.Distance(transform.position, target.hitPoint.position);

        Sequence seq = DOTween.Sequence();

        var scaleTo = laser.DOScale(new Vector3(distance, 2, 2), 0.1f)
                        .SetEase(Ease.Linear)
                        .OnComplete(MakeDamage);
        // Shrinking y and z to 0 keeps the length while the thickness collapses. Example: a target
        // 8 units away gives (8,2,2) and then (8,0,0), 0.2 seconds in all.
        var scaleBack = laser.DOScale(new Vector3(distance, 0, 0), 0.1f).SetEase(Ease.Linear);
        
        seq.Append(scaleTo).Append(scaleBack)
            .SetAutoKill()
            .OnComplete(() =>
            {
                BulletPool.share.RecycleBullet(this);
            });
    }
    
    protected void Update()
    {
        base.Update();
        if (_shoot == false)
        {
            transform.position = turret.shootPoint.position;
            transform.rotation = turret.shootPoint.rotation;
        }
    }
}
