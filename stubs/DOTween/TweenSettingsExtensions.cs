// Stand-in for DG.Tweening.TweenSettingsExtensions (DOTween): the settings the game chains on its
// tweens. Eases are ignored (every tween runs linearly).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.DoAppend(t);
            return s;
        }

        /// <summary>Runs the tween alongside the last part added.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            s.DoJoin(t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.DoAppendInterval(interval);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Called after each step, the last one included.</summary>
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            return t.SetAutoKill(true);
        }

        /// <summary>Whether the tween is killed when it completes; if not, it stays, paused at its end.</summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>Accepted and ignored: the stand-in runs every tween linearly.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, t.loopType);
        }

        /// <summary>loops: how many times it plays, -1 for ever; Yoyo plays every other loop backward.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.startupDone)
            {
                t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
                t.loopType = loopType;
            }
            return t;
        }

        /// <summary>The duration given is read as a speed (units per second); not for sequences, as in DOTween.</summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            if (!t.startupDone && !(t is Sequence))
            {
                t.isSpeedBased = true;
            }
            return t;
        }

        /// <summary>true: the tween runs on unscaled time, also while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>Tweens from the given value to the current one; the target jumps to the given value now.</summary>
        public static Tweener From(this Tweener t)
        {
            t.SetFrom();
            return t;
        }

        public static TweenerCore<Vector3, Path, PathOptions> SetOptions(this TweenerCore<Vector3, Path, PathOptions> t, bool closePath,
            AxisConstraint lockPosition = AxisConstraint.None, AxisConstraint lockRotation = AxisConstraint.None)
        {
            t.plugOptions.isClosedPath = closePath;
            t.plugOptions.lockRotationAxis = lockRotation;
            return t;
        }

        /// <summary>Turns the mover to face the point lookAhead (a fraction of the path) further on.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetLookAt(this TweenerCore<Vector3, Path, PathOptions> t, float lookAhead,
            Vector3? forwardDirection = null, Vector3? up = null)
        {
            t.plugOptions.hasLookAt = true;
            t.plugOptions.lookAhead = lookAhead;
            return t;
        }
    }
}
