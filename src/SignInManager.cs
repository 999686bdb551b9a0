/*
 * Runs a seven-day sign-in cycle whose state lives in the saved reward data. About once a second,
 * Update compares the saved day with today. On a new day it resets the daily sign count and, at a
 * cycle boundary, rerolls each day's reward through InitData and InitDailyData. SignIn advances
 * the signed-day counter on a day's first call and returns that day's prepared item. OnGameStart
 * opens the sign-in dialog at most once per manager lifetime, and only when signing is possible
 * and no guide is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class SignInReward {
    public SignInRewardType type;
    public int count;
}

[Serializable]
public class SignInDailyRewards {
    public int day;
    public List<SignInReward> rewards = new List<SignInReward>();
}

public class SignInManager : MonoBehaviour {
    public static SignInManager inst;

    private bool _autoShowed;

    public List<SignInDailyRewards> rewardsSetting {       
        get {
            return RewardConfig.Instance.signInRewards;
        }
    }
    
    // 签到数据
    public USignInData SignData {
        get {
            return UserDataManager.GameData.reward.signInData;
        }
    }

    /// <summary>
    /// Allows up to two sign-ins a day, and only after the stage unlock.
    /// </summary>
    public bool CanSignIn {
        get {
            return SignedTimes < 2 && Unlocked;
        }
    }

    public bool Unlocked {
        get {
            return UserDataManager.BestStage >= GameConfig.Instance.signInStage;
        }
    }

    // 当天签到次数
    public int SignedTimes {
        get {
            return SignData.signedCnt;
        }

        set {
            SignData.signedCnt = value;
        }
    }

    private void Awake() {
        inst = this;
    }

    private void OnEnable() {
        GameManager.StartEvent += OnGameStart;
    }

    private void OnDisable() {
        GameManager.StartEvent -= OnGameStart;
    }

    private void OnGameStart() {
        if(CanSignIn && !_autoShowed && !GuideManager.inst.HasGuide()) {
            _autoShowed = true;
            DialogManager.Inst.ShowSignInDialog();
        }
    }

    private float _timer = 1;

    public void Update() {
        _timer = Mathf.MoveTowards(_timer, 1f, Time.unscaledDeltaTime);
        if(_timer < 1) {
            return;
        }
        _timer = 0;
        // Compares against DateTime.Today, so this also fires on the first check after a restart
        // on a later date.
        if(SignData.day != DateTime.Today) { 
            print("==== SingIn:" + SignData.day);
            SignedTimes = 0;
            SignData.day = DateTime.Today;
            // Rewards are rerolled only when no day has been signed yet or all seven have;
            // mid-cycle, the prepared items are kept.
            if(SignData.daySigned == 0 || SignData.daySigned >= 7) {
                InitData();
            }
        }
    }

    // 初始化数据
    private void InitData() {
        // Walks days 1..7 in order; a day with no setting is skipped and gets no item here.
        SignData.daySigned = 0;
        for(int i = 1; i <= 7; i++) {
            SignInDailyRewards setting = rewardsSetting.Find(x => x.day == i);
            if(setting != null) {
                InitDailyData(setting);
            }
        }
    }

    // 初始化每天数据
    private void InitDailyData(SignInDailyRewards setting) {
        // Appends one empty item when the list is shorter than this day. This relies on days being
        // visited in ascending order, so that day n sits at index n-1.
        if(SignData.items.Count < setting.day) {
            SignData.items.Add(new USignInItemData());
        }

        USignInItemData item = SignData.items[setting.day - 1];

        // Rotation starts one past the reward used last time and wraps to 0. Example: a day with
        // rewards A, B, C that last gave B tries C next, and after C it tries A.
        int index = item.rewardIndex + 1;
        if(index > setting.rewards.Count - 1) {
            index = 0;
        }
        int count = 0;
        // Skips rewards whose feature is locked. count caps the search at one full lap; after
        // that, the current index is used even if its reward is unavailable.
        while(!IsRewardAvailable(setting.rewards[index].type) && count < setting.rewards.Count) {
            count++;
            index++;
            if(index > setting.rewards.Count - 1) {
                index = 0;
            }
        }

        item.itemId = GetItemId(setting.rewards[index].type);
        item.count = setting.rewards[index].count;
        item.rewardIndex = index;
    }

    /// <summary>
    /// Gems, units, turret cards and the three chest types are always offered. Tech fragments and
    /// hero cards are offered only once their managers report open, and other types never.
    /// </summary>
    bool IsRewardAvailable(SignInRewardType type) {
        switch(type) {
            case SignInRewardType.Gems:
            case SignInRewardType.Units:
            case SignInRewardType.TurretCards:
            case SignInRewardType.FreeChest:
            case SignInRewardType.ClassicChest:
            case SignInRewardType.KingChest:
                return true;
            case SignInRewardType.TechFragments:
                return TechManager.IsOpened;
            case SignInRewardType.HeroCards:
                return HeroManager.IsOpened;
            default:
                return false;
        }
    }

    private string GetItemId(SignInRewardType type) {
        switch(type) {
            case SignInRewardType.Gems:
                return ItemManager.GemItem.id;

            case SignInRewardType.Units:
                return ItemManager.UnitItem.id;

            case SignInRewardType.TurretCards:
                return FindUnlockedTurret();

            case SignInRewardType.FreeChest:
                return ItemManager.Instance.Chests[ChestType.Free].id;

            case SignInRewardType.ClassicChest:
                return ItemManager.Instance.Chests[ChestType.Classic].id;

            case SignInRewardType.KingChest:
                return ItemManager.Instance.Chests[ChestType.King].id;

            case SignInRewardType.TechFragments:
                return ItemManager.TechFragmentsItem.id;

            case SignInRewardType.HeroCards:
                // Hero cards yield no item id.
                return null;

            default:
                return null;
        }
    }

    // 寻找已解锁的炮塔，降序优先解锁稀有度高的
    private string FindUnlockedTurret() {
        // Tries Epic, then Rare, then Common; the first rarity with an unlocked turret supplies a
        // random pick.
        for(int i = (int)TurretRarity.Epic; i >= (int)TurretRarity.Common; i--) {
            TurretRarity rarity = (TurretRarity)i;
            List<TurretItem> items = ItemManager.Instance.GetTurretsWithRarity(rarity).Where(x => x.Unlocked).ToList();
            TurretItem turret = Utils.GetRandom(items);
            if(turret) {
                return turret.id;
            }
        }
        // Null when no turret of any rarity is unlocked.
        return null;
    }

    // 执行签到
    public USignInItemData SignIn() {
        // Only the first call of a day advances daySigned; a second call returns the same day's
        // item again. SignedTimes is read here but not changed. Returns null once SignedTimes
        // reaches 2.
        if(SignedTimes < 2) {
            if(SignedTimes == 0) {
                SignData.daySigned++;
            }
            // 返回
            return SignData.items[SignData.daySigned - 1];
        }
        return null;
    }

    #region 事件
    /// <summary>
    /// Starts as an empty lambda, so it can be invoked with no subscribers.
    /// </summary>
    public static Action SignInEvent = () => { };
    #endregion
}
