// Stand-in for the DOTween enums (DG.Tweening): the values the game names and the defaults of the
// stand-in's own signatures. Eases are accepted and ignored: every tween runs linearly.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        OutCirc,
        OutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Ignore,
        Full3D,
        TopDown2D,
        Sidescroller2D
    }

    public enum RotateMode
    {
        /// <summary>The shortest way, never beyond 360 degrees.</summary>
        Fast,
        /// <summary>The full way from the current angles to the given ones.</summary>
        FastBeyond360
    }

    [Flags]
    public enum AxisConstraint
    {
        None = 0,
        X = 2,
        Y = 4,
        Z = 8
    }

    public enum ScrambleMode
    {
        None
    }
}
