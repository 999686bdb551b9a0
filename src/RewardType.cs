using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// 奖励类型
/// </summary>
public enum RewardType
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

    /// <summary>
    /// 随机普通炮塔
    /// </summary>
    [LabelText("随机普通炮塔")]
    RandomCommonTurret,

    /// <summary>
    /// Coins is declared last, so it is 9; the first eight values share names and numbers with
    /// SignInRewardType.
    /// </summary>
    [LabelText("金币")]
    Coins,
}
