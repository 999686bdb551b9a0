using Sirenix.OdinInspector;

/// <summary>
/// 英雄伤害数值类型
/// </summary>
public enum HeroDamageValueType
{
    /// <summary>
    /// Fixed is 0 and the default; the two percent kinds read against maximum or current HP.
    /// </summary>
    [LabelText("固定值")]
    /// <summary>
    /// 固定值
    /// </summary>
    Fixed,

    [LabelText("最大血量百分比")]
    /// <summary>
    /// 最大HP百分比
    /// </summary>
    MaxHpPercent,

    [LabelText("当前血量百分比")]
    /// <summary>
    /// 当前HP百分比
    /// </summary>
    CurrentHpPercent,
}
