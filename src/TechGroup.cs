/*
 * Four rune groups, labelled attack, defense, support and essence in Odin.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public enum TechGroup
{
    [LabelText("攻击")]
    Group_1,

    [LabelText("防御")]
    Group_2,

    [LabelText("辅助")]
    Group_3,

    [LabelText("精华")]
    Group_4,
}
