/*
 * Drives the double-income button, refreshing its lock state and countdown about once per second
 * of unscaled time. The click handler is MainPanel.inst.DoubleIncomeClick. The one-shot tip is
 * shown once each time a running countdown reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class EarningX2Button : MonoBehaviour
{
    public Text cdText;
    public Text unlockLabel;
    private Button _button;
    
    /// <summary>
    /// Starting at 1 makes the first Update refresh immediately.
    /// </summary>
    private float _timer = 1f;
    private bool _showEnd = true;
    
    private void Start()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(MainPanel.inst.DoubleIncomeClick);
        unlockLabel.text = $"{GameConfig.Instance.doubleStage}关解锁";
    }

    void Update()
    {
        // Unscaled time keeps the countdown refreshing even when the game's time scale is zero.
        _timer += Time.unscaledDeltaTime;
        if (_timer < 1f)
        {
            return;
        }

        _timer = 0f;
        var isOpen = UserDataManager.BestStage >= GameConfig.Instance.doubleStage;
        _button.interactable = isOpen;
        unlockLabel.gameObject.SetActive(!isOpen);
        var remainTime = TimeManager.Inst.tsDoubleIncome.RemainingTime;
        cdText.text = TimeManager.ConvertSecondsToHmsTimeString(remainTime);
        // Above 30 seconds the text is green; 30 or fewer is red.
        cdText.color = remainTime > 30 ? Color.green : Color.red;            
        cdText.transform.parent.gameObject.SetActive(remainTime > 0);
        
        if (remainTime > 0)
        {
            // A positive remaining time arms the end tip; since _showEnd starts true, no tip fires
            // at launch when nothing is running.
            _showEnd = false;
        }
        
        if (!_showEnd && remainTime <= 0)
        {
            _showEnd = true;
            TipManager.GetInst().ShowTip("双倍收益已结束！");
        }
    }
}
