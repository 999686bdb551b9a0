/*
 * Effect kinds of a hero skill clip: kill, damage, sustained damage, freeze.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public enum HeroSkillClipsType
{

    [LabelText("必杀")]
    Kill,

    [LabelText("伤害")]
    Damage,

    [LabelText("持续伤害")]
    SusDamage,

    [LabelText("冰冻")]
    Frozen,
}
