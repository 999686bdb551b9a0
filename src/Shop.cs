/*
 * Saved shop state: refresh times for the card and free sections, the slot lists of each section
 * with their claim flags, and per-item free counts and timestamps.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class UFreeStoreData
{
    public int id;
    public TurretType type;
    public int addLv;
    public bool isGet;
}

[Serializable]
public class UCardStoreData
{
    public int id;
    public string turretId;
    public int num;
    public bool isGet;
}

[Serializable]
public class UStoreItemData
{
    public string id;
    public int freeCnt;
    public DateTime today;
    public DateTime latestTime;
    /// <summary>
    /// Starts true on every newly created item entry.
    /// </summary>
    public bool firstGet = true;
}

[Serializable]
public class UShop
{
    [LabelText("卡片专区刷新时间")]
    public DateTime cardStoreRefreshTime;
    [LabelText("免费专区刷新时间")]
    public DateTime freeStoreRefreshTime;
    [LabelText("免费专区数据")]
    public List<UFreeStoreData> freeStoreDatas = new List<UFreeStoreData>();
    [LabelText("卡片专区数据")]
    public List<UCardStoreData> cardStoreDatas = new List<UCardStoreData>();
    [LabelText("商品数据")]
    public List<UStoreItemData> itemDatas = new List<UStoreItemData>();
}
