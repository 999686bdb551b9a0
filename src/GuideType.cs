/*
 * Identifies tutorial guide steps, each shown in the Odin inspector under a Chinese caption.
 * Members after None take implicit values counting up from Merge1, so inserting or reordering a
 * step shifts the integer of every later step.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public enum GuideType
{

    /// <summary>
    /// Because None is -1, default(GuideType) is Merge1, not None.
    /// </summary>
    None = -1,

    [LabelText("第一关合成")]
    Merge1,

    [LabelText("第二关合成")]
    Merge2,

    [LabelText("拖到新位置")]
    DragToNew,

    [LabelText("升级炮塔")]
    UpgradeTurret,

    [LabelText("获取免费奖励")]
    FreeRewards,


    [LabelText("升级建造器")]
    UpgradeBuilder,

    [LabelText("自动合成")]
    AutoMerge,

    [LabelText("激活新炮塔")]
    SelectNewTurret,

    [LabelText("双倍攻击")]
    DamageX2,


    [LabelText("回收炮塔")]
    RecycleTurret,

    [LabelText("符文")]
    Tech,

    [LabelText("英雄")]
    Hero,

    [LabelText("英雄技能")]
    HeroSkill,

    [LabelText("炮塔合成")]
    TurretFusion,

    [LabelText("排位赛")]
    PVE,
}
