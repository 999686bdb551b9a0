/*
 * Keeps a TimeManager that survives scene loads and counts today's online seconds. It resets daily
 * counters when the calendar day changes and stores the offline start time and timed boost windows
 * in UTimeData through its string-keyed indexer. Start assigns Data from
 * UserDataManager.GameData.time, so the static properties and the TimeSaved constructors depend on
 * Start having run. TimeSaved keeps the start and end of one boost under keys prefixed ST_ and
 * ET_, and static helpers format durations and find the Monday and Sunday of a week.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeManager : MonoBehaviour
{

    public const string AutoMerge = "AutoMerge";
    public const string AutoBuy = "AutoBuy";
    public const string DoubleDamage = "DoubleDamage";
    public const string DoubleIncome = "DoubleIncome";

    private const string KeyOfflineTime = "OfflineStart";
    private const string KeyToday = "TodayTime";

    public static TimeManager Inst {
        get {
            if (_inst == null)
            {
                // Created on demand and kept with DontDestroyOnLoad; an instance already in a
                // scene takes over through Awake.
                _inst = new GameObject("TimeManager").AddComponent<TimeManager>();
                DontDestroyOnLoad(_inst.gameObject);
            }
            return _inst;
        }
    }

    private static TimeManager _inst;

    private float _dt;
    private float _gameTime;

    public static UTimeData Data {
        get; private set;
    }
  
    public static float OnlineTime {
        get {
            return Data.onlineTime;
        }
        private set {
            Data.onlineTime = value;
        }
    }

    public static DateTime _today = default;
    public static DateTime Today {
        get {
            // An unset date becomes today and is stored, so a missing record never counts as a new
            // day.
            if (_today == default)
            {
               
                _today = DateTime.Today;
                Data[KeyToday] = _today;
            }

            return _today;
        }
        
        private set {
            if (_today == value)
                return;

            // Moving to a different day zeroes today's online time; setting the same day changes
            // nothing.
            OnlineTime = 0;
            _today = value;
            Data[KeyToday] = value;

        }
    }
    
    public static DateTime OfflineStart {
        get {
            // With no stored offline start it returns now, so a missing record means no time spent
            // offline.
            return Data[KeyOfflineTime] == default? DateTime .Now: Data[KeyOfflineTime];
        }
        set{
            Data[KeyOfflineTime] = value;
        }
    }

    public TimeSaved tsDoubleDamage;
    public TimeSaved tsDoubleIncome;
    public TimeSaved tsAutoMerge;
    public TimeSaved tsAutoBuy;

    private void Awake()
    {
        _inst = this;
    }

    private void Start()
    {
        _gameTime = Time.unscaledTime;

        Data = UserDataManager.GameData.time;
        _today = Data[KeyToday];
        tsDoubleDamage = new TimeSaved(DoubleDamage);
        tsDoubleIncome = new TimeSaved(DoubleIncome);
        tsAutoMerge = new TimeSaved(AutoMerge);
        tsAutoBuy = new TimeSaved(AutoBuy);

        // Once the stored date is loaded, comparing it with today resets the counters when the
        // save comes from an earlier day. An empty stored date becomes today in the getter and
        // causes no reset.
        if (Today != DateTime.Today)
        {
            ResetData();
        }
    }

    private void Update()
    {
        _dt += Time.unscaledDeltaTime;
        // Unscaled time keeps counting while the game's time scale is changed or set to zero.
        OnlineTime += Time.unscaledDeltaTime;

        if (DateTime.Today != Today)
        {
            ResetData();
        }

        if (_dt > 10.0f)
        {
            _dt = 0;

        }
    }

    public void AddAutoMergeTime(int time)
    {
        // Sets the window's end to now plus the given seconds plus the tech bonus, replacing any
        // earlier end rather than extending it.
        tsAutoMerge.EndTime = DateTime.Now.AddSeconds(time + TechManager.inst.GetPropertyValue(TechPropertyType.AutoMergeTime));
    }

    public void AddAutoBuyTime(int time)
    {
        tsAutoBuy.EndTime = DateTime.Now.AddSeconds(time + TechManager.inst.GetPropertyValue(TechPropertyType.AutoBuyTime));
    }

    private void OnApplicationQuit()
    {
        TrackingIO.SetGameTime((long)(Time.unscaledTime - _gameTime) * 1000);
    }

    private void OnApplicationPause(bool paused)
    {
        // Each pause reports the session time since the last start or resume, and resuming
        // restarts that clock.
        if (paused)
        {
            OnApplicationQuit();
        }
        else
        {
            _gameTime = Time.unscaledTime;
        }
    }

    private void ResetData()
    {
        Today = DateTime.Today;

        OnlineTime = 0;
        _dt = 0;
        UserDataManager.AdditionCnt = 0;
    }

    public static void RemoveOfflineTime()
    {
        var pair = Data.keyPairs.Find(x => x.key == KeyOfflineTime);
        if (pair != null)
        {
            Data.keyPairs.Remove(pair);
        }
    }

    public static DateTime GetToday()
    {
        //今天
        return DateTime.Today;
    }

    public static DateTime GetMondayDate()
    {
        return GetMondayDate(DateTime.Now);
    }

    public static DateTime GetSundayDate()
    {
        return GetSundayDate(DateTime.Now);
    }

    public static DateTime GetMondayDate(DateTime someDate)
    {
        // DayOfWeek counts Sunday as 0, so Sunday maps to 6 days back, and a Wednesday steps back
        // 2 days. The time of day is kept.
        int days = (int)someDate.DayOfWeek - 1;
        if (days == -1)
            days = 6;
        TimeSpan ts = new TimeSpan(days, 0, 0, 0);
        return someDate.Subtract(ts);
    }

    public static DateTime GetSundayDate(DateTime someDate)
    {
        // Number of days forward to Sunday: a Wednesday (3) adds 4, and a Sunday adds none.
        int days = (int)someDate.DayOfWeek - 0;
        if (days != 0)
            days = 7 - days;
        TimeSpan ts = new TimeSpan(days, 0, 0, 0);
        return someDate.Add(ts);
    }

    public static int GetLeftTime(string timeEndStr)
    {
        DateTime endTime = DateTime.Now;
        if (timeEndStr != "")
        {
            endTime = Convert.ToDateTime(timeEndStr);
        }

        TimeSpan span = endTime - DateTime.Now;
        // Fractions of a second are dropped, and end times in the past give 0.
        int time = (int)span.TotalSeconds;
        if (time < 0)
        {
            time = 0;
        }

        return time;
    }

    public static string ConvertSecondsToHmsTimeString(int seconds)
    {
        var hour = (seconds / 3600);
        var min = (seconds % 3600 / 60);
        var sec = ((seconds % 3600) % 60);
        // 3725 seconds give 01:02:05; under an hour the hours are left out, so 125 seconds give
        // 02:05.
        if (hour > 0)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, sec);
        }
        else
        {
            return string.Format("{0:D2}:{1:D2}", min, sec);
        }
    }

    public static string ConvertSecondsToHms(int seconds)
    {

        var hour = (seconds / 3600);
        var min = (seconds % 3600 / 60);
        var sec = ((seconds % 3600) % 60);

        return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, sec);
    }
}

public class TimeSaved
{
    private string _key;

    public TimeSaved(string key)
    {
        _key = key;
        _startTime = TimeManager.Data["ST_" + _key];
        _endTime = TimeManager.Data["ET_" + _key];
    }

    private DateTime _startTime;
    public DateTime StartTime {
        get {
            return _startTime == default ? DateTime.Now : _startTime;
        }
        set {
            _startTime = value;
            TimeManager.Data["ST_" + _key] = value;

        }
    }

    private DateTime _endTime;
    public DateTime EndTime {
        get {
            return _endTime == default ? DateTime.Now : _endTime;
        }
        set {
            _endTime = value;
            TimeManager.Data["ET_" + _key] = value;
            // When the new end leaves no remaining time under the current start, the start is
            // moved to now.
            if (RemainingTime==0)
            {
                StartTime = DateTime.Now;
            }
        }
    }

    public int RemainingTime {
        get {
            int seconds = 0;
            // Counts only while now lies strictly between start and end; an end 90.6 seconds ahead
            // gives 90.
            if (DateTime.Now > StartTime && DateTime.Now < EndTime)
            {
                seconds = (int)(EndTime - DateTime.Now).TotalSeconds;
            }
            return seconds;
        }
    }

}
