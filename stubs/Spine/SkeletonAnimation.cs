// Stand-in for Spine.Unity.SkeletonAnimation (spine-unity): a world-space skeleton that draws
// nothing; its AnimationState advances each frame by the scaled frame time, or by what a subclass passes.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public float timeScale = 1f;

        private Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null)
                {
                    state = new Spine.AnimationState(() => skeletonDataAsset);
                }
                return state;
            }
        }

        private void Update()
        {
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            AnimationState.Update(deltaTime * timeScale);
        }
    }
}
