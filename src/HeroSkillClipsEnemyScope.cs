/*
 * Picks which enemies a hero skill clip targets, with Odin labels.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public enum HeroSkillClipsEnemyScope
{
    [LabelText("全部")]
    All,
    [LabelText("地面")]
    Ground,
    [LabelText("飞行")]
    Flight,
    [LabelText("随机")]
    Random,
}
