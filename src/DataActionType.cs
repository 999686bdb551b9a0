using System;

/// <summary>
/// 数据操作类型
/// </summary>
public enum DataActionType
{
    /// <summary>
    /// An attribute placed above the doc comment still applies to the member below and sets its
    /// inspector label.
    /// </summary>
    [Sirenix.OdinInspector.LabelText("注册")]
    /// <summary>
    /// 账号注册
    /// </summary>
    Registered,

    [Sirenix.OdinInspector.LabelText("登录")]
    /// <summary>
    /// 账号登录
    /// </summary>
    LogIn,

    [Sirenix.OdinInspector.LabelText("实名验证")]
    /// <summary>
    /// 实名验证
    /// </summary>
    RealName,

    [Sirenix.OdinInspector.LabelText("网络时间")]
    /// <summary>
    /// 网络时间
    /// </summary>
    DateTime,
}
