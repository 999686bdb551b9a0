public enum PaymentAmountState
{
    /// <summary>
    /// Normal is 0, so an unset state means no payment limit was hit.
    /// </summary>
    [Sirenix.OdinInspector.LabelText("正常")]
    /// <summary>
    /// 正常
    /// </summary>
    Normal,

    [Sirenix.OdinInspector.LabelText("单次额度不足")]
    /// <summary>
    /// 单次额度不足
    /// </summary>
    NotSingleAmoun,

    [Sirenix.OdinInspector.LabelText("本月额度不足")]
    /// <summary>
    /// 本月额度不足
    /// </summary>
    NotMouthAmoun,
}
