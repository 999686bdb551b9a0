/*
 * Defines a tool item whose level and amount are read from and written to a save record. The
 * upgrade check combines the level cap, the owned card count and the global unit count. Setting Lv
 * or Amount calls Refresh, so dependent state updates.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class ToolItem : GameItem
{
    [LabelText("工具类型")]
    [BoxGroup("General Settings/Expand", false)]
    public ToolItemType type;

    [LabelText("最高等级")]
    [BoxGroup("General Settings/Expand", true)]
    public int maxLv;

    [LabelText("升级消耗零件")]
    [BoxGroup("General Settings/Expand", true)]
    public int upgradeCosts;

    [LabelText("升级消耗卡片")]
    [BoxGroup("General Settings/Expand", true)]
    public int upgradeCards;

    public int Lv
    {
        get
        {
            return Data.lv;
        }
        set
        {
            Data.lv = value;
            Refresh();
        }
    }

    public override int Amount
    {
        get
        {
            return Data.amount;
        }
        set
        {
            Data.amount = value;
            Refresh();
        }
    }

    public bool IsMax
    {
        get
        {
            // A maxLv of zero or less means no cap, so IsMax stays false.
            return maxLv > 0 && Lv >= maxLv;
        }
    }

    public bool CanUpgrade
    {
        get
        {
            // Needs cards in Amount and units in ItemManager.Units; for example, 3 cards and 100
            // units against costs of 5 and 50 fails on the cards.
            return !IsMax && Amount >= upgradeCards && ItemManager.Units >= upgradeCosts;
        }
    }

    public UToolData Data
    {
        get
        {
            // The record is not cached, so each access repeats the lookup. When it is missing, the
            // new record goes into the builder or location slot that matches the tool type.
            UToolData data = (UToolData)UserDataManager.Inventory.tool.GetData(id);
            if (data == null)
            {
                data = new UToolData();
                data.id = id;
                data.amount = defaultAmount;
                switch (type)
                {
                    case ToolItemType.Builder:
                        UserDataManager.Inventory.tool.builder = data;
                        break;
                    case ToolItemType.Location:
                        UserDataManager.Inventory.tool.location = data;
                        break;
                }
            }
            return data;
        }
    }

    public ToolItem()
    {
        itemType = ItemType.Tool;
    }
}
