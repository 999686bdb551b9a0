using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// 英雄Buff开始的方法
/// </summary>
public enum HeroBuffStartMethod
{
    /// <summary>
    /// CD
    /// </summary>
    [LabelText("冷却")]
    CD,

    /// <summary>
    /// 持续Buff
    /// </summary>
    [LabelText("持续Buff")]
    Continued,

    /// <summary>
    /// The attribute sits before the doc comment but still labels ShootCnt in the inspector.
    /// </summary>
    [LabelText("攻击次数")]
    /// <summary>
    /// 攻击次数
    /// </summary>
    ShootCnt,

    [LabelText("主动技能触发")]
    /// <summary>
    /// 主动技能触发
    /// </summary>
    ActiveSkillTrigger,
}
