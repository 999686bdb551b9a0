// Part of the DOTween stand-in (DG.Tweening): the tween DOPath makes. It moves the transform from
// its own position through the waypoints in straight lines at an even speed, whatever the path
// type, and can turn it to face the way it goes (SetLookAt).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class PathTweener : TweenerCore<Vector3, Path, PathOptions>
    {
        private readonly Transform mover;
        private Vector3[] points;
        private float[] lengths;
        private float totalLength;

        internal PathTweener(Transform mover, Path path, float duration)
        {
            this.mover = mover;
            target = mover;
            endValue = path;
            this.duration = duration;
        }

        internal override void Startup()
        {
            var list = new List<Vector3> { mover.position };
            list.AddRange(endValue.wps);
            if (plugOptions.isClosedPath)
            {
                list.Add(list[0]);
            }
            points = list.ToArray();
            lengths = new float[points.Length];
            for (int i = 1; i < points.Length; i++)
            {
                lengths[i] = lengths[i - 1] + TweenManager.Distance(points[i - 1], points[i]);
            }
            totalLength = lengths[points.Length - 1];
            if (isSpeedBased)
            {
                duration = SpeedBasedDuration(totalLength);
            }
        }

        /// <summary>The point at a fraction of the path's length.</summary>
        private Vector3 PointAt(float t)
        {
            if (points.Length == 1 || totalLength <= 0)
            {
                return points[points.Length - 1];
            }
            float at = Math.Clamp(t, 0, 1) * totalLength;
            for (int i = 1; i < points.Length; i++)
            {
                if (at <= lengths[i])
                {
                    float segment = lengths[i] - lengths[i - 1];
                    float f = segment > 0 ? (at - lengths[i - 1]) / segment : 1;
                    return TweenManager.Lerp(points[i - 1], points[i], f);
                }
            }
            return points[points.Length - 1];
        }

        internal override bool ApplyAt(float loopTime, bool backward, bool callbacks)
        {
            if (TargetGone)
            {
                return false;
            }
            float t = duration > 0 ? Math.Clamp(loopTime / duration, 0, 1) : 1;
            if (backward)
            {
                t = 1 - t;
            }
            Vector3 here = PointAt(t);
            mover.position = here;
            if (plugOptions.hasLookAt)
            {
                float ahead = t + plugOptions.lookAhead;
                ahead = plugOptions.isClosedPath && ahead > 1 ? ahead - 1 : Math.Min(ahead, 1);
                Vector3 dir = PointAt(ahead) - here;
                // Only an X lock is honoured in this stub, by flattening the direction so that the
                // mover never pitches; DOTween also honours Y and Z locks, keeping the transform's
                // own angle on each locked axis.
                if ((plugOptions.lockRotationAxis & AxisConstraint.X) != 0)
                {
                    dir = new Vector3(dir.x, 0, dir.z);
                }
                if (dir.magnitude > 1e-5f)
                {
                    mover.rotation = Quaternion.LookRotation(dir);
                }
            }
            return true;
        }
    }
}
