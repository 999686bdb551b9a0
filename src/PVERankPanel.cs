/*
 * Shows the PVE leaderboard with the player merged into the manager's rival list, along with the
 * player's league, points, reward band, remaining daily plays and the time until the midnight
 * reset. On the first Update after each enable it rebuilds the rows, and that rebuild also starts
 * paying one pending settlement in a coroutine. After that, Update only redraws the countdown
 * about once a second. The buttons start a game, grant a play through a rewarded video when none
 * remain, and open the rule, reward overview and rename dialogs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PVERankPanel : PanelBase
{
    public Image leagueImage;
    public Text rankText;
    public Text integralText;
    public Text myIntegralText;
    public Text countDownText;
    public Text gameTimesText;

    public ScrollRect scrollView;
    public GameObject cellPrefab;
    public PVELeaderboardCell mineCell;

    public PVERewardCell myRewardCell;

    public GameObject videoTag;
    public Text startText;
    public GameObject startBtn;

    public GameObject leagueUpgradeAnim;

    public GameObject selectTurretDialog;
    public GameObject ruleDialog;
    public GameObject rewardOverviewDialog;

    private List<PVELeaderboardCell> _cells = new List<PVELeaderboardCell>();

    /// <summary>
    /// Starting at 1 draws the countdown on the first frame instead of a second later.
    /// </summary>
    private float _timer = 1;
    

    private void OnEnable()
    {
        base.OnEnable();
        scrollView.verticalNormalizedPosition = 1;
        // Clearing the flag makes the next Update rebuild the rows, so each opening shows the
        // current board.
        _refresh = false;
    }
    
    bool _refresh;
    private void Update()
    {
        if (!_refresh)
        {
            RefreshLeaderboard();
            _refresh = true;
        }
        _timer = Mathf.MoveTowards(_timer, 1, Time.unscaledDeltaTime);
        if (_timer < 1) return;
        _timer = 0;

        // Seconds until midnight, when PVERankManager rebuilds the board for the new day.
        countDownText.text = TimeManager.ConvertSecondsToHms((int)(DateTime.Today.AddDays(1) - DateTime.Now).TotalSeconds);
    }

    void SettleReward()
    {
        // Only the first unpaid settlement is taken here; the others stay for the next opening.
        var settle = UserDataManager.GameData.pveData.settles.Find(x => x.isGetReward == false);
        if (settle != null)
        {
            StartCoroutine(DoSettleRewardRoutine(settle));
        }
    }

    IEnumerator DoSettleRewardRoutine(UPveSettle settle)
    {
        yield return new WaitForSecondsRealtime(0.1f);
        // Finds the reward band for the settled league and rank; the null-conditional leaves cfg
        // null when that league has no config.
        var cfg = PVEConfig.Instance.rankConfig.rankRewards.Find(x => x.league == settle.league)?
            .rewardConfigs.Find(x => settle.index >= x.rankFrom && settle.index <= x.rankTo);

        if (cfg != null)
        {
            List<GameItemCount> rewards = new List<GameItemCount>();
            foreach (var reward in cfg.rewards)
            {
                GameItemCount itemCount = new GameItemCount();
                if (reward.item.itemType == ItemType.Hero && ((HeroItem) reward.item).type == HeroType.None)
                {
                    // A hero reward with type None becomes a random hero; the integer Range
                    // excludes 4, so the cast yields 0 to 3.
                    itemCount.item = ItemManager.Instance.GetHeroItem((HeroType) UnityEngine.Random.Range(0, 4));
                }
                else
                {
                    itemCount.item = reward.item;
                }

                itemCount.count = reward.count;
                // Adding to Amount is the actual grant; the list only feeds the dialog.
                itemCount.item.Amount += itemCount.count;
                rewards.Add(itemCount);
                TrackingManager.GetInstance().PveGetReward(itemCount.item.displayName,reward.count,"排行榜结算");
            }
            // Marked paid with the grant, so closing the panel during the wait cannot pay it again.
            settle.isGetReward = true;

            if (settle.isUpgrade)
            {
                leagueUpgradeAnim.SetActive(true);
                // Waits out the upgrade animation before the reward dialog appears.
                yield return new WaitForSecondsRealtime(2.7f);
            }

            DialogManager.Inst.ShowGetItemDialog(rewards);
            // Drops every paid settlement from the save data.
            UserDataManager.GameData.pveData.settles.RemoveAll(x => x.isGetReward);
        }
    }
    void RefreshLeaderboard()
    {
        SettleReward();

        // A temporary row for the player, built from today's best score and not added to the
        // manager's list.
        var mineData = new UPveRankData()
        {
            name = UserDataManager.PlayerName,
            score = UserDataManager.GameData.pveData.score.TodayBest,
            isMine = true
        };
        // Copies the rivals and adds the player, so sorting here leaves the manager's list
        // untouched.
        List<UPveRankData> all = new List<UPveRankData>(PVERankManager.inst.GetRank()){mineData};
        all.Sort((x, y) => (y.score).CompareTo(x.score));

        // Cells are reused by index. Surplus cells are destroyed from the end, existing cells are
        // re-initialised and missing ones are instantiated, leaving one cell per row.
        for (int i = _cells.Count - 1; i >= all.Count; i--)
        {
            Destroy(_cells[i].gameObject);
            _cells.RemoveAt(i);
        }
        for (int i = 0; i < all.Count; i++)
        {
            if (i < _cells.Count)
            {
                _cells[i].InitCell(i + 1, all[i]);
            }
            else
            {
                var go = Instantiate(cellPrefab, scrollView.content);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                PVELeaderboardCell cell = go.GetComponent<PVELeaderboardCell>();
                cell.InitCell(i + 1, all[i]);
                _cells.Add(cell);
            }
        }

        //mine
        var league = UserDataManager.GameData.pveData.rank.playerLeague;
        // IndexOf matches by reference, so it finds the player's row even if a rival has the same
        // name and score.
        mineCell.InitMine(all.IndexOf(mineData) + 1, mineData);
        myRewardCell.InitMine(GetMyRankReward());
        leagueImage.sprite = PVERankManager.inst.leagueConfigs[league].icon;
        rankText.text = PVERankManager.inst.leagueConfigs[league].displayName;
        integralText.text = UserDataManager.GameData.pveData.rank.playerIntegral.ToString("N0");
        // The preview points come from GetPlayerRanking, which compares the score stored under the
        // board's day against the rivals.
        myIntegralText.text = "+" + PVERankManager.inst.GetIntegral(PVERankManager.inst.GetPlayerRanking());
        RefreshTimes();
    }

    void RefreshTimes()
    {
        var times = UserDataManager.GameData.pveData.leftTimes;
        gameTimesText.text = times.ToString();
        // With no plays left the count turns red, the video tag shows and the start label changes,
        // matching the video branch in StartBtnClick.
        gameTimesText.color = times == 0 ? Color.red : Color.green;
        videoTag.SetActive(times == 0);
        startText.text = times == 0 ? "免 费" : "开 始";
    }

    /// <summary>
    /// Returns the first band of the player's league that contains the player's rank, or null when
    /// none does, which hides myRewardCell.
    /// </summary>
    PVERankRewardConfig GetMyRankReward()
    {
        //mine
        var pData = UserDataManager.GameData.pveData;
        var lCfg = PVEConfig.Instance.rankConfig.rankRewards.Find(x => x.league == pData.rank.playerLeague);
        List<PVERankRewardConfig> rCfgs = lCfg.rewardConfigs;

        var playerRank = PVERankManager.inst.GetPlayerRanking();
        foreach (var cfgItem in rCfgs)
        {
            if (playerRank >= cfgItem.rankFrom && playerRank <= cfgItem.rankTo)
            {
                return cfgItem;
            }
        }

        return null;
    }

    public void ReturnClick()
    {
        SoundManager.PlayButtonClose();
        gameObject.SetActive(false);
    }
    public void StartBtnClick()
    {
        SoundManager.PlayButton();
        if (UserDataManager.GameData.pveData.leftTimes == 0)
        {
            // With no plays left, a rewarded video grants one play through its callback and the
            // counter is redrawn.
            AdManager.GetInstance().ShowVideo("获取PVE次数", () =>
            {
                UserDataManager.GameData.pveData.leftTimes++;
                RefreshTimes();
            });
        }
        else
        {
            // With plays left, the turret selection opens and the PVE guide moves to step 2.
            selectTurretDialog.SetActive(true);
            GuideManager.inst.Guide(GuideType.PVE,2);
        }
    }

    public void RuleBtnClick()
    {
        SoundManager.PlayButton();
        ruleDialog.SetActive(true);
    }

    public void RewardOverviewBtnClick()
    {
        SoundManager.PlayButton();
        rewardOverviewDialog.SetActive(true);
    }

    public void RenameClick()
    {
        SoundManager.PlayButton();
        DialogManager.Inst.ShowRenameDialog(UserDataManager.PlayerName, UserDataManager.IsRenamed, (s =>
        {
            UserDataManager.PlayerName = s;
            TipManager.GetInst().ShowTip("名字已更新！");
        }));
    }
}
