/*
 * Pooled hit particle effect that can follow a transform. Play places it, activates it and
 * restarts its particles, and Update tracks the target while following is on. The particle-stopped
 * callback or DelayToRecycle returns it to BulletPool.
 */
using UnityEngine;

public class HitEffect : MonoBehaviour
{
    public BulletType type;

    public Transform target;

    private bool _followTarget;

    private void OnDisable()
    {
        // Clearing the target on disable keeps a recycled effect from following its old target
        // when it is reused with Play(Vector3).
        target = null;
    }
    
    void OnParticleSystemStopped()
    {
        BulletPool.share.RecycleHitEffect(this);
    }

    /// <summary>
    /// Recycles the effect after delay seconds, for effects that never report that their particles
    /// stopped.
    /// </summary>
    public void DelayToRecycle(float delay)
    {
        Invoke(nameof(OnParticleSystemStopped), delay);
    }
    
    public void Play(Transform t, bool follow = true)
    {
        _followTarget = follow;
        target = t;
        Play(target.position);
    }

    public void Play(Vector3 pos)
    {
        transform.position = pos;
        gameObject.SetActive(true);

        ParticleSystem particle = gameObject.GetComponent<ParticleSystem>();
        if (particle)
        {
            // Stop before Play so a reused effect restarts from the beginning.
            particle.Stop();
            particle.Play();    
        }
    }

    void Update()
    {
        if (target == null || !_followTarget) return;
        transform.position = target.position;
    }
}
