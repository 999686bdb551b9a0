/*
 * Read-only version of OnlineRewardDialog's progress display, with no claim button. Each frame it
 * redraws the online timer and switches each tier tag to tagSprite2 once that tier's time is
 * reached. It sets the progress bar to (reached tiers - 1) / (tiers - 1), so 1 of 4 tiers shows an
 * empty bar and 4 of 4 a full one.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineRewardPanel : MonoBehaviour
{
    public Text onlineTimeText;
    public Image processBar;
    public Image[] tags;
    public Sprite tagSprite1;
    public Sprite tagSprite2;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private int GetAvailableCount()
    {
        var count = 0;
        foreach (var onlineReward in RewardManager.inst.OnlineRewards)
        {
            if (onlineReward.IsAvailable)
            {
                count++;
            }
        }
        return count;
    }

    // Update is called once per frame
    void Update()
    {
        if (onlineTimeText != null)
        {
            onlineTimeText.text = TimeManager.ConvertSecondsToHms((int)TimeManager.OnlineTime);
        }
        
        // tags[i] is matched with OnlineRewards[i], so there must be no more tags than tiers.
        for (var i = 0; i < tags.Length; i++)
        {
            tags[i].sprite =
                RewardManager.inst.OnlineRewards[i].IsAvailable ? tagSprite2 : tagSprite1;
        }
        
        processBar.fillAmount = (1f * (GetAvailableCount()-1)) / (RewardManager.inst.OnlineRewards.Count-1);
    }
}
