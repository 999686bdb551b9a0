/*
 * Defines a chest as a game item whose designer settings (price, daily free cap, unlock stage,
 * cooldown) are combined with a per-chest save record to decide when a free video claim is
 * available. Every runtime property reads through Data, which finds or creates the record for this
 * id, so FreeTimesToday, LastDateTime and FreeLeftTime all work on that same record. The remaining
 * serializable classes hold the chest's content tables as edited in the inspector. ChestTurretItem
 * builds its own dropdown of candidate turrets, filtered by rarity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;

public class ChestItem : GameItem
{
    [BoxGroup("General Settings/Expand", false), LabelText("宝箱类型")]
    public ChestType type;

    [BoxGroup("General Settings/Expand"), LabelText("价格")]
    public int price;

    [BoxGroup("General Settings/Expand"), LabelText("每天免费次数上限")]
    public int freeTimesPerDay;

    [BoxGroup("General Settings/Expand"), LabelText("免费解锁关卡"), ShowIf("freeForVideo")]
    public int freeUnlockLevel;

    [BoxGroup("General Settings/Expand"), LabelText("免费获取间隔"), SuffixLabel("Seconds", true), ShowIf("freeForVideo")]
    public int freeInterval;

    /// <summary>
    /// Zero turns free claims off. A negative value still counts as on, but it skips the daily cap
    /// check in FreeForVideoNow and never makes SoldOut true.
    /// </summary>
    public bool freeForVideo
    {
        get { return freeTimesPerDay != 0; }
    }

    public bool FreeForVideoNow
    {
        get
        {
            // The claim is refused if free claims are off, if a positive daily cap is reached, if
            // the cooldown is still running, or if the best stage is below the unlock stage. For
            // example, a cap of 3 with 3 claims today returns false even after the cooldown ends.
            if (!freeForVideo || freeTimesPerDay > 0 && FreeTimesToday >= freeTimesPerDay || FreeLeftTime > 0 ||
                UserDataManager.BestStage < freeUnlockLevel)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Cap minus today's claims, e.g. 3 - 1 = 2. It goes below zero when the cap is negative.
    /// </summary>
    public int RemainingFreeTimes
    {
        get { return freeTimesPerDay - FreeTimesToday; }
    }

    public int FreeTimesToday
    {
        get
        {
            // Reading this has a side effect: the first read on a new calendar day moves the
            // stored day forward and resets the count to zero.
            if (Data.day != DateTime.Today)
            {
                Data.day = DateTime.Today;
                Data.videoFreeCount = 0;
            }
            return Data.videoFreeCount;
        }
        set
        {
            Data.videoFreeCount = value;
            // Each recorded claim restarts the cooldown that FreeLeftTime measures.
            LastDateTime = DateTime.Now;
        }
    }

    public DateTime LastDateTime
    {
        get
        {
            // An unset timestamp is back-dated by one full interval, so a new chest starts with no
            // cooldown.
            if (Data.freeLastTime == default(DateTime))
            {
                Data.freeLastTime = DateTime.Now.AddSeconds(-freeInterval);
            }
            return Data.freeLastTime;
        }
        set { Data.freeLastTime = value; }
    }

    public int FreeLeftTime
    {
        get
        {
            // Seconds still to wait, clamped at zero. With freeInterval 300 and the last claim 120
            // s ago, this gives 180.
            int left = freeInterval - (int)(DateTime.Now - LastDateTime).TotalSeconds;
            return left >= 0 ? left : 0;
        }
    }

    public bool InCd
    {
        get { return FreeLeftTime > 0; }
    }

    public bool SoldOut
    {
        // Only a free chest (price 0) with a positive daily cap can sell out, once today's claims
        // use up that cap.
        get { return price == 0 && RemainingFreeTimes == 0 && freeTimesPerDay > 0; }
    }

    public bool FirstToGet
    {
        get { return Data.firstGet; }
        set { Data.firstGet = value; }
    }

    public UChestData Data
    {
        get
        {
            // Looks up this chest's record by id. If none is found, a fresh record with this id is
            // appended to the inventory's chest list, so callers never get null.
            UChestData data = (UChestData)UserDataManager.Inventory.chest.GetData(id);
            if (data == null)
            {
                data = new UChestData();
                data.id = id;
                UserDataManager.Inventory.chest.datas.Add(data);
            }
            return data;
        }
    }

    [BoxGroup("宝箱内容设置"), HideLabel]
    public ChestContent contentSetting = new ChestContent();

    public ChestItem()
    {
        itemType = ItemType.Chest;
    }
}

[Serializable]
public class ChestContent
{
    [TabGroup("Content", "消耗品"), ListDrawerSettings(Expanded = true)]
    public List<ChestConsumableContent> consumables = new List<ChestConsumableContent>();

    [TabGroup("Content", "工具"), ListDrawerSettings(Expanded = true)]
    public List<ChestToolContent> tools = new List<ChestToolContent>();

    [TabGroup("Content", "炮塔"), HideLabel] public ChestTurretConfig turretConfig = new ChestTurretConfig();

    [TabGroup("Content", "英雄"), HideLabel] public ChestHeroConfig heroConfig = new ChestHeroConfig();

    [TabGroup("Content", "符文"), HideLabel] public ChestTechConfig techConfig = new ChestTechConfig();

    [TabGroup("Content", "附加卡"), ListDrawerSettings(Expanded = true)]
    public List<AdditionWeight> additionContent = new List<AdditionWeight>();
}

[Serializable]
public class ChestRandomContent
{
    [LabelText("概率"), LabelWidth(50), Range(0, 1), BoxGroup]
    public float prob;

    [HideLabel, BoxGroup]
    public RandomInt num = new RandomInt();
}

[Serializable]
public class ItemProbability
{
    [LabelText("概率"), LabelWidth(50), Range(0, 1)]
    public float prob;

    [HideLabel]
    public RandomInt num = new RandomInt();
}

[Serializable]
public class ChestTurretWeights
{
    [LabelText("炮塔ID"), ReadOnly]
    public string turretId;

    [LabelText("权重"), Range(0, 1)]
    public float weights;

    [HideLabel]
    public RandomInt num = new RandomInt();
}

[Serializable]
public class ChestTurretItem
{
    [LabelText("稀有度权重")]
    public float typeWeight;

    [LabelText("炮塔列表"),
     ValueDropdown("CustomAddTurret", IsUniqueList = true, DrawDropdownForListElements = false,
         ExcludeExistingValuesInList = true)]
    public List<ChestTurretWeights> turretsWeights = new List<ChestTurretWeights>();

    private TurretRarity _rarity;

    /// <summary>
    /// The rarity is fixed at construction and is used by CustomAddTurret to filter candidates.
    /// </summary>
    public ChestTurretItem(TurretRarity rarity)
    {
        _rarity = rarity;
    }

    /// <summary>
    /// Feeds the inspector dropdown. It takes the ids of TurretItem objects found in the loaded
    /// scenes with this rarity and drops ids already in turretsWeights. Each remaining id is
    /// wrapped in a new entry, the existing entries are appended, and every option is labelled by
    /// its turret id.
    /// </summary>
    private System.Collections.IEnumerable CustomAddTurret()
    {
        return UnityEngine.Object.FindObjectsOfType<TurretItem>()
            .Where(x => x.rarity == _rarity).Select(x => x.id).Except(
                turretsWeights.Select(x => x.turretId))
            .Select(x => new ChestTurretWeights
            {
                turretId = x,
            }).AppendWith(this.turretsWeights)
            .Select(x => new ValueDropdownItem(x.turretId, x));
    }
}

[Serializable]
public class ChestTurretRarityWeights
{
    [LabelText("稀有度"), ReadOnly]
    public TurretRarity type;

    [LabelText("权重"), Range(0, 1)]
    public float weights;
}
