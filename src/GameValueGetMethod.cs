using Sirenix.OdinInspector;

/// <summary>
/// 游戏值获取方式
/// </summary>
public enum GameValueGetMethod
{
    /// <summary>
    /// Fixed is 0, so an unset field defaults to a fixed value rather than a formula or a per-level
    /// value.
    /// </summary>
    [LabelText("固定值")]
    /// <summary>
    /// 固定值
    /// </summary>
    Fixed,

    /// <summary>
    /// 公式计算
    /// </summary>
    [LabelText("公式计算")]
    Expression,

    [LabelText("等级对应值")]
    /// <summary>
    /// 依赖等级
    /// </summary>
    DependLv,
}
