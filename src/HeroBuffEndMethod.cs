/*
 * Picks how a hero buff ends: no end, elapsed duration, or attack count.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public enum HeroBuffEndMethod
{
    None,

    /// <summary>
    /// 持续时间
    /// </summary>
    [LabelText("持续时间")]
    Duration,

    [LabelText("攻击次数")]
    ShootCnt,
}
