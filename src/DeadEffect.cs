/*
 * Pooled death particle effect: Play moves it, activates it and restarts its particles, and when
 * Unity reports that the particles stopped, it returns itself to its type's queue in BulletPool.
 */
using UnityEngine;

public class DeadEffect : MonoBehaviour
{
    public BulletBuffType type;
    
    void OnParticleSystemStopped()
    {
        BulletPool.share.RecycleDeadEffect(this);
    }

    public void Play(Vector3 pos)
    {
        transform.position = pos;
        gameObject.SetActive(true);

        ParticleSystem particle = gameObject.GetComponent<ParticleSystem>();
        if (particle)
        {
            particle.Stop();
            particle.Play();    
        }
    }
}
