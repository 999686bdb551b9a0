/*
 * Serializable inventory sections for turrets, heroes, tech and chests. Each keeps a list of
 * entries and overrides GetData to look one up by id string. The lookups are linear and return the
 * first match, or null when the id is absent.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UTurretSelected
{
    public TurretType type;
    public string id;
}


[Serializable]
public class UTurretInventory : UInventoryBase
{
    public List<UTurretData> datas = new List<UTurretData>();

    public List<UTurretSelected> selectedTurrets = new List<UTurretSelected>();
    /// <summary>
    /// A separate selection list for PvE; PVESelectedTurrets reads it and adds a default entry for
    /// a turret type the first time that type is used.
    /// </summary>
    public List<UTurretSelected> pveSelectedTurrets = new List<UTurretSelected>();

    public override UInventoryDataBase GetData(string turretId)
    {
        foreach (var data in datas)
            if (data.id == turretId)
                return data;
        return null;
    }
}

[Serializable]
public class UHeroData : UInventoryDataBase
{
    [LabelText("等级")]
    public int lv;
    [LabelText("是否解锁")]
    public bool unlocked;
    [LabelText("解锁皮肤视频观看次数")]
    public int vts;
    /// <summary>
    /// Holds the default DateTime until a video time is recorded.
    /// </summary>
    [LabelText("最近一次观看视频解锁皮肤时间")]
    public DateTime lastVideoTime;
}

[Serializable]
public class UHeroInventory : UInventoryBase
{
    public List<UHeroData> datas = new List<UHeroData>();

    public override UInventoryDataBase GetData(string heroId)
    {
        return datas.Find(x => x.id == heroId);
    }
}

[Serializable]
public class UTechData : UInventoryDataBase
{
    /// <summary>
    /// Fixed length of five, with every value zero on a new entry.
    /// </summary>
    public int[] nums = new int[5];
}

[Serializable]
public class UTechInventory : UInventoryBase
{
    public List<UTechData> datas = new List<UTechData>();

    public override UInventoryDataBase GetData(string id)
    {
        return datas.Find(x => x.id == id);
    }
}

[Serializable]
public class UChestData : UInventoryDataBase
{
    [LabelText("今天免费获取次数")]
    public int videoFreeCount = 0;
    [LabelText("当前时间")]
    public DateTime day;
    [LabelText("记录上次免费时间")]
    public DateTime freeLastTime;
    [LabelText("是否首次开启")]
    public bool firstGet = true;
}

[Serializable]
public class UChestInventory : UInventoryBase
{
    public List<UChestData> datas = new List<UChestData>();

    public override UInventoryDataBase GetData(string id)
    {
        return datas.Find(x => x.id == id);
    }
}
