using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// 物品类别
/// </summary>
public enum ItemType
{
    /// <summary>
    /// 消耗品
    /// </summary>
    [LabelText("消耗品")]
    Consumable,

    /// <summary>
    /// 工具
    /// </summary>
    [LabelText("工具")]
    Tool,

    /// <summary>
    /// 符文
    /// </summary>
    [LabelText("符文")]
    Technology,

    /// <summary>
    /// Values run from 0 to 5 in declaration order, so stored item kinds depend on this order
    /// staying fixed.
    /// </summary>
    [LabelText("宝箱")]
    /// <summary>
    /// 宝箱
    /// </summary>
    Chest,

    [LabelText("炮塔")]
    /// <summary>
    /// 炮塔
    /// </summary>
    Turret,

    [LabelText("英雄")]
    /// <summary>
    /// 英雄
    /// </summary>
    Hero,
}
