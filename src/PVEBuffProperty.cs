/*
 * Lists the game values a PVE buff can change, each with a Chinese label for the Odin inspector,
 * from auto merge and game time through turret and enemy stats to game speed. Values are implicit
 * from zero, so inserting or reordering members shifts the integer of every later one.
 */
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// PVE Buff属性
/// </summary>
public enum PVEBuffProperty
{
    [LabelText("自动合成")]
    AutoMerge,

    [LabelText("游戏时间")]
    GameTime,

    [LabelText("炮塔攻速")]
    TurretShootSpeed,

    [LabelText("炮塔伤害")]
    TurretDamage,

    [LabelText("炮塔对地面单位伤害")]
    TurretDamageForGroundUnit,

    [LabelText("炮塔对飞行单位伤害")]
    TurretDamageForPlaneUnit,

    [LabelText("怪物血量")]
    EnemyBlood,

    [LabelText("怪物速度")]
    EnemySpeed,

    [LabelText("怪物产出")]
    EnemyAward,

    [LabelText("金币奖励")]
    CoinBonus,

    [LabelText("英雄充能")]
    HeroMp,

    [LabelText("英雄主动技能伤害")]
    HeroActiveSkillDamage,

    [LabelText("游戏速度")]
    GameSpeed,
}
