// Stand-in for DG.Tweening.ShortcutExtensions (DOTween): the Transform tweens the game makes, and
// DOKill/DORewind on the tweens made on a component.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Kills the tweens made on this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }

        /// <summary>Sends the tweens made on this component back to their start, paused; returns how many.</summary>
        public static int DORewind(this Component target, bool includeDelay = true)
        {
            return TweenManager.Rewind(target);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.To<Vector3, Vector3, VectorOptions>(target, () => target.position, v => target.position = v,
                endValue, duration, TweenManager.Lerp, TweenManager.Distance);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenManager.To<Vector3, Vector3, VectorOptions>(target, () => target.localPosition, v => target.localPosition = v,
                endValue, duration, TweenManager.Lerp, TweenManager.Distance);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenManager.To<Vector3, Vector3, VectorOptions>(target, () => target.localScale, v => target.localScale = v,
                endValue, duration, TweenManager.Lerp, TweenManager.Distance);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Turns the local euler angles: the shortest way in Fast mode, the whole way given in
        /// FastBeyond360 mode (0 to 360 is a full turn).
        /// </summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Func<Vector3, Vector3, Vector3> change = (s, e) =>
            {
                Vector3 d = e - s;
                return mode == RotateMode.Fast ? new Vector3(Shortest(d.x), Shortest(d.y), Shortest(d.z)) : d;
            };
            return TweenManager.To<Quaternion, Vector3, QuaternionOptions>(target, () => target.localEulerAngles, v => target.localEulerAngles = v,
                endValue, duration, (s, e, t) => s + change(s, e) * t, (s, e) => change(s, e).magnitude);
        }

        private static float Shortest(float angle)
        {
            angle %= 360;
            if (angle > 180)
            {
                angle -= 360;
            }
            else if (angle < -180)
            {
                angle += 360;
            }
            return angle;
        }

        /// <summary>Moves by an offset, adding only its own change each step, so that it adds up with other moves.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration, bool snapping = false)
        {
            Vector3 applied = Vector3.zero;
            return TweenManager.To<Vector3, Vector3, VectorOptions>(target, () => Vector3.zero, v =>
                {
                    target.localPosition = target.localPosition + (v - applied);
                    applied = v;
                },
                byValue, duration, TweenManager.Lerp, TweenManager.Distance);
        }

        /// <summary>
        /// A sequence that moves the transform in a straight line to endValue while it arcs up to
        /// jumpPower and back, numJumps times. As in DOTween, SetSpeedBased has no effect on it.
        /// </summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            int jumps = Math.Max(1, numJumps);
            var move = TweenManager.To<Vector3, Vector3, VectorOptions>(target, () => target.position, v => target.position = v,
                endValue, duration, (s, e, t) =>
                {
                    float f = t >= 1 ? 0 : t * jumps % 1;
                    return TweenManager.Lerp(s, e, t) + Vector3.up * (jumpPower * 4 * f * (1 - f));
                }, TweenManager.Distance);
            Sequence sequence = DOTween.Sequence();
            sequence.target = target;
            sequence.DoAppend(move);
            return sequence;
        }

        /// <summary>Moves through the waypoints in straight lines (whatever the path type).</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return new PathTweener(target, new Path(path), duration);
        }
    }
}
