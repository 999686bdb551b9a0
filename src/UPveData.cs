/*
 * Saved PvE state: remaining plays, per-day scores with a best value, league standing and
 * leaderboard, and settlement records. Scores are looked up by exact DateTime equality, and the
 * leaderboard time is stored as a string with a cached parsed copy.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;

[Serializable]
public class UPveScoreRecord
{
    public int score;
    public DateTime day;
}


[Serializable]
public class UPveScore
{
    public List<UPveScoreRecord> scores = new List<UPveScoreRecord>();
    public int best = 0;

    public int this[DateTime day]
    {
        get
        {
            // Matches on the full DateTime, ticks included, so a day stored at midnight only
            // matches another midnight value; a missing record reads as 0.
            foreach (var item in scores)
                if (item.day == day)
                    return item.score;
            return 0;
        }
        set
        {
            // Overwrites the existing record for that day, or appends one if there is none, so
            // each day keeps at most one record when it is written only through this setter.
            foreach (var item in scores)
            {
                if (item.day == day)
                {
                    item.score = value;
                    return;
                }
            }

            scores.Add(new UPveScoreRecord()
            {
                day = day,
                score = value
            });
        }
    }

    /// <summary>
    /// DateTime.Today is midnight of the current date, so this reads the record stored under
    /// exactly that value.
    /// </summary>
    public int TodayBest => this[DateTime.Today];
}

[Serializable]
public class UPveRankData
{
    public string name;
    public float score;
    public bool isMine;
}

[Serializable]
public class UPveRank
{
    [LabelText("玩家积分")]
    public int playerIntegral = 0;
    [LabelText("玩家段位")]
    public PVELeague playerLeague;
    [LabelText("排行榜最新更新时间")]
    public string leaderboardUpdateTimeStr;
    [LabelText("ai更新时间")]
    public DateTime aiUpdateTime;
    [LabelText("排行榜数据")]
    public List<UPveRankData> rankDatas;
    [NonSerialized]
    private DateTime _leaderboardUpdateTime;

    public DateTime leaderboardUpdateTime
    {
        get
        {
            if (string.IsNullOrEmpty(leaderboardUpdateTimeStr)) return new DateTime();
            if (_leaderboardUpdateTime == new DateTime())
                _leaderboardUpdateTime = DateTime.Parse(leaderboardUpdateTimeStr);
            return _leaderboardUpdateTime;
        }
        set
        {
            _leaderboardUpdateTime = value;
            leaderboardUpdateTimeStr = value.ToString();
        }
    }
}

[Serializable]
public class UPveSettle
{
    public PVELeague league;
    public int index;
    public bool isGetReward;
    public bool isUpgrade;
}

[Serializable]
public class UPveData
{
    [LabelText("游戏次数")]
    public int leftTimes = 0;
    [LabelText("分数")]
    public UPveScore score = new UPveScore();
    [LabelText("排行榜数据")]
    public UPveRank rank = new UPveRank();
    [LabelText("结算信息")]
    public List<UPveSettle> settles = new List<UPveSettle>();
}
