/*
 * Names each turret stat, each with a Chinese label for the Odin inspector, covering damage,
 * sustained damage, speed, range, crits, slowdown and conditional bonuses. Values are implicit and
 * sequential from zero.
 */
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// 塔的属性类型
/// </summary>
public enum TurretPropertyType
{
    [LabelText("伤害")]
    Damage,

    [LabelText("持续伤害")]
    SustainedDamage,

    [LabelText("攻速")]
    ShootSpeed,

    [LabelText("攻击距离")]
    ShootDistance,

    [LabelText("暴击伤害")]
    CritDamage,

    [LabelText("暴击率")]
    CritRate,

    [LabelText("伤害范围")]
    DamageRange,

    [LabelText("持续伤害时间")]
    SustainedDamageDuration,

    [LabelText("持续伤害间隔")]
    SustainedDamageInterval,

    [LabelText("伤害加成")]
    DamageRate,

    [LabelText("减速比例")]
    SlowDownRate,

    [LabelText("减速时间")]
    SlowDownDuration,

    [LabelText("地面单位伤害加成")]
    DamageForGround,

    [LabelText("飞行单位伤害加成")]
    DamageForFlight,

    /// <summary>
    /// This and the next member are bonuses split at 50 percent HP.
    /// </summary>
    [LabelText("HP高于50%伤害加成")]
    DamageForHpHigher50,

    [LabelText("HP低于50%伤害加成")]
    DamageForHpLower50,

    /// <summary>
    /// Declared last, so its implicit value is 16.
    /// </summary>
    [LabelText("最终伤害系数")]
    FinalDamageFactor,
}
