/*
 * Serializable configuration types for online-time rewards, stage-range rewards and random welfare
 * rewards, plus the links to saved player data. OnlineReward compares its time with the session's
 * online time and looks up its claimed flag in RewardManager's saved list by idx. StageReward
 * finds or creates its saved record by id. HeavenlyWelfare turns its settings into concrete item
 * counts on each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GameReward
{
    public RewardType type;
    public int count;
}

[Serializable]
public class OnlineReward
{
    /// <summary>
    /// Index into RewardManager.inst.OnlineData.items; CanGet reads the claimed flag at that
    /// position.
    /// </summary>
    public int idx;
    /// <summary>
    /// Online-time threshold in seconds. The item view shows it as time/60 whole minutes.
    /// </summary>
    public int time;
    public bool IsAvailable => TimeManager.OnlineTime >= time;
    public bool CanGet => IsAvailable && !RewardManager.inst.OnlineData.items[idx].isGet;

    public List<GameReward> rewards = new List<GameReward>();
}

[Serializable]
public class StageReward
{
    public int id;

    [Sirenix.OdinInspector.LabelText("礼包名称")]
    public string displayName;

    [Sirenix.OdinInspector.LabelText("开始关卡")]
    public int stageFrom;

    [Sirenix.OdinInspector.LabelText("结束关卡")]
    public int stageTo;

    [NonSerialized]
    public bool autoShow;

    public bool IsGet
    {
        get => Data.isGet;
        set => Data.isGet = value;
    }

    /// <summary>
    /// Each read searches the saved list by id and appends a new record when none exists, so the
    /// first read of IsGet creates the entry. Rewards that share an id share one record.
    /// </summary>
    public UStageRewardData Data
    {
        get
        {
            var data = UserDataManager.GameData.reward.stageRewardDatas.Find(x => x.id == id);
            if (data == null)
            {
                data = new UStageRewardData();
                data.id = id;
                UserDataManager.GameData.reward.stageRewardDatas.Add(data);
            }

            return data;
        }
    }

    public List<GameItemCount> rewards = new List<GameItemCount>();
}

[Serializable]
public class HeavenlyWelfare
{
    [Sirenix.OdinInspector.InlineProperty]
    public RandomFloat cd;
    public float floatTime;
    
    public List<RewardSetting> settings = new List<RewardSetting>();
    
    /// <summary>
    /// Builds a new list on every call, so Random settings are rolled again each time. A caller
    /// that must grant what it displayed has to keep the returned list.
    /// </summary>
    public List<GameItemCount> GetRewards()
    {
        return settings.Select(x => x.GetGameItemCount()).ToList();
    }

    [Serializable]
    public class RewardSetting
    {
        public GameItem item;
        public ValueCalculation valueCalculation;
        [Sirenix.OdinInspector.ShowIf("@this.valueCalculation==ValueCalculation.Expression")]
        public string expression;
        [Sirenix.OdinInspector.ShowIf("@this.valueCalculation==ValueCalculation.Random")]
        [Sirenix.OdinInspector.InlineProperty]
        public RandomInt rand;

        public enum ValueCalculation
        {
            Random,
            Expression,
        }

        public GameItemCount GetGameItemCount()
        {
            var count = new GameItemCount();
            count.item = item;
            if (valueCalculation == ValueCalculation.Random)
            {
                count.count = rand.GetValue();
            }
            else
            {
                // With Expression, only the coin item gets a count. Any other item keeps the
                // default count of the new GameItemCount.
                if (item.id == ItemManager.CoinItem.id)
                {
                    var dt = new DataTable();
                    // The current level's Earning fills placeholder {0} before DataTable.Compute
                    // evaluates the arithmetic. For example, an expression of {0}*2 with Earning
                    // 150 becomes 150*2 and yields 300.
                    var computed = dt.Compute(string.Format(expression, StageManager.CurrentLevelData.Earning), "");
                    // If the result does not parse as a float, count is left unset. A parsed value
                    // is truncated by the cast, so 12.7 becomes 12.
                    if(float.TryParse(computed.ToString(), out float amount))
                    {
                        count.count = (int)amount;
                    }
                }           
            }            
            return count;
        }
    }
}
