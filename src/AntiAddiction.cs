/*
 * Tracks play time and payments per account to enforce the limits for minors, persisted through
 * SaveData under one key as a dictionary keyed by account. After login, SetCurrentGameAccount
 * selects the active record, Update adds unscaled play time to it every few seconds, and the
 * checks refresh daily time and monthly payments first. Age comes from the stored birthday and
 * decides the daily play time, the 22:00 to 08:00 block and the payment caps. When the game
 * starts, a DateTimeAction re-checks the state and can show a tip that quits the application.
 */
using LitJson;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AntiAddictionData
{
    [LabelText("身份证")]
    public string ID;
    [LabelText("是否通过验证")]
    public bool hasAuthentication;
    [LabelText("出生日期")]
    public string birthday;
    /// <summary>
    /// 每日每次登陆时间
    /// </summary>
    [LabelText("登陆时间")]
    public string loginTime;
    /// <summary>
    /// 每次登陆的游戏时长
    /// </summary>
    [LabelText("在线时长")]
    public float onlineTime;

    /// <summary>
    /// 一个月充值记录
    /// </summary>
    [LabelText("付费月")]
    public string PaymentTime;
    /// <summary>
    /// 本月充值金额
    /// </summary>
    [LabelText("付费金额")]
    public int paymentAmount;
}

[Serializable]
public class AntiAddictionDataDic
{
    [LabelText("实名信息")]
    public Dictionary<string, AntiAddictionData> datas;

    public AntiAddictionDataDic()
    {
        datas = new Dictionary<string, AntiAddictionData>();
    }
}


/// <summary>
/// 防沉迷管理
/// </summary>
public class AntiAddiction : MonoBehaviour
{
    public static AntiAddiction ins;

    public const string dataKey = "AntiAddictionData";
    //防沉迷数据表
    private AntiAddictionDataDic _datas;

    /// <summary>
    /// Unscaled seconds gathered since the last flush into onlineTime.
    /// </summary>
    private float _delta;

    [ShowInInspector]
    private AntiAddictionData _currentData;

    /// <summary>
    /// Lazily creates a persistent GameObject and loads the saved dictionary, so _datas exists
    /// before any account is set.
    /// </summary>
    public static AntiAddiction GetIns()
    {
        if (ins == null)
        {
            ins = new GameObject("Anti Addiction").AddComponent<AntiAddiction>();
            ins.LoadData();
            DontDestroyOnLoad(ins.gameObject);
        }
        return ins;
    }

    private void OnEnable()
    {
        GameManager.StartEvent += OnCheckGameTime;
    }

    private void OnDisable()
    {
        GameManager.StartEvent -= OnCheckGameTime;
    }

    private void OnCheckGameTime()
    {
        if (_currentData != null)
        {
            // The action fetches the server time, but the callback evaluates local DateTime.Now
            // and does not read the action's result.
            DataActionManager.GetIns().AddAction(new DateTimeAction(this, action =>
            {
                PlayerTimeState state = GetPlayerTimeState(DateTime.Now);
                switch (state)
                {
                    case PlayerTimeState.NotTimeInterval:
                        AADialogManager.inst.ShowTipDialog(() =>
                        {
                            Application.Quit();
                        },6);
                        break;
                    case PlayerTimeState.NotEnoughTime:
                        AADialogManager.inst.ShowTipDialog(() =>
                        {
                            Application.Quit();
                        }, 9);
                        break;
                    case PlayerTimeState.Normal:
                        // Integer division gives whole minutes: for example 450 seconds left shows
                        // tip 8 with 7.
                        int time = (int)GetLastTime(DateTime.Now);
                        if(time <= 600)
                        {
                            AADialogManager.inst.ShowTipDialog(null, 8,time/60);
                        }
                        break;
                }
            }));
        }
    }
    /// <summary>
    /// 设置游戏账号
    /// </summary>
    /// <param name="account"></param>
    /// <param name="isAddiction"></param>
    /// <param name="birthday"></param>
    public void SetCurrentGameAccount(string account,bool isAddiction,string birthday)
    {
        // Only a new account triggers an immediate save; the authentication flag and birthday set
        // below reach disk on the next Save, which Update performs every few seconds.
        if (!_datas.datas.ContainsKey(account))
        {
            _datas.datas.Add(account, new AntiAddictionData());
            Save();
        }
        _currentData = _datas.datas[account];
        _currentData.hasAuthentication = isAddiction;
        _currentData.birthday = birthday;
    }

