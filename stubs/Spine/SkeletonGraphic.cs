// Stand-in for Spine.Unity.SkeletonGraphic (spine-unity): a UI skeleton that draws nothing; it plays
// its starting animation and advances its AnimationState each frame by the scaled frame time.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        [SpineAnimation]
        public string startingAnimation;
        public bool startingLoop;
        public float timeScale = 1f;

        private Spine.AnimationState state;

        /// <summary>The skeleton's animation state, built from skeletonDataAsset on first use.</summary>
        public Spine.AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Initialize(false);
        }

        /// <summary>Drops the animation state; the next Initialize builds a new one.</summary>
        public void Clear()
        {
            state = null;
        }

        /// <summary>Builds the animation state from skeletonDataAsset (if not built, or if overwrite) and plays the starting animation.</summary>
        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite)
            {
                return;
            }
            state = new Spine.AnimationState(() => skeletonDataAsset);
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                state.SetAnimation(0, startingAnimation, startingLoop);
            }
        }

        public virtual void Update()
        {
            Update(Time.deltaTime);
        }

        public virtual void Update(float deltaTime)
        {
            AnimationState.Update(deltaTime * timeScale);
        }
    }
}
