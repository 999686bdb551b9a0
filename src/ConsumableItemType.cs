using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// 可消耗物品类别
/// </summary>
public enum ConsumableItemType
{
    /// <summary>
    /// 钻石消耗品
    /// </summary>
    [LabelText("钻石")]
    Gem,
    /// <summary>
    /// 金币
    /// </summary>
    [LabelText("金币")]
    Coin,
    /// <summary>
    /// 零件
    /// </summary>
    [LabelText("零件")]
    Unit,

    /// <summary>
    /// 物品碎片
    /// </summary>
    [LabelText("符文碎片")]
    TechFragment,

    /// <summary>
    /// 英雄碎片
    /// </summary>
    [LabelText("英雄碎片")]
    HeroFragment,
}
