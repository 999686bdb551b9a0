/*
 * League tiers declared Bronze through King, valued zero to four.
 */
using Sirenix.OdinInspector;

public enum PVELeague
{
    [LabelText("青铜")]
    Bronze,

    [LabelText("白银")]
    Silver,

    [LabelText("黄金")]
    Gold,

    [LabelText("钻石")]
    Gem,

    [LabelText("王者")]
    King,
}
