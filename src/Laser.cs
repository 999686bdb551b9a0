/*
 * Beam bullet: on enable the line starts collapsed at the bullet's own position, and 0.2 seconds
 * later it reaches to the target's hit point and fires the animator's Attack trigger.
 */
using UnityEngine;

public class Laser : BulletBase
{
    private ParticleSystem _particle;
    public LineRenderer lineRenderer;
    public Animator animator;
    
    void Awake()
    {
        _particle = GetComponent<ParticleSystem>();
    }

    void OnEnable()
    {
        base.OnEnable();
        
        hitPoint = target ? target.transform : null;
        
        if (_particle)
        {
            _particle.Play();
        }
        
        lineRenderer.SetPosition(0, transform.position);
        lineRenderer.SetPosition(1, transform.position);

        Invoke(nameof(Attack), 0.2f);
    }

    void Attack()
    {
        if (lineRenderer && target)
        {
            lineRenderer.SetPosition(1, target.hitPoint.position);
            animator.SetTrigger("Attack");
        }
            
        // MakeDamage runs even when there is no target by then; only the line and the animation
        // are skipped.
        MakeDamage();
    }
}
