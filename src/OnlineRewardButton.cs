/*
 * Keeps the online-reward button's lock state and claim tag in step with RewardManager. It
 * refreshes about once per second of unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineRewardButton : MonoBehaviour
{
    public GameObject tag;
    public Text unlockLabel;
    private Button _button;
    
    private float _timer = 1f;

    private void Start()
    {
        _button = GetComponent<Button>();
        
        unlockLabel.text = $"{GameConfig.Instance.onlineRewardStage}关解锁";
        tag.SetActive(false);
    }

    void Update()
    {
        // MoveTowards caps the timer at 1, so starting at 1 refreshes on the first frame, and each
        // reset to 0 waits about one second.
        _timer = Mathf.MoveTowards(_timer, 1f, Time.unscaledDeltaTime);
        if (_timer < 1f)
        {
            return;
        }

        _timer = 0f;
        
        _button.interactable = RewardManager.inst.OnlineUnlocked;
        unlockLabel.gameObject.SetActive(!RewardManager.inst.OnlineUnlocked);
        // The tag appears only when the feature is unlocked and a reward can be claimed.
        tag.SetActive(RewardManager.inst.OnlineUnlocked && RewardManager.inst.CanGetOnlineReward());
    }
}