    public void SetPlayerID(string id,string birthday,DateTime dateTime)
    {
        if (_currentData != null)
        {
            _currentData.ID = id;
            _currentData.hasAuthentication = true;
            _currentData.birthday = birthday;

            // Resetting both periods to this time starts the daily time count and the monthly
            // payment total from zero.
            _currentData.loginTime = dateTime.ToString();
            _currentData.onlineTime = 0;
            _currentData.PaymentTime = dateTime.ToString();
            _currentData.paymentAmount = 0;
            Save();
        }
    }

    public bool HasRealNameAuthentication()
    {
        return _currentData != null && _currentData.hasAuthentication;
    }

    /// <summary>
    /// 获取玩家状态，返回能否游戏
    /// </summary>
    /// <param name="dateTime"></param>
    /// <returns></returns>
    public PlayerTimeState GetPlayerTimeState(DateTime dateTime)
    {
        // Without an active authenticated record, the result is NotEnoughTime, which callers treat
        // as not allowed to play.
        if (_currentData != null && _currentData.hasAuthentication)
        {
            ResetAntiAddictionData(dateTime);
            AgeStep step = GetAgeStep(dateTime);
            // Adults pass before the clock check, so only minors are blocked from 22:00 to 07:59.
            if(step >= AgeStep.Over18)
            {
                return PlayerTimeState.Normal;
            }
            if (dateTime.Hour >= 22 || dateTime.Hour < 8)
            {
                return PlayerTimeState.NotTimeInterval;
            }
            if (_currentData.onlineTime < GetNormalTime(dateTime))
            {
                return PlayerTimeState.Normal;
            }
            else
            {
                return PlayerTimeState.NotEnoughTime;
            }
        }
        return PlayerTimeState.NotEnoughTime;
    }

    /// <summary>
    /// 剩余时间
    /// </summary>
    /// <param name="dateTime"></param>
    /// <returns></returns>
    public float GetLastTime(DateTime dateTime)
    {
        if (_currentData != null && _currentData.hasAuthentication)
        {
            // Refreshing first means a new day restores the full allowance before subtracting.
            // Example: a minor with 4800 s played gets 5400 − 4800 = 600 s.
            ResetAntiAddictionData(dateTime);
            float time = GetNormalTime(dateTime) - _currentData.onlineTime;
            if(time < 0)
            {
                time = 0;
            }
            return time;
        }
        return 0;
    }


    /// <summary>
    /// 检查充值金额
    /// </summary>
    /// <param name="dateTime"></param>
    /// <param name="amount"></param>
    /// <returns></returns>
    public PaymentAmountState GetPaymentAmountState(DateTime dateTime,int amount)
    {
        if (_currentData != null && _currentData.hasAuthentication)
        {
            ResetAntiAddictionData(dateTime);
            AgeStep step = GetAgeStep(dateTime);
            if (step >= AgeStep.Over18)
            {
                return PaymentAmountState.Normal;
            }
            // A single amount is checked before the monthly total; for a child under 8 both caps
            // are 0, so any positive amount is refused.
            if(amount > GetSiglePayMax(dateTime))
            {
                return PaymentAmountState.NotSingleAmoun;
            }

            // Example for age 8 to 16: 15000 already paid plus 6000 exceeds 20000 and is refused.
            if(_currentData.paymentAmount + amount > GetMouthPayMax(dateTime))
            {
                return PaymentAmountState.NotMouthAmoun;
            }
            return PaymentAmountState.Normal;
        }
        // Without an authenticated record, every payment is refused as NotSingleAmoun.
        return PaymentAmountState.NotSingleAmoun;
    }

    public int GetPaymentAmount()
    {
        return _currentData.paymentAmount;
    }

    public void AddPaymentAmount(int amount)
    {
        if (_currentData != null)
        {
            // Only adds to the total; callers are expected to check GetPaymentAmountState first.
            _currentData.paymentAmount = _currentData.paymentAmount + amount;
            Save();
        }
    }



