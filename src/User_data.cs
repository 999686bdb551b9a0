/*
 * Serializable tree of player save data: UserData pairs the inventory with game data. The
 * inventory groups item slots by category, and each category's GetData returns the slot whose
 * stored id matches. UserInventory.GetInventory asks the categories one after another and returns
 * the first hit.
 */
using System;
using Sirenix.OdinInspector;


[Serializable]
public class UserData
{
    public UserInventory inventory = new UserInventory();
    public UGameData gameData = new UGameData();
}

[Serializable]
public class UserInventory
{
    /// <summary>
    /// Searches consumable, tool, turret, hero and tech in that order, so an id found in two
    /// categories resolves to the earlier one. The tech result is returned as is, whether or not it
    /// is null.
    /// </summary>
    public UInventoryDataBase GetInventory(string id)
    {
        var item = consumable.GetData(id);
        if (item != null)
        {
            return item;
        }
        item = tool.GetData(id);
        if (item != null)
        {
            return item;
        }
        item = turret.GetData(id);
        if (item != null)
        {
            return item;
        }
        item = hero.GetData(id);
        if (item != null)
        {
            return item;
        }
        item = tech.GetData(id);

        return item;
    }

    [LabelText("消耗品")]
    public UConsumableInventory consumable = new UConsumableInventory();
    [LabelText("工具")]
    public UToolInventory tool = new UToolInventory();
    [LabelText("炮塔")]
    public UTurretInventory turret = new UTurretInventory();
    [LabelText("英雄")]
    public UHeroInventory hero = new UHeroInventory();
    [LabelText("符文")]
    public UTechInventory tech = new UTechInventory();
    [LabelText("宝箱")]
    public UChestInventory chest=new UChestInventory();
   
}



[Serializable] 
public class UInventoryDataBase
{
    public string id;
    [LabelText("数量")]
    public int amount;
}


public abstract class UInventoryBase
{
    /// <summary>
    /// Implementations return the slot whose id equals the argument, or null when none does.
    /// </summary>
    public abstract UInventoryDataBase GetData(string id);
}

[Serializable]
public class UConsumableInventory : UInventoryBase
{
    [LabelText("钻石")]
    public UInventoryDataBase gem = new UInventoryDataBase();
    [LabelText("金币")]
    public UInventoryDataBase coin = new UInventoryDataBase();
    [LabelText("元素")]
    public UInventoryDataBase unit = new UInventoryDataBase();
    [LabelText("符文碎片")]
    public UInventoryDataBase techFragment = new UInventoryDataBase();
    [LabelText("英雄碎片")]
    public UInventoryDataBase heroFragment = new UInventoryDataBase();

    /// <summary>
    /// Matching uses the id stored in each slot, not the field name, so a slot is found only once
    /// its id is filled in. If two slots share an id, the first one checked here is returned.
    /// </summary>
    public override UInventoryDataBase GetData(string id)
    {
        if (id ==gem.id)
        {
            return gem;
        }
        if (id ==coin.id)
        {
            return coin;
        }
        if (id ==unit.id)
        {
            return unit;
        }
        if (id ==techFragment.id)
        {
            return techFragment;
        }
        if (id == heroFragment.id)
        {
            return heroFragment;
        }

        return null;
    }
}

[Serializable]
public class UToolData : UInventoryDataBase
{
    /// <summary>
    /// A new tool's star level starts at 1.
    /// </summary>
    [LabelText("星级")]
    public int lv = 1;
}

[Serializable]
public class UToolInventory : UInventoryBase
{
    [LabelText("建造器")]
    public UToolData builder = new UToolData();
    [LabelText("位置")]
    public UToolData location = new UToolData();
    public override UInventoryDataBase GetData(string id)
    {
        if (id == builder.id)
        {
            return builder;
        }

        if (id == location.id)
        {
            return location;
        }

        return null;
    }
}

[Serializable]
public class UTurretData : UInventoryDataBase
{
    [LabelText("是否解锁")]
    public bool unlocked;
    
    /// <summary>
    /// Kept in the save data but hidden from the inspector.
    /// </summary>
    [UnityEngine.HideInInspector]
    [LabelText("合成经验")]
    public int fusionExp;

    [LabelText("星级")]
    public int lv=1;
}
