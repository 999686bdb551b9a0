// Part of the DOTween stand-in (DG.Tweening): keeps the running tweens and steps them once a frame
// from the engine's PlayerLoop.Tick, by the scaled frame time or, after SetUpdate(true), the unscaled one.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        /// <summary>The tweens that are not inside a sequence, alive or paused.</summary>
        private static readonly List<Tween> Tweens = new List<Tween>();

        static TweenManager()
        {
            PlayerLoop.Tick += Update;
        }

        internal static void Add(Tween t)
        {
            Tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            Tweens.Remove(t);
        }

        /// <summary>
        /// One frame: each playing tween steps; a tween whose target was destroyed is killed, paused
        /// or not. A tween made during this step (in a callback) takes its first step next frame.
        /// </summary>
        private static void Update()
        {
            foreach (Tween t in Tweens.ToArray())
            {
                if (t.active && t.TargetGone)
                {
                    t.Kill();
                }
                else if (t.active && t.isPlaying)
                {
                    t.Step(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
            }
        }

        /// <summary>Kills the tweens made on the target (completing them first if asked); returns how many.</summary>
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in Tweens.ToArray())
            {
                if (t.active && ReferenceEquals(t.target, target))
                {
                    if (complete)
                    {
                        t.Complete();
                    }
                    t.Kill();
                    count++;
                }
            }
            return count;
        }

        /// <summary>Rewinds and pauses the tweens made on the target; returns how many.</summary>
        internal static int Rewind(object target)
        {
            int count = 0;
            foreach (Tween t in Tweens.ToArray())
            {
                if (t.active && ReferenceEquals(t.target, target))
                {
                    t.Rewind();
                    count++;
                }
            }
            return count;
        }

        /// <summary>A new tween of one value on a target.</summary>
        internal static TweenerCore<T1, T2, TOptions> To<T1, T2, TOptions>(object target, Func<T2> getter, Action<T2> setter,
            T2 endValue, float duration, Func<T2, T2, float, T2> lerp, Func<T2, T2, float> distance) where TOptions : struct
        {
            return new TweenerCore<T1, T2, TOptions>
            {
                target = target,
                getter = getter,
                setter = setter,
                endValue = endValue,
                duration = duration,
                lerp = lerp,
                distance = distance
            };
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        internal static float Distance(Vector3 a, Vector3 b)
        {
            return (b - a).magnitude;
        }

        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static float Distance(float a, float b)
        {
            return Math.Abs(b - a);
        }
    }
}
