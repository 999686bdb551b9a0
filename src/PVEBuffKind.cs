/*
 * Marks whether a PVE buff may be repeated or is unique.
 */
using Sirenix.OdinInspector;

public enum PVEBuffKind
{
    [LabelText("可重复的")]
    Repeatable,
    
    [LabelText("唯一的")]
    Unique,
}
