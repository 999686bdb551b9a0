/*
 * Maintains a daily PVE leaderboard of generated rivals stored in the save data, and settles the
 * player's points, league and rewards when the day changes. Update runs about once per real
 * second. It rebuilds the board through InitRankData when the stored day is not today or the list
 * is empty, then replays UpdateAi once per elapsed interval so rivals gain score over time.
 * InitRankData settles the previous day before it replaces the list, because GetPlayerRanking
 * reads the old list and the score stored under the old day key.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class PVERankManager : SerializedMonoBehaviour
{
    /// <summary>
    /// Set in Awake; other scripts reach the manager through it.
    /// </summary>
    public static PVERankManager inst;

    public Dictionary<PVELeague, LeagueConfig> leagueConfigs = new Dictionary<PVELeague, LeagueConfig>();

    private List<UPveRankData> _rankDatas;

    private float _aiUpdateInterval;

    /// <summary>
    /// Starting at 1 lets the first Update run the checks at once; after that MoveTowards refills
    /// it over one second of unscaled time.
    /// </summary>
    private float _timer = 1;
    private DateTime LeaderboardUpdateTime
    {
        get { return UserDataManager.GameData.pveData.rank.leaderboardUpdateTime; }
        set { UserDataManager.GameData.pveData.rank.leaderboardUpdateTime = value; }
    }

    private DateTime AIUpdateTime
    {
        get { return UserDataManager.GameData.pveData.rank.aiUpdateTime; }
        set { UserDataManager.GameData.pveData.rank.aiUpdateTime = value; }
    }
    private void Awake()
    {
        inst = this;
    }

    void Start()
    {
        _aiUpdateInterval = PVEConfig.Instance.rankConfig.aiUpdateInterval;
        _rankDatas = UserDataManager.GameData.pveData.rank.rankDatas;
    }

    private void Update()
    {
        _timer = Mathf.MoveTowards(_timer, 1, Time.unscaledDeltaTime);
        if (_timer < 1) return;
        _timer = 0;


        if (LeaderboardUpdateTime != DateTime.Today || _rankDatas == null || _rankDatas.Count == 0)
        {
            InitRankData();
        }
        if (AIUpdateTime.Date == DateTime.Today)
        {
            var elapsed = DateTime.Now - AIUpdateTime;
            // Only whole intervals count: with an interval of 60 and 150 seconds elapsed, times is
            // 2, and setting AIUpdateTime to now drops the remaining 30 seconds.
            var times = (int)(elapsed.TotalSeconds / _aiUpdateInterval);
            if (times > 0)
            {
                for (int i = 0; i < times; i++)
                {
                    UpdateAi();
                }

                AIUpdateTime = DateTime.Now;
            }
        }
    }

    public int GetIntegral(int rank)
    {
        // Points for a finishing rank, rounded up: rank 1 gives ceil(54 / 3 * 2) = 36, rank 10
        // gives 30, rank 55 gives 0, and rank 60 gives ceil(-3.33) = -3.
        return  Mathf.CeilToInt((55 - rank) * 1f / 3 * 2f);
    }
    void InitRankData()
    {
        if (LeaderboardUpdateTime != DateTime.Today)
        {
            print("----Pve Rank：" + LeaderboardUpdateTime);
            // Daily plays are refilled once per new day, whether or not there was a board to
            // settle.
            UserDataManager.GameData.pveData.leftTimes = PVEConfig.Instance.maxGameTimes;
            if (_rankDatas != null && _rankDatas.Count > 0)
            {
                //玩家积分
                int selfRank = GetPlayerRanking();
                var integral = UserDataManager.GameData.pveData.rank.playerIntegral;
                // Uses the same formula as GetIntegral. A rank worse than 55 subtracts points, and
                // the clamp below keeps the total at zero or more.
                var addedIntegral = Mathf.CeilToInt((55 - selfRank) * 1f / 3 * 2f);
                integral += addedIntegral;
                if (integral < 0)
                {
                    integral = 0;
                }
                UserDataManager.GameData.pveData.rank.playerIntegral = integral;
                
                var preLeague = UserDataManager.GameData.pveData.rank.playerLeague;
                var newLeague = PVELeague.Bronze;
                // Picks the highest league whose threshold the total reaches, whatever the list
                // order, because a key below the current pick is ignored; with no match the player
                // is set to Bronze.
                for (int i = 0; i < PVEConfig.Instance.rankConfig.rankIntegrals.Count; i++)
                {
                    var rankIntegral = PVEConfig.Instance.rankConfig.rankIntegrals[i];
                    if (integral >= rankIntegral.value && rankIntegral.key >= newLeague)
                    {
                        newLeague = rankIntegral.key;
                    }
                }
                UserDataManager.GameData.pveData.rank.playerLeague = newLeague;
                TrackingManager.GetInstance().PveGetRankIntegral(addedIntegral,preLeague.ToString(),newLeague.ToString());
                // A settlement is queued only when the previous league has a reward band covering
                // the rank; PVERankPanel pays it later.
                var list = GetRankRewards(preLeague, selfRank);
                if (list != null)
                {//生成结算
                    UserDataManager.GameData.pveData.settles.Add(new UPveSettle()
                    {
                        league = preLeague,
                        index = selfRank,
                        isUpgrade = newLeague > preLeague
                    });
                }
            }
        }
        //动态生成
        _rankDatas = new List<UPveRankData>();
        // The integer overload excludes the maximum, so the board holds 85 to 99 rivals.
        var amount = UnityEngine.Random.Range(85, 100);
        for (int i = 0; i < amount; i++)
        {
            UPveRankData data = new UPveRankData();
            data.name = GetAiName();
            _rankDatas.Add(data);
        }
        
        // On the first build of a day, rivals are fast-forwarded from 01:00. Before 01:00 the
        // count is zero or negative and nothing runs, and Update's catch-up starts from 01:00.
        if (AIUpdateTime.Date != DateTime.Today)
        {
            var elapsed = DateTime.Now - DateTime.Today.AddHours(1);
            var times = (int)(elapsed.TotalSeconds / _aiUpdateInterval);
            if (times > 0)
            {
                for (int i = 0; i < times; i++)
                {
                    UpdateAi();
                }
                AIUpdateTime = DateTime.Now;
            }
            else
            {
                AIUpdateTime = DateTime.Today.AddHours(1);
            }
        }
        // Descending score order makes list position the rank used by GetPlayerRanking and
        // GetScoreRank.
        SortData();

        LeaderboardUpdateTime = DateTime.Today;
        UserDataManager.GameData.pveData.rank.rankDatas = _rankDatas;
    }

    void UpdateAi()
    {
        // The curve parameters come from the player's current league.
        var league = UserDataManager.GameData.pveData.rank.playerLeague;
        float a = PVEConfig.Instance.rankConfig.paramAList.Find(x => x.key == league).value;
        float c = PVEConfig.Instance.rankConfig.paramCList.Find(x => x.key == league).value;
        var amount = _rankDatas.Count;

        var slot = UnityEngine.Random.Range(0, amount);
        var variation = (1f + UnityEngine.Random.Range(-0.1f, 0.1f));
        // The list is sorted, so higher slots hold lower rivals and get the larger potential
        // score. With 100 rivals, slot 0 gives a * 0.008 and slot 99 about a * 0.976, each times
        // 0.9 to 1.1.
        var score = a * Mathf.Pow((0.8f / amount * slot + 0.2f),3) * variation;

        // A roll below the league floor c counts as zero, which cannot raise a score.
        if (score < c)
        {
            score = 0;
        }

        // A rival's score only rises; a weaker roll leaves it unchanged.
        if (score > _rankDatas[slot].score)
        {
            _rankDatas[slot].score = score;
        }

        // Resorting after each step keeps the next slot pick and the rankings in line with the new
        // scores.
        SortData();
    }

    void SortData()
    {
        _rankDatas.Sort((x, y) => (y.score).CompareTo(x.score));
    }
    string GetAiName()
    {
        string name = "";
        // About 55% of names are a fixed prefix plus an eight-digit zero-padded number; the rest
        // come from the name library.
        if (UnityEngine.Random.Range(0f, 1f) < 0.55f)
        {
            name = "典狱长" + UnityEngine.Random.Range(0, 100000000).ToString("D8");
        }
        else
        {
            name = Utils.GetRandom(NameLibrary.Inst.dataArray).name;
        }
        return name;
    }
    public List<UPveRankData> GetRank()
    {
        // Returns the live list, so a caller that changes it changes the board itself.
        return _rankDatas;
    }

    /// <summary>
    /// Looks up the score for the board's day, not today; the indexer runs against the day key
    /// stored in LeaderboardUpdateTime. Ties go below the rival, and a player below everyone ranks
    /// Count + 1.
    /// </summary>
    public int GetPlayerRanking()
    {
        var score = UserDataManager.GameData.pveData.score[LeaderboardUpdateTime];
        for (int i = 0; i < _rankDatas.Count && i >= 0; i++)
        {
            if (score > _rankDatas[i].score)
            {
                
                return i+1;
            }
        }
        
        return _rankDatas.Count + 1;
    }

    /// <summary>
    /// Uses the same rule as GetPlayerRanking for any score: with rivals at 90, 50 and 50, a score
    /// of 50 ranks 4 and a score of 60 ranks 2.
    /// </summary>
    public int GetScoreRank(int score)
    {
        for (int i = 0; i < _rankDatas.Count; i++)
        {
            if (score > _rankDatas[i].score)
            {
                return i + 1;
            }
        }
        return _rankDatas.Count + 1;
    }

    public List<GameItemCount> GetRankRewards(PVELeague league,int idx)
    {
        // The first band whose inclusive range holds idx wins; returns null when the league has no
        // config or no band matches.
        var cfg = PVEConfig.Instance.rankConfig.rankRewards.Find(x => x.league == league);
        if (cfg != null)
        {
            foreach (var reward in cfg.rewardConfigs)
            {
                if (idx >= reward.rankFrom && idx <= reward.rankTo)
                {
                    return reward.rewards;
                }
            }
        }
        return null;
    }
}

[HideReferenceObjectPicker, Serializable]
public class LeagueConfig
{
    [HideLabel,HorizontalGroup]
    public string displayName;
    [HideLabel,HorizontalGroup]
    public Sprite icon;
}
