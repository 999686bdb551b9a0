/*
 * Runs the double-damage button: the click goes to MainPanel, and once per second it refreshes the
 * lock state and the remaining double-damage time. Unlike the auto buttons, whether it can be
 * clicked depends only on the unlock stage, not on the countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageX2Button : MonoBehaviour
{
    public Text cdText;
    public Text unlockLabel;

    private Button _button;

    // Start is called before the first frame update
    void Start()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(MainPanel.inst.DoubleDamageClick);
        unlockLabel.text = string.Format("{0}关解锁", GameConfig.Instance.doubleStage);
    }

    float _timer = 1;
    private bool _showEnd = true;

    void Update()
    {
        // Unscaled time keeps the refresh going even when Time.timeScale is changed.
        _timer += Time.unscaledDeltaTime;
        if (_timer < 1f)
        {
            return;
        }
        _timer = 0;
        bool isOpen = UserDataManager.BestStage >= GameConfig.Instance.doubleStage;
        _button.interactable = isOpen;
        unlockLabel.gameObject.SetActive(!isOpen);
        var dtSecond = TimeManager.Inst.tsDoubleDamage.RemainingTime;
        cdText.text = TimeManager.ConvertSecondsToHmsTimeString(dtSecond);
        cdText.color = dtSecond <= 30 ? Color.red : Color.green;
        // Hides the countdown's parent container, not just the text.
        cdText.transform.parent.gameObject.SetActive(dtSecond > 0);


        // 有时间则将_showEnd设置为false
        if (dtSecond > 0)
        {
            _showEnd = false;
        }

        // Shows the end tip once when a positive countdown reaches zero.
        if (!_showEnd && dtSecond <= 0)
        {
            _showEnd = true;
            TipManager.GetInst().ShowTip("双倍攻击已结束！");
        }
    }
}
