/*
 * Stream bullet: on enable it draws a line from the target's hit point to itself, calls MakeDamage
 * at once and recycles 0.2 seconds later.
 */
using UnityEngine;

public class WaterGun : BulletBase
{
    private LineRenderer _lineRenderer;
    
    private void OnEnable()
    {
        base.OnEnable();
        hitPoint = target.transform;

        // Fetched once and kept across pooled reuses.
        if (_lineRenderer == null)
        {
            _lineRenderer = GetComponent<LineRenderer>();
        }
        
        _lineRenderer.SetPosition(0, target.hitPoint.position);
        _lineRenderer.SetPosition(1, transform.position);
        
        MakeDamage();
        
        Invoke(nameof(Recycle), 0.2f);
    }

    void Recycle()
    {
        BulletPool.share.RecycleBullet(this);
    }

    protected void Update()
    {
        base.Update();
        if (target == null) return;
        
        // Keeps the line's far end on the target's hit point while it moves.
        _lineRenderer.SetPosition(0, target.hitPoint.position);
    }
}
