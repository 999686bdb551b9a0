/*
 * Runs the auto-buy button: once per second of scaled time it refreshes whether the button can be
 * clicked, the unlock label and the countdown from the auto-buy timer. Clicks add auto-buy time,
 * either as a one-time free grant or after a rewarded video. Setting _timer to 1 makes the next
 * Update refresh at once; this happens on game start and after each grant. _showEnd works with the
 * remaining time to catch the moment the countdown reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoBuyButton : MonoBehaviour
{
    public Text cdText;
    public Text unlockLabel;
    private Button _button;

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means a disabled button gets no
        // game-start callbacks.
        GameManager.StartEvent += OnGameStart;
    }

    void OnDisable()
    {
        GameManager.StartEvent -= OnGameStart;
    }

    private void OnGameStart()
    {
        _timer = 1f;
    }

    void Start()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(Click);
        unlockLabel.text = string.Format("{0}关解锁", GameConfig.Instance.autoBuyStage);
    }

    /// <summary>
    /// Starting at 1 makes the first Update refresh immediately instead of a second later.
    /// </summary>
    float _timer = 1;
    /// <summary>
    /// Starts true so a timer already at zero on load raises no end message; it fires only after a
    /// positive remaining time has been seen.
    /// </summary>
    private bool _showEnd = true;

    void Update()
    {
        _timer += Time.deltaTime;
        if (_timer < 1f)
        {
            return;
        }
        _timer = 0;
        bool isOpen = IsOpen();
        var dtSecond = TimeManager.Inst.tsAutoBuy.RemainingTime;
        // The button is clickable only while no time remains and the feature is open, so time
        // cannot be added while a run is active.
        _button.interactable = dtSecond == 0 && isOpen;
        unlockLabel.gameObject.SetActive(!isOpen);
        cdText.text = TimeManager.ConvertSecondsToHmsTimeString(dtSecond);
        cdText.color = dtSecond <= 30 ? Color.red : Color.white;
        cdText.gameObject.SetActive(dtSecond > 0);

        // 有时间则将_showEnd设置为false
        if (dtSecond > 0)
        {
            _showEnd = false;
        }

        // Example: remaining 1 on one tick and 0 on the next shows the tip and dialog once; later
        // ticks find _showEnd true and skip it.
        if (!_showEnd && dtSecond <= 0)
        {
            _showEnd = true;
            TipManager.GetInst().ShowTip("自动购买已结束！");
            ShowVideoDialog();
        }
    }

    bool IsOpen()
    {
        // Open when the best stage is past the unlock stage, or equal to it while stage mode has
        // started; for an unlock stage of 5, best 6 is open and best 4 is closed.
        if (GameConfig.Instance.autoBuyStage < UserDataManager.BestStage)
        {
            return true;
        }
        if (GameConfig.Instance.autoBuyStage == UserDataManager.BestStage)
        {
            if (StageModeController.inst.IsStart)
            {
                return true;
            }
        }
        return false;
    }

    private void ShowVideoDialog()
    {
        string msg = $"<color=#ffff00>自动购买</color>时间已结束,是否继续体验？(当前可额外<color=#ffff00>+{GameConfig.Instance.am.bonusDt / 60}分钟</color>)";
        // The dialog offers singleDt plus bonusDt, more than the plain click's singleDt; both are
        // divided by 60 for display as minutes.
        string btn = $"+{(GameConfig.Instance.am.singleDt + GameConfig.Instance.am.bonusDt) / 60}分钟";
        DialogManager.Inst.ShowVideoDialog("自动购买", msg, btn, "自动购买Pro", () =>
        {
            TimeManager.Inst.AddAutoBuyTime(GameConfig.Instance.am.singleDt + GameConfig.Instance.am.bonusDt);
            _timer = 1;
        });
    }

    private void Click()
    {
        SoundManager.PlayButton();
        GuideManager.inst.FinishGuide(GuideType.AutoMerge);
        // The first click is free, and clearing the flag routes every later click through a video.
        if (UserDataManager.FirstAutoBuy)
        {
            TimeManager.Inst.AddAutoBuyTime(GameConfig.Instance.am.firstFreeDt);
            UserDataManager.FirstAutoBuy = false;
            _timer = 1;
        }
        else
        {
            AdManager.GetInstance().ShowVideo("自动购买", () =>
            {
                TimeManager.Inst.AddAutoBuyTime(GameConfig.Instance.am.singleDt);
                _timer = 1;
            });
        }
    }
}
