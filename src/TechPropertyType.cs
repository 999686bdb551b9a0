/*
 * Lists the stat a rune property modifies, with Chinese Odin labels naming the effect, such as
 * raising damage or lowering enemy blood.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public enum TechPropertyType
{
    [LabelText("增加攻击伤害")]
    Damage,

    [LabelText("增加暴击率")]
    CritRate,

    [LabelText("增加攻击速度")]
    ShootSpeed,

    [LabelText("降低小兵血量")]
    EnemyBlood,

    [LabelText("降低BOSS血量")]
    BossBlood,

    [LabelText("提升英雄技能充能效率")]
    HeroSkill,

    [LabelText("提升高级物品掉落率")]
    DropRate,

    [LabelText("增加自动合成时间")]
    AutoMergeTime,

    [LabelText("增加自动购买时间")]
    AutoBuyTime,

    /// <summary>
    /// Label reads as the chance that a bought turret is one level higher.
    /// </summary>
    [LabelText("购买炮塔等级+1概率")]
    TurretHigher,

    [LabelText("元素消耗")]
    ConsumeUnits,

    [LabelText("增加离线金币收益")]
    OfflineEarning,

    [LabelText("增加炮塔射程")]
    ShootRange,
    
    /// <summary>
    /// Declared last, so its implicit value is 13.
    /// </summary>
    [LabelText("增加暴击伤害")]
    CritDamage,
}
