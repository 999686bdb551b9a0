/*
 * Holds one store item's configuration and derives its free-claim state from a per-item record in
 * the saved shop data, which is found by id and created on first access. The day counter resets
 * lazily when it is read on a new day, and each claim stamps the time that starts the cooldown.
 * The video, cooldown and sold-out flags are computed from these values.
 */
using System;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;

public class StoreItemData : MonoBehaviour
{
    public Sprite icon;
    public StoreItemType type;
    public string id;
    public string displayName;
    public int amount;
    public int price;

    [LabelText("每天免费次数上限")]
    public int freeTimesPerDay;

    [LabelText("免费获取间隔")]
    [SuffixLabel("Seconds", Overlay = true)]
    [ShowIf("FreeForVideo", true)]
    public int freeInterval;

    [NonSerialized]
    private UStoreItemData _data;
    public bool FreeForVideo => freeTimesPerDay != 0;

    public bool FreeForVideoNow
    {
        get
        {
            // A cap of zero never offers free claims, a positive cap stops at the daily count, and
            // a negative cap such as -1 is limited only by the cooldown.
            if (freeTimesPerDay == 0 || (freeTimesPerDay > 0 && FreeTimesToday >= freeTimesPerDay) || FreeLeftTime > 0)
            {
                return false;
            }

            return freeTimesPerDay != -1 || FreeLeftTime <= 0;
        }
    }

    /// <summary>
    /// A cap of 3 with 1 claim today leaves 2; a negative cap gives a negative result.
    /// </summary>
    public int RemainingFreeTimes => freeTimesPerDay - FreeTimesToday;

    public int FreeTimesToday
    {
        get
        {
            // Reading on a new day resets the count to zero, so this getter writes to the saved
            // record.
            if (Data.today != DateTime.Today)
            {
                Data.today = DateTime.Today;
                Data.freeCnt = 0;
            }
            return Data.freeCnt;
        }
        set
        {
            Data.freeCnt = value;
            LastDateTime = DateTime.Now;
        }
    }

    public DateTime LastDateTime
    {
        get
        {
            if (Data.latestTime == default)
            {
                // An unset time is seeded freeInterval seconds in the past, so FreeLeftTime starts
                // at zero and the first claim is open at once.
                Data.latestTime = DateTime.Now.AddSeconds(-freeInterval);
            }

            return Data.latestTime;
        }
        set => Data.latestTime = value;
    }

    public bool FirstToGet
    {
        get => Data.firstGet;
        set => Data.firstGet = value;
    }

    public int FreeLeftTime
    {
        get
        {
            TimeSpan span = DateTime.Now - LastDateTime;
            // With a 600-second interval and 250.7 seconds elapsed, the truncated 250 leaves 350.
            int left = freeInterval - (int)span.TotalSeconds;
            if (left >= 0)
            {
                return left;
            }

            return 0;
        }
    }

    public bool InCd => price == 0&&FreeLeftTime>0;

    /// <summary>
    /// Priced items never count as sold out.
    /// </summary>
    public bool SoldOut => freeTimesPerDay > 0 && RemainingFreeTimes == 0 && price == 0;

    private UStoreItemData Data
    {
        get
        {
            if (_data != null)
            {
                return _data;
            }
            
            _data = UserDataManager.GameData.shop.itemDatas.Find(x => x.id == id);
            if (_data == null)
            {
                _data = new UStoreItemData();
                _data.id = id;
                UserDataManager.GameData.shop.itemDatas.Add(_data);
            }

            return _data;
        }
    }
}
