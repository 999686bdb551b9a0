/*
 * Tracks its target's position each frame. Once the target is gone, it zeroes refCnt and returns
 * itself to the pool.
 */
using UnityEngine;

public class BulletBuff : MonoBehaviour
{
    public BulletBuffType type;
    public int refCnt;
    public Transform target;

    void Update()
    {
        if (target)
        {
            transform.position = target.position;
        }
        else
        {
            refCnt = 0;
            BulletPool.share.RecycleBulletBuff(this);
        }
    }
}
