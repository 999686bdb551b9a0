/*
 * Applies inspector-configured starting data to a freshly logged-in account: the stage number and,
 * for items already in the inventory, their amount and sometimes their level. LoginPanel calls
 * InitGameData while SaveData reports the account as not yet initialised, passing the account type
 * the login server returned. The serializable classes below nest as AccountDefaultData holding
 * GameDefaultData holding a list of ItemDefaultData, and LoginAccount carries the saved
 * credentials.
 */
using LitJson;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;
using Sirenix.Serialization;

using SimpleJSON;

public class AccountManager: SerializedMonoBehaviour
{
    
    /// <summary>
    /// Set in Awake, so it stays null until the scene object exists; LoginPanel checks for null
    /// before using it.
    /// </summary>
    public static AccountManager inst;

    private void Awake()
    {
        inst = this;
    }

    public List<AccountDefaultData> defaultDatas = new List<AccountDefaultData>();

    public void InitGameData(int type)
    {
        // Find returns the first entry whose type matches, so duplicate types after the first are
        // ignored; an unknown type leaves all game data untouched.
        AccountDefaultData data = defaultDatas.Find(i => i.type == type);
        if(data != null)
        {
            UserDataManager.CurrentStage = data.defaultData.level;
            foreach (ItemDefaultData item in data.defaultData.items)
            {
                // Items the inventory does not know are skipped silently, not created.
                UInventoryDataBase inventorydata = UserDataManager.Inventory.GetInventory(item.itemId);
                if(inventorydata != null)
                {
                    inventorydata.amount = item.amount;
                    // A level of -1, the field default, means keep the current level and set only
                    // the amount.
                    if(item.lv > -1)
                    {
                        Type temptype = inventorydata.GetType();
                        // Matches on the exact runtime type, so a subclass of these three types
                        // would not get its level set.
                        if(temptype == typeof(UToolData))
                        {
                            ((UToolData)inventorydata).lv = item.lv;
                        }
                        if (temptype == typeof(UTurretData))
                        {
                            ((UTurretData)inventorydata).lv = item.lv;
                        }
                        if (temptype == typeof(UHeroData))
                        {
                            ((UHeroData)inventorydata).lv = item.lv;
                        }
                    }
                   
                }
            }
        }
    }

}


[Serializable]
public class LoginAccount
{
    public string account;
    public string password;
    public int type;

    public string FileName
    {
        // For example, account "abc" gives "abc.es3".
        get { return account + ".es3"; }
    }
}

[Serializable]
public class AccountDefaultData
{
    
    [LabelText("账号类型"), ValueDropdown("TypeList")]
    public int type = 1;
    [LabelText("初始数据")]
    public GameDefaultData defaultData = new GameDefaultData();
}

[Serializable]
public class GameDefaultData
{
    [LabelText("关卡")]
    public int level;
    public List<ItemDefaultData> items = new List<ItemDefaultData>();
}

[Serializable]
public class ItemDefaultData
{
    [LabelText("物品"), ValueDropdown("GetAllItems", IsUniqueList = true)]
    public string itemId;
    [LabelText("数量")]
    public int amount;
    [LabelText("等级")]
    public int lv = -1;
}
