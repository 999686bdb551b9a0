/*
 * Shows how many stages remain before the current stage reward disappears, and opens its panel on
 * click.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageRewardButton : MonoBehaviour
{
    public Text tipText;

    private StageReward _reward;

    private void OnEnable()
    {
        // The reward is captured once per enable; the countdown text uses that copy.
        _reward = RewardManager.inst.GetCurrentStageReward();
    }

    void Update()
    {
        if (_reward != null)
        {
            // With stageTo 20 and current stage 17, the text shows 3.
            tipText.text = $"{_reward.stageTo - UserDataManager.CurrentStage}关后消失";
        }
    }

    public void Click()
    {
        SoundManager.PlayButton();
        // The click fetches the current reward again rather than using the cached one.
        DialogManager.Inst.ShowStageRewardPanel(RewardManager.inst.GetCurrentStageReward());
    }
}
