using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// 每日签到奖励类型
/// </summary>
public enum SignInRewardType
{
    /// <summary>
    /// 钻石
    /// </summary>
    [LabelText("钻石")]
    Gems,

    /// <summary>
    /// 零件
    /// </summary>
    [LabelText("零件")]
    Units,

    /// <summary>
    /// 物品碎片
    /// </summary>
    [LabelText("符文碎片")]
    TechFragments,

    /// <summary>
    /// 炮塔卡片
    /// </summary>
    [LabelText("炮塔卡片")]
    TurretCards,

    /// <summary>
    /// 英雄卡片
    /// </summary>
    [LabelText("英雄卡片")]
    HeroCards,

    /// <summary>
    /// 免费宝箱
    /// </summary>
    [LabelText("免费宝箱")]
    FreeChest,

    /// <summary>
    /// 经典宝箱
    /// </summary>
    [LabelText("经典宝箱")]
    ClassicChest,

    /// <summary>
    /// 至尊宝箱
    /// </summary>
    [LabelText("至尊宝箱")]
    KingChest,
}
