/*
 * Central access point for reward configuration and saved reward state. It drives the daily online
 * rewards, the stage-range rewards and the recurring welfare popup. Update resets the day's online
 * reward slots when the calendar day changes and raises OnlineRewardUpdateEvent for the slot
 * views. It also runs a randomly sized unscaled timer that asks MainPanel to start the welfare
 * event. On each game start it may auto-open the current stage-range reward. Claiming is split
 * between GetOnlineReward, which takes the first unclaimed slot, and the slot views, which set
 * their flags directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Object = UnityEngine.Object;

public class RewardManager : MonoBehaviour
{
    public static RewardManager inst;

    [Sirenix.OdinInspector.LabelText("在线奖励")]
    public List<OnlineReward> OnlineRewards => RewardConfig.Instance.onlineRewards;
    
    [Sirenix.OdinInspector.LabelText("关卡奖励")]
    public List<StageReward> StageRewards => RewardConfig.Instance.stageRewards;
    
    [Sirenix.OdinInspector.LabelText("天降福利")]
    public HeavenlyWelfare HeavenlyWelfare => RewardConfig.Instance.heavenlyWelfare;
    
    public UOnlineRewardData OnlineData => UserDataManager.GameData.reward.onlineReward;

    public bool OnlineUnlocked => UserDataManager.BestStage >= GameConfig.Instance.onlineRewardStage;
    private float _heavenlyWelfareInterval;
    private float _heavenlyWelfareTimer;

    /// <summary>
    /// Starts as an empty delegate so Invoke works with no subscribers.
    /// </summary>
    public static Action OnlineRewardUpdateEvent = () => { };

    private void Awake()
    {
        inst = this;
    }

    private void OnEnable()
    {
        GameManager.StartEvent += OnGameStart;
    }

    private void OnDisable()
    {
        GameManager.StartEvent -= OnGameStart;
    }

    private void OnGameStart()
    {
        if (!GuideManager.inst.HasGuide())
        {
            var stageReward = GetCurrentStageReward();
            // autoShow is set before the panel opens, so each StageReward auto-opens at most once
            // while the flag holds. The flag is NonSerialized, so it is not stored with the
            // serialized config.
            if (stageReward != null && !stageReward.IsGet && !stageReward.autoShow)
            {
                stageReward.autoShow = true;
                
                DialogManager.Inst.ShowStageRewardPanel(stageReward);
            }
        }
    }

    void Start()
    {
        _heavenlyWelfareInterval = HeavenlyWelfare.cd.GetRandomValue();
    }
    
    void Update()
    {
        UpdateOnlineData();

        // If the best stage is below the welfare stage, the timer stays at the interval. The
        // welfare then starts on the first frame after that stage is reached.
        _heavenlyWelfareTimer = Mathf.MoveTowards(_heavenlyWelfareTimer, _heavenlyWelfareInterval, Time.unscaledDeltaTime);
        if (_heavenlyWelfareTimer >= _heavenlyWelfareInterval)
        {
            if (UserDataManager.BestStage >= GameConfig.Instance.heavenlyWelfareStage)
            {
                _heavenlyWelfareInterval = HeavenlyWelfare.cd.GetRandomValue();
                _heavenlyWelfareTimer = 0;
                if (MainPanel.inst != null)
                {
                    MainPanel.inst.StartHeavenlyWelfare();
                }
            }
        }
    }

    public void UpdateOnlineData()
    {
        // Runs every frame but acts only once per calendar day, and only after the online-reward
        // stage is reached. DateTime.Today is local time.
        if (OnlineData.day != DateTime.Today && UserDataManager.BestStage >= GameConfig.Instance.onlineRewardStage)
        {
            InitOnlineData();
            OnlineRewardUpdateEvent.Invoke();
        }
    }

    private void InitOnlineData()
    {
        OnlineData.day = DateTime.Today;
        // acquiredIdx of -1 means nothing has been claimed today.
        OnlineData.acquiredIdx = -1;
        OnlineData.items.ForEach(x => x.isGet = false);
        
        for (int i = 0; i < OnlineRewards.Count; i++)
        {
            var rule = OnlineRewards[i];
            
            // Grows the saved slot list to match the configured tiers. Existing slots keep their
            // rewardIndex, so each day advances from the previous choice.
            if (OnlineData.items.Count < i + 1)
            {
                OnlineData.items.Add(new URewardItemData());
            }
            var item = OnlineData.items[i];
            
            // Steps to the next reward in the tier's list, wrapping around. With 3 rewards and
            // yesterday's index 2, today's index is 0.
            var rewardIndex = item.rewardIndex + 1;
            if (rewardIndex > rule.rewards.Count - 1)
            {
                rewardIndex = 0;
            }

            var tries = 0;
            // Skips types that are not yet available, for at most Count steps. If none is
            // available, Count steps wrap back to the starting index and that reward is used
            // anyway.
            while (!IsRewardAvailable(rule.rewards[rewardIndex].type) && tries < rule.rewards.Count)
            {
                tries++;
                rewardIndex++;
                if (rewardIndex > rule.rewards.Count - 1)
                {
                    rewardIndex = 0;
                }
            }
            
            item.itemId = GetItemId(rule.rewards[rewardIndex].type);
            // Coins scale with progress instead of using the configured count: a best stage of 50
            // gives 300.
            item.count = rule.rewards[rewardIndex].type == RewardType.Coins ? 6 * UserDataManager.BestStage : rule.rewards[rewardIndex].count;
            item.rewardIndex = rewardIndex;
        }
    }

    public bool CanGetOnlineReward()
    {
        foreach (var reward in OnlineRewards)
        {
            if (reward.CanGet)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Claims the first tier not yet claimed (a tier's own slot may have claimed it out of turn) by
    /// moving acquiredIdx to it, and marks the tier claimed.
    /// </summary>
    public URewardItemData GetOnlineReward()
    {
        if (CanGetOnlineReward())
        {
            // CanGetOnlineReward returned true, so at least one slot is unclaimed and FindIndex
            // does not return -1.
            OnlineData.acquiredIdx = OnlineData.items.FindIndex(x => !x.isGet);
            OnlineData.items[OnlineData.acquiredIdx].isGet = true;
            return OnlineData.items[OnlineData.acquiredIdx];
        }
        return null;
    }

    private bool IsRewardAvailable(RewardType type)
    {
        switch (type)
        {
            case RewardType.Gems:
            case RewardType.Units:
            case RewardType.TurretCards:
            case RewardType.FreeChest:
            case RewardType.ClassicChest:
            case RewardType.KingChest:
            case RewardType.RandomCommonTurret:
            case RewardType.Coins:
                return true;
            case RewardType.TechFragments:
                // Tech and hero rewards count only once their systems are opened. Any type not
                // listed is never available.
                return TechManager.IsOpened;
            case RewardType.HeroCards:
                return HeroManager.IsOpened;
        }
        return false;
    }

    private string GetItemId(RewardType type)
    {
        switch (type)
        {
            case RewardType.Gems:
                return ItemManager.GemItem.id;
            case RewardType.Units:
                return ItemManager.UnitItem.id;
            case RewardType.TurretCards:
                return FindUnlockedTurret();
            case RewardType.FreeChest:
                return ItemManager.Instance.Chests[ChestType.Free].id;
            case RewardType.ClassicChest:
                return ItemManager.Instance.Chests[ChestType.Classic].id;
            case RewardType.KingChest:
                return ItemManager.Instance.Chests[ChestType.King].id;
            case RewardType.TechFragments:
                return ItemManager.TechFragmentsItem.id;
            case RewardType.HeroCards:
                // Hero cards have no item id here, so such a slot stores null.
                return null;
            case RewardType.RandomCommonTurret:
                return ItemManager.Instance.GetRandomTurret(TurretRarity.Common).id;
            case RewardType.Coins:
                return ItemManager.CoinItem.id;
        }
        return null;
    }

    private string FindUnlockedTurret()
    {
        // Scans from Epic down to Common and returns a random unlocked turret of the first rarity
        // that yields one. If no rarity yields one, it falls through to null.
        for (int i = (int) TurretRarity.Epic; i >= (int) TurretRarity.Common; i--)
        {
            var item = ItemManager.Instance.GetTurretsWithRarity((TurretRarity)i)
                .Where(x => x.Unlocked).ToList().GetRandom();
            if (item)
            {
                return item.id;
            }
        }

        return null;
    }

    public StageReward GetCurrentStageReward()
    {
        // Returns the first rule whose inclusive range holds the best stage, e.g. best stage 20
        // matches an 11–20 rule. Later overlapping rules are ignored.
        foreach (var rule in StageRewards)
        {
            if (UserDataManager.BestStage >= rule.stageFrom && UserDataManager.BestStage <= rule.stageTo)
                return rule;
        }

        return null;
    }

    public bool IsStageRewardAvailable()
    {
        foreach (var rule in StageRewards)
        {
            // Unlike GetCurrentStageReward, this keeps scanning past a claimed matching rule, so
            // an unclaimed overlapping rule further on still counts.
            if (UserDataManager.BestStage >= rule.stageFrom && UserDataManager.BestStage <= rule.stageTo && !rule.IsGet)
                return true;
        }

        return false;
    }
}
