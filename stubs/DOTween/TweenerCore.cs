// Stand-in for DOTween's TweenerCore, plugin options and Path (DG.Tweening.Core,
// DG.Tweening.Plugins.Options, DG.Tweening.Plugins.Core.PathCore): a tween of one value from its
// start to its end, read and written through a getter and a setter.
using System;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    /// <summary>
    /// Tweens a value of type T2 (start read from the target on the first step) towards endValue.
    /// T1 is the type the real DOTween stores in the target; the stand-in only uses T2.
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal Func<T2> getter;
        internal Action<T2> setter;
        internal Func<T2, T2, float, T2> lerp;
        internal Func<T2, T2, float> distance;
        internal T2 startValue;
        internal T2 endValue;
        internal TPlugOptions plugOptions;
        private bool isFrom;

        internal TweenerCore()
        {
        }

        internal override void Startup()
        {
            if (!isFrom)
            {
                startValue = getter();
            }
            if (isSpeedBased)
            {
                duration = SpeedBasedDuration(distance(startValue, endValue));
            }
        }

        internal override bool ApplyAt(float loopTime, bool backward, bool callbacks)
        {
            if (TargetGone)
            {
                return false;
            }
            float t = duration > 0 ? Math.Clamp(loopTime / duration, 0, 1) : 1;
            setter(lerp(startValue, endValue, backward ? 1 - t : t));
            return true;
        }

        internal override void SetFrom()
        {
            if (startupDone || isFrom || TargetGone)
            {
                return;
            }
            isFrom = true;
            startValue = endValue;
            endValue = getter();
            setter(startValue);
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }

    public struct FloatOptions
    {
    }

    public struct ColorOptions
    {
    }

    public struct StringOptions
    {
    }

    public struct QuaternionOptions
    {
    }

    /// <summary>The path settings: SetOptions and SetLookAt write them.</summary>
    public struct PathOptions
    {
        internal bool isClosedPath;
        internal AxisConstraint lockRotationAxis;
        internal bool hasLookAt;
        internal float lookAhead;
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>The waypoints a path tween goes through, after the target's own position.</summary>
    public class Path
    {
        internal readonly Vector3[] wps;

        internal Path(Vector3[] waypoints)
        {
            wps = waypoints ?? new Vector3[0];
        }
    }
}
