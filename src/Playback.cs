/*
 * Particle bullet whose MakeDamage runs 0.2 seconds after it is enabled, while Update keeps the
 * particle at the turret's muzzle.
 */
using UnityEngine;

public class Playback : BulletBase
{
    public ParticleSystem particle;
    
    void OnEnable()
    {
        base.OnEnable();

        hitPoint = target ? target.transform : null;
        
        if (particle)
        {
            particle.Play();
        }
        
        Invoke(nameof(MakeDamage), 0.2f);
    }

    protected void Update()
    {
        base.Update();
        if (turret == null || particle == null)
            return;

        particle.transform.position = turret.shootPoint.position;
    }
}
