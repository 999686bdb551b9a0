/*
 * None is -1, All is 0, and Type_1 to Type_4 are explicitly 1 to 4.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public enum TurretType
{
    None = -1,

    All= 0,

    [LabelText("精准打击")]
    Type_1 = 1,

    [LabelText("生化威能")]
    Type_2 = 2,

    [LabelText("时间延缓")]
    Type_3 = 3,

    [LabelText("无处可逃")]
    Type_4 = 4,
}
