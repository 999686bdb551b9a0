/*
 * Declares two enemy description types with the same fields and Odin Inspector layout: EnemyConfig
 * as a ScriptableObject asset and EnemyData as a component. The attributes put a 55-pixel icon
 * preview on the left, beside the id, display name and prefab fields. A multi-line description box
 * fills the right half.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class EnemyConfig : ScriptableObject
{
    protected const string LEFT_VERTICAL_GROUP = "Split/Left";
    /// <summary>
    /// Built from LEFT_VERTICAL_GROUP so the text fields stack in the right column of the nested
    /// split, next to the icon.
    /// </summary>
    protected const string GENERAL_SETTINGS_VERTICAL_GROUP = LEFT_VERTICAL_GROUP + "/General Settings/Split/Right";

    [HideLabel, PreviewField(55), HorizontalGroup("Split/Left/General Settings/Split", 55, LabelWidth = 67), VerticalGroup(LEFT_VERTICAL_GROUP)]
    public Sprite icon;

    [BoxGroup("Split/Left/General Settings"), VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]
    public string id;

    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP), LabelText("展示名")]
    public string displayName;

    /// <summary>
    /// AssetsOnly restricts the prefab field to project assets, not scene objects.
    /// </summary>
    [AssetsOnly, VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]
    public GameObject prefab;

    [HorizontalGroup("Split", 0.5f, MarginLeft = 5, LabelWidth = 130), VerticalGroup("Split/Right"), HideLabel, TextArea(2, 5), BoxGroup("Split/Right/Description")]
    public string description;
}

public class EnemyData : MonoBehaviour
{
    protected const string LEFT_VERTICAL_GROUP = "Split/Left";
    protected const string GENERAL_SETTINGS_VERTICAL_GROUP = LEFT_VERTICAL_GROUP + "/General Settings/Split/Right";

    [HideLabel, PreviewField(55), HorizontalGroup("Split/Left/General Settings/Split", 55, LabelWidth = 67), VerticalGroup(LEFT_VERTICAL_GROUP)]
    public Sprite icon;

    [BoxGroup("Split/Left/General Settings"), VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]
    public string id;

    [VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]
    public string displayName;

    [AssetsOnly, VerticalGroup(GENERAL_SETTINGS_VERTICAL_GROUP)]
    public GameObject prefab;

    [HorizontalGroup("Split", 0.5f, MarginLeft = 5, LabelWidth = 130), VerticalGroup("Split/Right"), HideLabel, TextArea(2, 5), BoxGroup("Split/Right/Description")]
    public string description;
}
