/*
 * Serializable chest description laid out for the Odin inspector. The sprite preview sits beside
 * the type, name and price fields, and content settings go in a separate box.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public class ChestProfile
{
    [BoxGroup("General Settings")]
    [PreviewField(55), HorizontalGroup("General Settings/Split", 55, LabelWidth = 70), HideLabel]
    public Sprite sprite;

    [BoxGroup("General Settings")]
    [VerticalGroup("General Settings/Split/Meta")]
    [EnumToggleButtons]
    public ChestType type;

    [BoxGroup("General Settings")]
    [VerticalGroup("General Settings/Split/Meta")]
    public string name;

    [BoxGroup("General Settings")]
    [VerticalGroup("General Settings/Split/Meta")]
    public int price;

    /// <summary>
    /// Created inline so a new profile never starts with null content.
    /// </summary>
    [BoxGroup("宝箱内容设置"), HideLabel]
    public ChestContent contentSetting = new ChestContent();
}
