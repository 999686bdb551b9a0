/*
 * Runs the double-income boost panel. Clicking plays a video ad, and when it completes the boost
 * end time is pushed later by dtSingle, never beyond dtMax from now. A once-per-second refresh
 * shows the remaining time, the button availability, the progress tags and the fill bar. Each
 * extension advances a shared progress counter, which pays bonus gems and resets at the configured
 * threshold.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DoubleIncomeDialog : DialogBase
{
    public Text durationText;
    public Button videoButton;
    public Text btnText;
    public Text bonusText;
    public Slider processBar;
    public GameObject[] tags;
    public GameObject[] countTags;
    public Image processImage;
    public GameObject effect1;
    public GameObject effect2;

    private DoubleModuleCfg _cfg;
    private float _timer = 1;

    // Use this for initialization
    void Start()
    {
        base.Start();
        _cfg = GameConfig.Instance.dm;
        var h = _cfg.dtSingle / 3600;
        var m = _cfg.dtSingle / 60;
        // Whole hours are shown if dtSingle is at least 3600, whole minutes if at least 60,
        // otherwise seconds. Integer division drops the remainder.
        btnText.text = "+" + ( h > 0 ? $"{h}小时" : m > 0 ? $"{m}分钟" : $"{_cfg.dtSingle}秒" );
    }

    // Update is called once per frame
    void Update()
    {
        // The timer moves toward 1 in unscaled time and starts at 1, so the view refreshes on the
        // first frame and then about once a second, even while paused.
        _timer = Mathf.MoveTowards( _timer, 1, Time.unscaledDeltaTime );
        if ( _timer < 1 )
        {
            return;
        }
        _timer = 0;

        durationText.text = TimeManager.ConvertSecondsToHms(TimeManager.Inst.tsDoubleIncome.RemainingTime);
        // The ad button is enabled only while the remaining time plus one step stays within dtMax.
        videoButton.interactable = TimeManager.Inst.tsDoubleIncome.RemainingTime + _cfg.dtSingle <= _cfg.dtMax;
        bonusText.text = "+" + _cfg.gemBonus;

        processBar.value = UserDataManager.DoubleIncomeProcess;
        for (int i = 0; i < UserDataManager.DoubleIncomeProcess; ++i)
        {
            tags[i].gameObject.SetActive(true);
        }
        for (int i = UserDataManager.DoubleIncomeProcess; i < tags.Length; ++i)
        {
            tags[i].gameObject.SetActive(false);
        }

        effect1.SetActive( TimeManager.Inst.tsDoubleIncome.RemainingTime > 0 );
        processImage.fillAmount = 1f * TimeManager.Inst.tsDoubleIncome.RemainingTime / _cfg.dtMax;
    }

    public void Click()
    {
        // Unlike the double-damage panel, there is no free first use here and no button sound.
        // Every extension goes through the ad, and only when the capped end time fits.
        if ( (GetAddTime() - DateTime.Now).TotalSeconds > _cfg.dtMax )
        {
            return;
        }
        AdManager.GetInstance().ShowVideo("收益 x2", delegate
        {
            AddTime( GetAddTime() );
        });
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    /// <summary>
    /// The step is counted from the later of the stored end time and now, so an expired boost
    /// restarts from the present.
    /// </summary>
    private DateTime GetAddTime()
    {
        var endTime = TimeManager.Inst.tsDoubleIncome.EndTime;
        if (endTime < DateTime.Now)
        {
            endTime = DateTime.Now;
        }
        return endTime.AddSeconds(_cfg.dtSingle);
    }

    /// <summary>
    /// Sets the timer to 1 so the change shows on the next frame. At bonusVt extensions, the
    /// progress resets to 0 and gemBonus gems are added.
    /// </summary>
    public void AddTime( DateTime endTime )
    {
        _timer = 1;
        effect2.SetActive( true );
        TimeManager.Inst.tsDoubleIncome.EndTime = endTime;

        var process = UserDataManager.DoubleIncomeProcess;
        ++process;
        if ( process >= _cfg.bonusVt )
        {
            process = 0;
            ItemManager.Gems += _cfg.gemBonus;
            DialogManager.Inst.ShowGetItemDialog( ItemManager.GemItem, _cfg.gemBonus );
        }
        UserDataManager.DoubleIncomeProcess = process;
    }
}
