/*
 * Bolt bullet that is stretched and turned toward the target on enable, with MakeDamage delayed by
 * 0.1 seconds.
 */
using UnityEngine;

public class Lightning : BulletBase
{
    private ParticleSystem _particle;
 
    private void OnEnable()
    {
        base.OnEnable();

        // A missing target leaves no hit point, and the aim below is skipped.
        hitPoint = target ? target.hitPoint : null;

        if (target)
        {
            float distance = Vector3.Distance(transform.position, target.hitPoint.position);
            Vector3 localScale = transform.localScale;
            // The x scale grows by 0.1 per unit of distance, so a target 20 units away gives an x
            // scale of 2.
            localScale.x = 0.1f * distance;
            transform.localScale = localScale;
            
            // Faces the target, then turns 180 degrees about y so that the back side points at it.
            transform.rotation = Quaternion.LookRotation(target.hitPoint.position - transform.position) * Quaternion.Euler(Vector3.up * 180);

        }

        _particle = GetComponent<ParticleSystem>();
        if (_particle)
        {
            _particle.Play();
        }
        
        Invoke(nameof(MakeDamage), 0.1f);
    }
}
