/*
 * Defines the ScriptableObject base for game items and small serializable records used with it.
 * GameItem holds shared inspector data and a static UpdateEvent that Refresh raises for any item.
 * ConsumableItem overrides Amount to read and write the player's saved inventory through Data.
 * Data creates a record at defaultAmount when none exists, and setting Amount clamps at zero
 * before notifying listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using System;

/// <summary>
/// The int itemType is picked from the static ItemType dropdown list below, which maps its labels
/// to 0 through 4.
/// </summary>
[Serializable]
public class AdditionWeight
{
    [ValueDropdown("ItemType")]
    [LabelText("类型")]
    public int itemType;
    [LabelText("权重")]
    public float weight;
    static IEnumerable ItemType = new ValueDropdownList<int>
    {
        {"元素",0 },
        {"钻石",1 },
        {"符文",2 },
        {"炮塔",3 },
        {"英雄",4 },
    };
}

public class GameItem : ScriptableObject
{
    protected const string GENERAL_SETTINGS_GROUP = "General Settings";
    protected const string GENERAL_SETTINGS_EXPAND_GROUP = GENERAL_SETTINGS_GROUP + "/Expand";
    /// <summary>
    /// Static, so one event is shared by all items. Starting as an empty lambda keeps Invoke from
    /// meeting a null delegate before anything subscribes.
    /// </summary>
    public static Action<GameItem> UpdateEvent = (a) => { };

    [BoxGroup(GENERAL_SETTINGS_GROUP), HideLabel, PreviewField(95f)]
    [HorizontalGroup("General Settings/Split", 95f, LabelWidth = 70f)]
    public Sprite icon;

    [BoxGroup(GENERAL_SETTINGS_GROUP + "/Split/Center", false), LabelText("物品类型")]
    public ItemType itemType;
    [BoxGroup(GENERAL_SETTINGS_GROUP + "/Split/Center"), LabelText("物品ID")]
    public string id;
    [BoxGroup(GENERAL_SETTINGS_GROUP + "/Split/Center"), LabelText("展示名称")]
    public string displayName;
    [AssetsOnly, BoxGroup(GENERAL_SETTINGS_GROUP + "/Split/Center"), LabelText("预制体")]
    public GameObject prefab;
    [BoxGroup(GENERAL_SETTINGS_GROUP + "/Split/Center"), LabelText("初始数量")]
    public int defaultAmount = 0;

    [HorizontalGroup("General Settings/Split"), HideLabel, TextArea(6, 6), SuffixLabel("description", true)]
    public string description;

    protected void OnInspectorGUI()
    {
        name = displayName;
    }

    public void Refresh()
    {
        UpdateEvent?.Invoke(this);
    }
    /// <summary>
    /// A plain auto-property here; ConsumableItem overrides it to use the saved inventory.
    /// </summary>
    public virtual int Amount { get; set; }
}

[Serializable]
public class UpgradeConsume
{
    [LabelText("零件")]
    public int units;
    [LabelText("卡片")]
    public int cards;
}

[Serializable]
public class GameItemCount
{
    [HorizontalGroup(0), HideLabel]
    public GameItem item;

    [HorizontalGroup(0), HideLabel, SuffixLabel("count", true)]
    public int count;
    [HorizontalGroup(0), HideLabel, SuffixLabel("lv", true)]
    public int lv;
}

public class ConsumableItem : GameItem
{
    [BoxGroup(GENERAL_SETTINGS_EXPAND_GROUP, false), LabelText("类型")]
    public ConsumableItemType type;

    public ConsumableItem()
    {
        this.itemType = ItemType.Consumable;
    }

    public override int Amount
    {
        get { return Data.amount; }
        // Negative values are stored as 0, so setting -5 stores 0. Refresh then raises UpdateEvent
        // even when the stored value did not change.
        set
        {
            Data.amount = value > 0 ? value : 0;
            Refresh();
        }
    }

    /// <summary>
    /// Looks up the saved record by id. When none exists, it builds one starting at defaultAmount
    /// and, for the five listed types, stores it in the matching slot of the consumable inventory.
    /// For any other type, the new record is returned without being assigned anywhere here.
    /// </summary>
    public UInventoryDataBase Data
    {
        get
        {
            var data = UserDataManager.Inventory.consumable.GetData(this.id);
            if (data == null)
            {
                data = new UInventoryDataBase();
                data.id = this.id;
                data.amount = this.defaultAmount;
                switch (this.type)
                {
                    case ConsumableItemType.Gem:
                        UserDataManager.Inventory.consumable.gem = data;
                        break;
                    case ConsumableItemType.Coin:
                        UserDataManager.Inventory.consumable.coin = data;
                        break;
                    case ConsumableItemType.Unit:
                        UserDataManager.Inventory.consumable.unit = data;
                        break;
                    case ConsumableItemType.TechFragment:
                        UserDataManager.Inventory.consumable.techFragment = data;
                        break;
                    case ConsumableItemType.HeroFragment:
                        UserDataManager.Inventory.consumable.heroFragment = data;
                        break;
                }
            }
            return data;
        }
    }

}
