/*
 * Saved reward state for online rewards, daily sign-in and time-limited packs. Each item has a
 * claim flag and an index that defaults to -1.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class URewardItemData
{
    public string itemId;
    public int count;
    public bool isGet;
    public int rewardIndex = -1;
}

[Serializable]
public class UOnlineRewardData
{
    public DateTime day;
    public int acquiredIdx = -1;
    /// <summary>
    /// True once the claimed index reaches the last reward: with three online rewards, acquiredIdx
    /// 2 means all are taken, and -1 means none.
    /// </summary>
    public bool IsGetAll => acquiredIdx == RewardManager.inst.OnlineRewards.Count - 1;
    public List<URewardItemData> items = new List<URewardItemData>();
}

[Serializable]
public class UStageRewardData
{
    public int id;
    public bool isGet;
}

[Serializable]
public class USignInItemData
{
    public string itemId;
    public int count;
    public int rewardIndex = -1;
}

[Serializable]
public class USignInData
{
    public int daySigned;
    public int signedCnt;
    public string dayStr;
    /// <summary>
    /// Not serialized, so only dayStr persists, and this cache is rebuilt from it after loading.
    /// </summary>
    [NonSerialized] private DateTime _day;
    public DateTime day
    {
        get
        {
            if (string.IsNullOrEmpty(dayStr)) return new DateTime();
            // A parse that yields the default DateTime is never cached, so the string is parsed
            // again on each read.
            if (_day == new DateTime())
                _day = DateTime.Parse(dayStr);
            return _day;
        }
        set
        {
            _day = value;
            dayStr = value.ToString();
        }
    }
    public List<USignInItemData> items = new List<USignInItemData>();
}

[Serializable]
public class UReward
{
    [LabelText("在线奖励")]
    public UOnlineRewardData onlineReward = new UOnlineRewardData();
    [LabelText("签到奖励")]
    public USignInData signInData = new USignInData();
    [LabelText("限时礼包")]
    public List<UStageRewardData> stageRewardDatas = new List<UStageRewardData>();
}
