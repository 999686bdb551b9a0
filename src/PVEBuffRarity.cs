/*
 * Four rarity tiers, Green to Orange, valued zero to three.
 */
using Sirenix.OdinInspector;

public enum PVEBuffRarity
{
    [LabelText("绿")]
    Green,
    
    [LabelText("蓝")]
    Blue,
    
    [LabelText("紫")]
    Purple,
    
    [LabelText("橙")]
    Orange,
}