    /// <summary>
    /// 重置游戏时间和充值金额
    /// </summary>
    /// <param name="dateTime"></param>
    public void ResetAntiAddictionData(DateTime dateTime)
    {
        if(_currentData == null)
        {
            return;
        }

        DateTime lastTime;

        // A missing or unparseable stored time, as on a newly created record, is treated like a
        // new day.
        if (DateTime.TryParse(_currentData.loginTime, out lastTime))
        {
            if (lastTime.Date != dateTime.Date)
            {
                _currentData.onlineTime = 0;
                _currentData.loginTime = dateTime.ToString();
            }
        }
        else
        {
            _currentData.onlineTime = 0;
            _currentData.loginTime = dateTime.ToString();
        }

        if (DateTime.TryParse(_currentData.PaymentTime, out lastTime))
        {
            // Comparing year and month resets on the first check of each calendar month.
            if (lastTime.Year != dateTime.Year || lastTime.Month != dateTime.Month)
            {
                _currentData.PaymentTime = dateTime.ToString();
                _currentData.paymentAmount = 0;
            }               
        }
        else
        {
            _currentData.PaymentTime = dateTime.ToString();
            _currentData.paymentAmount = 0;
        }
    }

    public AgeStep GetAgeStep(DateTime dateTime)
    {
        if(_currentData == null)
        {
            return AgeStep.Less8;
        }
        // The birthday string comes from the server or the verification response;
        // Convert.ToDateTime parses it in the current culture.
        DateTime birthday = Convert.ToDateTime(_currentData.birthday);
        TimeSpan timespan = dateTime - birthday ;
        // Years are approximated as 365 days, for example 5840 days gives exactly 16.0 and falls
        // in Over16Less18.
        double age = timespan.TotalDays / 365;
        if (age < 8)
        {
            return AgeStep.Less8;
        }else if(age < 16)
        {
            return AgeStep.Over8Less16;
        }else if(age < 18)
        {
            return AgeStep.Over16Less18;
        }
        else
        {
            return AgeStep.Over18;
        }
    }

    /// <summary>
    /// 获取每日游戏时间
    /// </summary>
    /// <param name="dateTime"></param>
    /// <returns></returns>
    private float GetNormalTime(DateTime dateTime)
    {
        if(GetAgeStep(dateTime) < AgeStep.Over18)
        {
            // Seconds, matching onlineTime: 5400 for minors, and 86400, a whole day, for adults.
            return 5400;
        }
        return 86400;
    }

    /// <summary>
    /// 获取每月最高充值金额
    /// </summary>
    /// <param name="dateTime"></param>
    /// <returns></returns>
    private int GetMouthPayMax(DateTime dateTime)
    {
        switch (GetAgeStep(dateTime))
        {
            case AgeStep.Less8:
                return 0;
            case AgeStep.Over8Less16:
                // 200 * 100 = 20000, in the same units as the amounts passed to
                // GetPaymentAmountState.
                return 200 * 100;
            case AgeStep.Over16Less18:
                return 400 * 100;
            case AgeStep.Over18:
                return 1000000000;
            default:
                return 1000000000;
        }
    }

    /// <summary>
    /// 获取单次最高充值金额
    /// </summary>
    /// <param name="dateTime"></param>
    /// <returns></returns>
    private int GetSiglePayMax(DateTime dateTime)
    {
        switch (GetAgeStep(dateTime))
        {
            case AgeStep.Less8:
                return 0;
            case AgeStep.Over8Less16:
                // 50 * 100 = 5000 per payment for ages 8 to 16.
                return 50 * 100;
            case AgeStep.Over16Less18:
                return 100 * 100;
            case AgeStep.Over18:
                return 1000 * 100;
            default:
                return 1000 * 100;
        }
    }

    private void LoadData()
    {
        // A missing entry gives null, so an empty dictionary is created and saved at once.
        _datas = SaveData.LoadAccountData<AntiAddictionDataDic>(dataKey, null);
        if (_datas == null)
        {
            _datas = new AntiAddictionDataDic();
            SaveData.SaveAccountData(dataKey, _datas);
        }
    }

    private void Save()
    {
        if(_datas != null)
        {
            SaveData.SaveAccountData(dataKey, _datas);
        }
    }

    private void Update()
    {
        if(_currentData != null)
        {
            _delta += Time.unscaledDeltaTime;
            // Flushes roughly every three seconds, so at most about three seconds of play are lost
            // if the app stops.
            if(_delta > 3)
            {
                _currentData.onlineTime += _delta;
                _delta = 0;
                Save();
            }
        }
    }
}
