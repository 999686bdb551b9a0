/*
 * Drives the Spine skeleton from Update, using unscaled delta time when unscaledTime is set so the
 * animation keeps moving while Time.timeScale is zero.
 */
using Spine.Unity;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Spine/SkeletonAnimationNotScaleTime")]
public class SkeletonAnimationNotScaleTime : SkeletonAnimation
{
    public bool unscaledTime;
    public bool playStart;
    
    public void Update()
    {
        base.Update(unscaledTime?Time.unscaledDeltaTime:Time.deltaTime);
    }
}
