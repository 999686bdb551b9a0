/*
 * Runs a panel where the player extends a timed double-damage boost by a fixed step from config,
 * usually by watching a video ad; the first extension is free. Once a second, Update refreshes the
 * remaining time, the progress tags and the fill bar from TimeManager and UserDataManager. Every
 * extension adds one to a progress counter, and reaching the configured threshold grants bonus
 * gems and resets the counter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DoubleDamageDialog : DialogBase
{
    public Text durationText;
    public Button videoButton;
    public GameObject closeButton;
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

    void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
        _cfg = GameConfig.Instance.dm;
        // Integer division picks the largest whole unit. With dtSingle 5400, h is 1 and the label
        // reads one hour. With 600, h is 0 and m is 10, so it reads ten minutes. Below 60 it shows
        // seconds.
        var h = _cfg.dtSingle / 3600;
        var m = _cfg.dtSingle / 60;
        btnText.text = "+" + (h > 0 ? $"{h}小时" : m > 0 ? $"{m}分钟" : $"{_cfg.dtSingle}秒");
    }

    // Update is called once per frame
    void Update()
    {
        // Unscaled time keeps the refresh running while the game is paused. The timer starts at 1,
        // so the first frame refreshes at once, and then about once per second.
        _timer = Mathf.MoveTowards( _timer, 1, Time.unscaledDeltaTime );
        if ( _timer < 1 )
        {
            return;
        }
        _timer = 0;

        durationText.text = TimeManager.ConvertSecondsToHms( TimeManager.Inst.tsDoubleDamage.RemainingTime );
        // Disables the ad button when one more step would pass the cap. For example, with dtSingle
        // 1800 and dtMax 7200, 5400 seconds left gives 7200 and is still allowed, while 6000 left
        // gives 7800 and is blocked.
        videoButton.interactable = TimeManager.Inst.tsDoubleDamage.RemainingTime + _cfg.dtSingle <= _cfg.dtMax;
        bonusText.text = "+" + _cfg.gemBonus;

        processBar.value = UserDataManager.DoubleDamageProcess;
        for ( int i = 0; i < UserDataManager.DoubleDamageProcess; ++i )
        {
            tags[i].gameObject.SetActive( true );
        }
        for ( int i = UserDataManager.DoubleDamageProcess; i < tags.Length; ++i )
        {
            tags[i].gameObject.SetActive( false );
        }

        effect1.SetActive( TimeManager.Inst.tsDoubleDamage.RemainingTime > 0 );
        // Shows the remaining time as a fraction of the cap. For example, 3600 of 7200 seconds
        // fills half of the image.
        processImage.fillAmount = 1f * TimeManager.Inst.tsDoubleDamage.RemainingTime / _cfg.dtMax;
    }

    public void Click()
    {
        SoundManager.PlayButton();

        GuideManager.inst.Guide();
        // Applies the same cap as the button, measured from now to the extended end time, so a
        // click that would exceed dtMax does nothing.
        if ((GetAddTime() - DateTime.Now).TotalSeconds > _cfg.dtMax)
        {
            return;
        }

        // The first extension skips the ad, and the flag is cleared so later ones require a video.
        if (UserDataManager.FirstTimeDoubleDamage)
        {
            AddTime(GetAddTime());
            UserDataManager.FirstTimeDoubleDamage = false;
            return;
        }

        AdManager.GetInstance().ShowVideo("攻击 x2", delegate
        {
            AddTime(GetAddTime());
        });
    }

    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        CloseDialog(GuideManager.inst.Guide);
    }

    /// <summary>
    /// An expired boost is extended from now rather than from its old end, so time that has already
    /// passed is never counted toward the new end.
    /// </summary>
    private DateTime GetAddTime()
    {
        var endTime = TimeManager.Inst.tsDoubleDamage.EndTime;
        if ( endTime < DateTime.Now )
        {
            endTime = DateTime.Now;
        }
        return endTime.AddSeconds( _cfg.dtSingle );
    }

    private void AddTime( DateTime endTime )
    {
        // Forcing the timer to 1 makes the next Update redraw the new time and progress at once.
        _timer = 1;
        effect2.SetActive( true );
        TimeManager.Inst.tsDoubleDamage.EndTime = endTime;

        var process = UserDataManager.DoubleDamageProcess;
        ++process;
        // For example, with bonusVt 3 and progress at 2, this extension reaches 3. The counter
        // resets to 0 and gemBonus gems are granted, with a get-item dialog.
        if ( process >= _cfg.bonusVt )
        {
            process = 0;
            ItemManager.Gems += _cfg.gemBonus;
            DialogManager.Inst.ShowGetItemDialog( ItemManager.GemItem, _cfg.gemBonus );
        }
        UserDataManager.DoubleDamageProcess = process;
    }
}
