// Stand-in for DOTween's Tween, Tweener, Sequence and TweenCallback (DG.Tweening): real tweens that
// advance with the frames, linearly whatever the ease, with loops, callbacks and nesting.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// A tween or a sequence. Its position is the time elapsed over all its loops; its values are
    /// applied from the time inside the current loop (run backward on the odd loops of a yoyo).
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool autoKill = true;
        internal bool isIndependentUpdate;
        internal bool isSpeedBased;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isComplete;
        internal bool startupDone;
        internal float position;

        internal Tween()
        {
            TweenManager.Add(this);
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        /// <summary>True when the tween was made on an object that has been destroyed since.</summary>
        internal bool TargetGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        /// <summary>Reads the start values; called once, on the tween's first step.</summary>
        internal abstract void Startup();

        /// <summary>Sets the values for a time inside one loop; false when the target is gone.</summary>
        internal abstract bool ApplyAt(float loopTime, bool backward, bool callbacks);

        /// <summary>For a speed-based tween the duration given was a speed: units per second.</summary>
        internal float SpeedBasedDuration(float distance)
        {
            return duration > 0 ? distance / duration : 0;
        }

        private int LoopIndex(float at)
        {
            if (duration <= 0)
            {
                return 0;
            }
            if (at >= FullDuration)
            {
                return loops - 1;
            }
            return (int)(at / duration);
        }

        private bool IsBackward(int loop)
        {
            return loopType == LoopType.Yoyo && loop % 2 == 1;
        }

        /// <summary>
        /// Moves the tween to a position, firing OnUpdate and, when it reaches its end, OnComplete.
        /// Returns false when the tween must be killed because its target is gone.
        /// </summary>
        internal bool Goto(float to, bool callbacks)
        {
            if (!startupDone)
            {
                if (TargetGone)
                {
                    return false;
                }
                startupDone = true;
                Startup();
            }
            float full = FullDuration;
            to = Math.Clamp(to, 0, full);
            float from = position;
            int loop = LoopIndex(to);
            if (to > from && LoopIndex(from) < loop)
            {
                // Ends the loop it was in first, so that a sequence completes all its parts.
                if (!ApplyAt(duration, IsBackward(LoopIndex(from)), callbacks))
                {
                    return false;
                }
            }
            float loopTime = duration > 0 ? to - loop * duration : 0;
            // An endless tween keeps its position small, on the same side of a yoyo.
            position = loops < 0 && duration > 0 ? to % (2 * duration) : to;
            if (!ApplyAt(loopTime, IsBackward(loop), callbacks))
            {
                return false;
            }
            if (!active)
            {
                // Killed by a callback of one of its parts.
                return true;
            }
            if (callbacks)
            {
                Fire(onUpdate);
            }
            if (to >= full && !isComplete)
            {
                isComplete = true;
                if (callbacks && active)
                {
                    Fire(onComplete);
                }
            }
            else if (to < full)
            {
                isComplete = false;
            }
            return true;
        }

        /// <summary>Runs a callback; an error in it is logged and does not stop the other tweens.</summary>
        private static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween callback failed: " + e);
            }
        }

        /// <summary>One frame of a tween that is not inside a sequence.</summary>
        internal void Step(float deltaTime)
        {
            if (TargetGone || !Goto(position + deltaTime, true))
            {
                Kill();
                return;
            }
            if (active && isComplete)
            {
                if (autoKill)
                {
                    Kill();
                }
                else
                {
                    isPlaying = false;
                }
            }
        }

        internal virtual void Kill()
        {
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
        }

        /// <summary>Sends the tween to its end, with its callbacks (an endless one stays where it is).</summary>
        internal void Complete()
        {
            if (loops >= 0 && !isComplete && !TargetGone)
            {
                Goto(FullDuration, true);
            }
        }

        /// <summary>Back to the start values, paused.</summary>
        internal void Rewind()
        {
            if (startupDone && !TargetGone)
            {
                Goto(0, false);
            }
            isComplete = false;
            isPlaying = false;
        }
    }

    public abstract class Tweener : Tween
    {
        /// <summary>Swaps start and end: the target is set to the end value at once and tweens back.</summary>
        internal virtual void SetFrom()
        {
        }
    }

    /// <summary>
    /// Parts placed on a timeline: Append puts a tween at the end, Join at the time of the last
    /// part added, AppendInterval adds waiting time. The parts are run by the sequence only.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> parts = new List<Tween>();
        private readonly List<float> starts = new List<float>();
        private float lastInsertTime;
        private float lastTime;

        internal Sequence()
        {
        }

        internal void Insert(float at, Tween part)
        {
            if (part == null || !part.active)
            {
                return;
            }
            TweenManager.Remove(part);
            if (part.loops < 0)
            {
                part.loops = 1;
            }
            parts.Add(part);
            starts.Add(at);
            lastInsertTime = at;
            duration = Math.Max(duration, at + part.FullDuration);
        }

        internal void DoAppend(Tween part)
        {
            Insert(duration, part);
        }

        internal void DoJoin(Tween part)
        {
            Insert(lastInsertTime, part);
        }

        internal void DoAppendInterval(float interval)
        {
            lastInsertTime = duration;
            duration += interval;
        }

        internal override void Startup()
        {
        }

        /// <summary>
        /// Moves each part to its own time: in order when time goes forward, in reverse order when
        /// it goes back, so that the earliest part's values win. A part not reached yet is left alone.
        /// </summary>
        internal override bool ApplyAt(float loopTime, bool backward, bool callbacks)
        {
            float time = backward ? duration - loopTime : loopTime;
            bool forward = time >= lastTime;
            lastTime = time;
            for (int n = 0; n < parts.Count && active; n++)
            {
                int i = forward ? n : parts.Count - 1 - n;
                Tween part = parts[i];
                if (!part.startupDone && time < starts[i])
                {
                    continue;
                }
                float partTime = Math.Clamp(time - starts[i], 0, part.FullDuration);
                if (part.startupDone && partTime == part.position)
                {
                    continue;
                }
                if (!part.Goto(partTime, callbacks))
                {
                    return false;
                }
            }
            return true;
        }

        internal override void Kill()
        {
            base.Kill();
            foreach (Tween part in parts)
            {
                part.active = false;
                part.isPlaying = false;
            }
        }
    }
}
