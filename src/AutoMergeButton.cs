/*
 * Runs the auto-merge button, using the same pattern as the auto-buy button but reading
 * tsAutoMerge and the autoMergeStage unlock stage. Update is throttled to one refresh per second
 * of scaled time. It sets whether the button can be clicked, hides the countdown at zero and turns
 * it red in the last 30 seconds. When a positive countdown reaches zero, it shows an end tip and a
 * video dialog that offers extended time. Writing _timer = 1 after any change forces an immediate
 * refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoMergeButton : MonoBehaviour
{
    public Text cdText;
    public Text unlockLabel;
    private Button _button;

    void OnEnable()
    {
        // Tied to enable and disable so the handler is registered only while the button is active.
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
        unlockLabel.text = string.Format("{0}关解锁", GameConfig.Instance.autoMergeStage);
    }

    float _timer = 1;
    /// <summary>
    /// True at start, so no end dialog is shown unless a running countdown has been observed first.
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
        var dtSecond = TimeManager.Inst.tsAutoMerge.RemainingTime;
        // Clickable only when the timer is empty and the feature is unlocked.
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

        // Runs on the first refresh after the remaining time drops to zero, then stays quiet until
        // time is added again.
        if (!_showEnd && dtSecond <= 0)
        {
            _showEnd = true;
            TipManager.GetInst().ShowTip("自动合并已结束！");
            ShowVideoDialog();
        }
    }

    bool IsOpen()
    {
        // With unlock stage 3: best stage 4 is open, best stage 3 is open only once stage mode
        // IsStart, and best stage 2 is closed.
        if (GameConfig.Instance.autoMergeStage < UserDataManager.BestStage)
        {
            return true;
        }
        if (GameConfig.Instance.autoMergeStage == UserDataManager.BestStage)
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
        string msg = $"<color=#ffff00>自动合并</color>时间已结束,是否继续体验？(当前可额外<color=#ffff00>+{GameConfig.Instance.am.bonusDt / 60}分钟</color>)";
        string btn = $"+{(GameConfig.Instance.am.singleDt + GameConfig.Instance.am.bonusDt) / 60}分钟";
        DialogManager.Inst.ShowVideoDialog("自动合并", msg, btn, "自动合并Pro", () =>
        {
            // Grants singleDt plus bonusDt from the dialog, then forces a refresh so the countdown
            // appears at once.
            TimeManager.Inst.AddAutoMergeTime(GameConfig.Instance.am.singleDt + GameConfig.Instance.am.bonusDt);
            _timer = 1;
        });
    }

    private void Click()
    {
        SoundManager.PlayButton();
        GuideManager.inst.Guide(GuideType.AutoMerge, 1);
        // The first use grants firstFreeDt with no video; later uses grant singleDt after a video.
        if (UserDataManager.FirstAutoMerge)
        {
            TimeManager.Inst.AddAutoMergeTime(GameConfig.Instance.am.firstFreeDt);
            UserDataManager.FirstAutoMerge = false;
            _timer = 1;
        }
        else
        {
            AdManager.GetInstance().ShowVideo("自动合并", () =>
            {
                TimeManager.Inst.AddAutoMergeTime(GameConfig.Instance.am.singleDt);
                _timer = 1;
            });
        }
    }
}
