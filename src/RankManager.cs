/*
 * Runs a simulated 100-entry leaderboard of computer-named rivals, saved in
 * UserDataManager.GameData.rank, and places the player against it. Start builds the board if the
 * save has none. Once the player's best stage reaches the unlock stage, it also replays the
 * updates and insertions that the real time elapsed since the saved timestamps would have
 * produced. Update then keeps two unscaled timers that periodically raise random rivals' stages
 * and insert new rivals. The list is re-sorted by descending stage after every change, which
 * GetPlayerRanking and InsertAi depend on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class RankManager : MonoBehaviour
{
    public static RankManager inst;
    [Sirenix.OdinInspector.LabelText("排行榜更新间隔(秒)")]
    public int leaderboardUpdateInterval;
    [Sirenix.OdinInspector.LabelText("更新ai间隔(秒)")]
    public int insertAiInterval;
    
    private List<URankData> _rankDatas;
    private float _timer;
    private float _insertAiTimer;

    /// <summary>
    /// Reading while the saved value is unset stores the current time, so a fresh save starts
    /// counting from its first read.
    /// </summary>
    public DateTime LatestUpdateTime
    {
        get {
            if (UserDataManager.GameData.rank.latestUpdateTime == default(DateTime))
            {
                UserDataManager.GameData.rank.latestUpdateTime = DateTime.Now;
            }
            return UserDataManager.GameData.rank.latestUpdateTime;
        }
        set => UserDataManager.GameData.rank.latestUpdateTime = value;
    }
    
    public DateTime LatestInsertAiTime
    {
        get {
            if (UserDataManager.GameData.rank.latestInsertAiTime == default(DateTime))
            {
                UserDataManager.GameData.rank.latestInsertAiTime = DateTime.Now;
            }
            return UserDataManager.GameData.rank.latestInsertAiTime;
        }
        set => UserDataManager.GameData.rank.latestInsertAiTime = value;
    }

    private void Awake()
    {
        inst = this;
    }
    
    // Start is called before the first frame update
    void Start()
    {
        _rankDatas = UserDataManager.GameData.rank.datas;
        if (_rankDatas == null || _rankDatas.Count == 0)
        {
            InitData();
        }
        
        if (UserDataManager.BestStage < GameConfig.Instance.leaderboradStage)
            return;
        
        // Catch-up counts whole intervals since the saved time. For example, 7,500 s elapsed with
        // a 3,600 s interval gives 2 updates, and UpdateLeaderboard carries the 300 s remainder
        // over.
        var timespan = DateTime.Now - LatestUpdateTime;
        var times = (int)timespan.TotalSeconds / leaderboardUpdateInterval;
        if (times >= 1)
        {
            UpdateLeaderboard(times);
        }
        
        var insertTimeSpan = DateTime.Now - LatestInsertAiTime;
        var insertTimes = (int)insertTimeSpan.TotalSeconds / insertAiInterval;
        if (insertTimes >= 1)
        {
            InsertAi(insertTimes);
        }
    }

    /// <summary>
    /// Creates 100 entries in three bands, each stage scaled by a random factor within ±7%. There
    /// are 50 entries from 300 upward (i = 49 gives 300 × 1.098 ≈ 329), 35 from 331 upward and 15
    /// from 400 upward.
    /// </summary>
    void InitData()
    {
        _rankDatas = new List<URankData>();
        // The save holds this same list object, so later in-place changes are saved with it.
        UserDataManager.GameData.rank.datas = _rankDatas; 
        
        for (int i = 0; i < 50; i++)
        {
            var variation = UnityEngine.Random.Range(-0.07f, 0.07f);
            var stage = 300f * (0.002f * i + 1f) * (1f + variation);
            var name = GetAiName();
            _rankDatas.Add(new URankData(){stage = stage, name = name});
        }
        
        for (int i = 0; i < 35; i++)
        {
            var variation = UnityEngine.Random.Range(-0.07f, 0.07f);
            var stage = 331f * (0.006f * i + 1f) * (1f + variation);
            var name = GetAiName();
            _rankDatas.Add(new URankData(){stage = stage, name = name});
        }
        
        for (int i = 0; i < 15; i++)
        {
            var variation = UnityEngine.Random.Range(-0.07f, 0.07f);
            var stage = 400f * (0.016666668f * i + 1f) * (1f + variation);
            var name = GetAiName();
            _rankDatas.Add(new URankData(){stage = stage, name = name});
        }

        SortData();
        LatestUpdateTime = DateTime.Now;
    }

    public List<URankData> GetRank()
    {
        return _rankDatas;
    }

    public int GetPlayerRanking()
    {
        // The last entry has the lowest stage because the list is sorted in descending order.
        var stage = (int)_rankDatas[_rankDatas.Count - 1].stage;
        if (UserDataManager.BestStage < stage)
        {
            // Below the whole board, the rank grows with the gap. A best stage 65 under the last
            // entry gives ceil(26 × 1^2.5) + 100 = 126.
            return Mathf.CeilToInt(26f * Mathf.Pow((stage - UserDataManager.BestStage) / 65f, 2.5f)) + 100;
        }
        
        // Returns the first position the player beats. If the player only ties entries all the way
        // down, or is below a last entry with a fractional stage, the player is last.
        for (var i = 0; i < _rankDatas.Count; i++)
        {
            if (UserDataManager.BestStage > _rankDatas[i].stage)
            {
                return i+1;
            }
        }

        return _rankDatas.Count + 1;
    }

    private void Update()
    {
        if (UserDataManager.BestStage < GameConfig.Instance.leaderboradStage)
            return;
        
        // MoveTowards caps the timer at the interval. Unscaled delta keeps it running while
        // timeScale is zero.
        _timer = Mathf.MoveTowards(_timer, leaderboardUpdateInterval, Time.unscaledDeltaTime);
        if (_timer >= leaderboardUpdateInterval)
        {
            UpdateLeaderboard();
        }
        
        _insertAiTimer = Mathf.MoveTowards(_insertAiTimer, insertAiInterval, Time.unscaledDeltaTime);
        if (_insertAiTimer >= insertAiInterval)
        {
            InsertAi();
        }
    }

    private void UpdateLeaderboard(int times = 1)
    {
        for (int j = 0; j < times; j++)
        {
            // Range(30, 70) with ints returns 30 to 69. The loop draws until it has that many
            // distinct entries, so the board must hold at least that many.
            var number = UnityEngine.Random.Range(30, 70);
            var chooseDatas = new List<URankData>();
            var i = 0;
            while (i < number)
            {
                var data = _rankDatas.GetRandom();
                if (!chooseDatas.Contains(data))
                {
                    chooseDatas.Add(data);
                    i++;
                }
            }

            // Integer division gives the number of updates per 86,400 s. With a 3,600 s interval
            // that is 24, so each picked rival gains about 35/24 ≈ 1.46 stages per update.
            var updateTimes = (86400 / leaderboardUpdateInterval);
            foreach (var rival in chooseDatas)
            {
                rival.stage += (35f + UnityEngine.Random.Range(-0.4f, 0.4f)) / updateTimes;
            }
        }

        SortData();
        
        // Keeps the seconds past the last whole interval. LatestUpdateTime moves back by that
        // remainder and _timer starts from it, so the next update comes after the interval minus
        // the remainder.
        var timespan = DateTime.Now - LatestUpdateTime;
        var leftover = (int)timespan.TotalSeconds % leaderboardUpdateInterval;
        LatestUpdateTime = DateTime.Now.AddSeconds(-leftover);
        _timer = leftover;
    }

    private void InsertAi(int times = 1)
    {
        for (int j = 0; j < times; j++)
        {
            // Range(1, 4) with ints adds 1 to 3 new rivals per round.
            var insertNum = UnityEngine.Random.Range(1,4);
            for (int i = 0; i < insertNum; i++)
            {
                // New stages fall between those of the 65th and 100th entries, so the board must
                // hold at least 100 entries. Sorting after each insert keeps these indices meaning
                // ranks.
                var stage = UnityEngine.Random.Range(_rankDatas[64].stage, _rankDatas[99].stage);
                var name = GetAiName();
                _rankDatas.Add(new URankData(){stage = stage, name = name});
                SortData();
            }

            // Trimming back to the top 100 drops the entries pushed below and returns a new list.
            _rankDatas = _rankDatas.GetRange(0, 100);
        }

        // GetRange produced a new list object, so it has to be written back to the save.
        UserDataManager.GameData.rank.datas = _rankDatas;

        var timespan = DateTime.Now - LatestInsertAiTime;
        var leftover = (int)timespan.TotalSeconds % insertAiInterval;
        LatestInsertAiTime = DateTime.Now.AddSeconds(-leftover);
        _insertAiTimer = leftover;
    }

    private void SortData()
    {
        _rankDatas.Sort((x, y) => y.stage.CompareTo(x.stage));
    }

    private string GetAiName()
    {
        string name;
        // 55% of names are the fixed prefix plus a random 8-digit zero-padded number; the rest
        // come from NameLibrary.
        if (UnityEngine.Random.Range(0f,1f) < 0.55f)
        {
            name = "典狱长" + UnityEngine.Random.Range(0,100000000).ToString("D8");
        }
        else
        {
            name = NameLibrary.Inst.dataArray.GetRandom().name;
        }

        return name;
    }
}
