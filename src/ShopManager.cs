/*
 * Keeps two rotating shop sections in the saved user data, each holding three entries: a free
 * section and a turret-card section. ShopManager.Update checks about once per second of unscaled
 * time, and only once the best stage reaches the shop unlock stage. When a section's stored
 * refresh time has passed, it moves that time forward by the section's cd. It then calls the
 * section setting's RefreshData, which clears and rebuilds the list, and raises that section's
 * static event. Both settings choose entries by a weighted roll over their lists, and slot widgets
 * read their entry back through GetItemData by id.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

/// <summary>
/// One weighted option for the free section. prob is a relative weight: GetLv rolls against the sum
/// of all weights, so the weights need not add up to 1.
/// </summary>
[Serializable]
public class TurretProbSetting {
    [LabelText("等级增加")]
    public int addLv;
    [LabelText("对应概率")]
    public float prob;
}

[Serializable]
public class FreeStoreSetting {
    /// <summary>
    /// Seconds between refreshes; ShopManager.Update adds it to the current time with AddSeconds.
    /// </summary>
    [LabelText("刷新时间")]
    public int cd;
    [LabelText("概率设置")]
    public List<TurretProbSetting> probSettings = new List<TurretProbSetting>();

    /// <summary>
    /// Weighted pick: rolls between 0 and the total weight, then walks the cumulative ranges (min,
    /// min + prob]. Example: weights 1 and 3 give a total of 4, and a roll of 2.5 misses (0,1] and
    /// lands in (1,4], so the second addLv is returned. A roll of exactly 0 matches no range and
    /// falls back to the first entry. An empty list reaches that fallback index and throws.
    /// </summary>
    int GetLv() {
        float total = 0;
        foreach(TurretProbSetting p in probSettings) {
            total += p.prob;
        }
        float roll = UnityEngine.Random.Range(0, total);
        float min = 0;
        foreach(TurretProbSetting p in probSettings) {
            if(roll > min && roll <= p.prob + min) {
                return p.addLv;
            }
            min += p.prob;
        }
        return probSettings[0].addLv;
    }

    // 刷新数据
    public void RefreshData() {
        // The whole list is replaced, so ids 0..2 and the isGet flags reset together. Slot 0 gets
        // TurretType.None, and slots 1 and 2 each get a random selected turret type.
        UserDataManager.GameData.shop.freeStoreDatas.Clear();
        for(int i = 0; i < 3; i++) {
            UFreeStoreData data = new UFreeStoreData();
            data.id = i;
            data.type = i == 0 ? TurretType.None : ItemManager.Instance.GetRandomSelectedTurretType();
            data.addLv = GetLv();
            data.isGet = false;
            UserDataManager.GameData.shop.freeStoreDatas.Add(data);
        }
    }

    /// <summary>
    /// Returns null when no entry has that id, for example before the first refresh has filled the
    /// list.
    /// </summary>
    public UFreeStoreData GetItemData(int id) {
        return UserDataManager.GameData.shop.freeStoreDatas.Find(x => x.id == id);
    }
}

/// <summary>
/// One rarity row for the card section. prob is resolved per best stage through
/// StringValue.GetValue and parsed as a float, and num gives the card count.
/// </summary>
[Serializable]
public class TurretCardStoreProb {
    [LabelText("炮塔品质")]
    public TurretRarity rarity;
    [LabelText("获得概率")]
    public StringValue prob;
    [LabelText("数量")]
    public RandomInt num;
}


// 炮塔卡片专区配置
[Serializable]
public class TurretCardStoreSetting {
    [LabelText("刷新时间")]
    public float cd;
    [LabelText("配置")]
    public List<TurretCardStoreProb> probs = new List<TurretCardStoreProb>();

    /// <summary>
    /// Uses the same cumulative roll as GetLv, but each weight is parsed from the row's
    /// stage-dependent string. Rows that fail to parse are skipped in both the total and the walk,
    /// so they can never be chosen. If no range matches, for example on a roll of 0 or when nothing
    /// parsed, rarity stays Common and num stays 0.
    /// </summary>
    public GameItemCount GetTurret() {
        float total = 0;
        foreach(TurretCardStoreProb p in probs) {
            if(float.TryParse(p.prob.GetValue(UserDataManager.BestStage), out float prob)) {
                total += prob;
            }
        }
        float roll = UnityEngine.Random.Range(0, total);
        float min = 0;
        TurretRarity rarity = TurretRarity.Common;
        int num = 0;
        foreach(TurretCardStoreProb p in probs) {
            if(float.TryParse(p.prob.GetValue(UserDataManager.BestStage), out float prob)) {
                if(roll > min && roll <= prob + min) {
                    rarity = p.rarity;
                    num = p.num.GetValue();
                    break;
                }
                min += prob;
            }
        }
        // The chosen rarity only narrows the pool; ItemManager picks the actual turret at random
        // within it.
        TurretItem turret = ItemManager.Instance.GetRandomTurret(rarity);
        return new GameItemCount() {
            item = turret,
            count = num
        };
    }

    // 刷新数据
    public void RefreshData() {
        // Card slots get ids 0..2, which StoreCardItem.id matches. Only the turret id and the
        // count are stored, not the item object.
        UserDataManager.GameData.shop.cardStoreDatas.Clear();
        for(int i = 0; i < 3; i++) {
            UCardStoreData data = new UCardStoreData();
            GameItemCount itemCount = GetTurret();
            data.id = i;
            data.turretId = itemCount.item.id;
            data.num = itemCount.count;
            data.isGet = false;
            UserDataManager.GameData.shop.cardStoreDatas.Add(data);
        }
    }

    public UCardStoreData GetItemData(int id) {
        return UserDataManager.GameData.shop.cardStoreDatas.Find(x => x.id == id);
    }
}


// 商店管理类
public class ShopManager : SerializedMonoBehaviour {
    /// <summary>
    /// Set in Awake; IsOpened treats null as closed.
    /// </summary>
    public static ShopManager share;
    // 商城商品数据，id：List<StoreItemData>
    public Dictionary<StoreItemType, List<StoreItemData>> storeDatas = new Dictionary<StoreItemType, List<StoreItemData>>();

    #region 配置
    [LabelText("免费专区设定")]
    public FreeStoreSetting freeStoreSetting = new FreeStoreSetting();
    [LabelText("卡片专区")]
    public TurretCardStoreSetting cardStoreSetting = new TurretCardStoreSetting();
    #endregion

    #region 免费炮塔相关
    // 下次刷新时间
    public DateTime FreeStoreRefreshTime {
        // The getter also writes: an unset (default) saved time is replaced with now, so the first
        // read reports zero seconds left and the next Update check refreshes at once.
        get {
            if(UserDataManager.GameData.shop.freeStoreRefreshTime == default(DateTime)) { // 首次赋值
                UserDataManager.GameData.shop.freeStoreRefreshTime = DateTime.Now;
            }
            return UserDataManager.GameData.shop.freeStoreRefreshTime;
        }
        set {
            UserDataManager.GameData.shop.freeStoreRefreshTime = value;
        }
    }

    // 免费商品刷新还有多久(以秒为单位)
    public int FreeStoreLeftTime {
        get {
            // The cast truncates toward zero; for example, 90.7 seconds remaining reads as 90. The
            // value stays zero or negative until Update moves the refresh time forward.
            return (int)(FreeStoreRefreshTime - DateTime.Now).TotalSeconds;
        }
    }
    #endregion

    #region 卡片专区相关
    // 下次刷新时间
    public DateTime CardStoreRefreshTime {
        // Follows the same first-read rule as FreeStoreRefreshTime, applied to the card section's
        // own saved time.
        get {
            if(UserDataManager.GameData.shop.cardStoreRefreshTime == default(DateTime)) { // 首次赋值
                UserDataManager.GameData.shop.cardStoreRefreshTime = DateTime.Now;
            }
            return UserDataManager.GameData.shop.cardStoreRefreshTime;
        }
        set {
            UserDataManager.GameData.shop.cardStoreRefreshTime = value;
        }
    }

    // 卡片商品刷新还有多久(以秒为单位)
    public int CardStoreLeftTime {
        get {
            return (int)(CardStoreRefreshTime - DateTime.Now).TotalSeconds;
        }
    }
    #endregion

    // 是否已开启
    public static bool IsOpened {
        get {
            // Open when the manager exists and the best stage is at least shopStage.
            return share != null && !(UserDataManager.BestStage < GameConfig.Instance.shopStage);
        }
    }

    #region 事件
    /// <summary>
    /// Starts as an empty lambda, so invoking it works even before anything subscribes.
    /// </summary>
    public static Action FreeTurretRefreshEvent = () => { };
    public static Action CardStoreRefreshEvent = () => { };
    #endregion

    #region 运营方法
    private void Awake() {
        share = this;
    }

    /// <summary>
    /// Starts at 1 so the first Update checks at once instead of after a second.
    /// </summary>
    private float _timer = 1;
    private void Update() {
        // The timer climbs toward 1 by unscaled frame time, so the work below runs about once a
        // second even while timeScale is 0.
        _timer = Mathf.MoveTowards(_timer, 1f, Time.unscaledDeltaTime);
        if(_timer < 1)
            return;

        // Below the unlock stage the timer is left at 1, so checks begin on the first frame after
        // unlock.
        if(UserDataManager.BestStage < GameConfig.Instance.shopStage)
            return;

        _timer = 0;
        if(FreeStoreLeftTime <= 0) {
            // The new due time counts from now, not from the old due time, so only one refresh
            // happens no matter how many cd periods have passed.
            FreeStoreRefreshTime = DateTime.Now.AddSeconds(freeStoreSetting.cd);
            freeStoreSetting.RefreshData();
            FreeTurretRefreshEvent?.Invoke();
        }

        if(CardStoreLeftTime <= 0) {
            CardStoreRefreshTime = DateTime.Now.AddSeconds(cardStoreSetting.cd);
            cardStoreSetting.RefreshData();
            CardStoreRefreshEvent?.Invoke();
        }
    }

    // 是否有可免费领取的商品
    public bool HasFree() {
        // True if any store entry or any chest can be claimed free with a video right now; the
        // search stops at the first match.
        foreach(var pair in storeDatas) {
            foreach(var item in pair.Value) {
                if(item.FreeForVideoNow) {
                    return true;
                }
            }
        }
        foreach(var pair in ItemManager.Instance.Chests) {
            if(pair.Value.FreeForVideoNow) {
                return true;
            }
        }
        return false;
    }
    #endregion
}
