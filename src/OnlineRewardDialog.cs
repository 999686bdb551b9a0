/*
 * Dialog that shows online playtime progress every frame and claims online rewards in tier order.
 * Update redraws the timer, button label, tier tags and progress bar from RewardManager state.
 * GetBtnClick claims through RewardManager.GetOnlineReward, then either credits the item or opens
 * it as a chest. When nothing is claimable, the button closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineRewardDialog : DialogBase
{
    public Text buttonText;
    public Text onlineTimeText;
    public Image processBar;
    public Image[] tags;
    public Sprite tagSprite1;
    public Sprite tagSprite2;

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
    
    void Update()
    {
        if (onlineTimeText != null)
        {
            onlineTimeText.text = TimeManager.ConvertSecondsToHms((int)TimeManager.OnlineTime);
        }

        if (buttonText != null)
        {
            if (RewardManager.inst.CanGetOnlineReward())
            {
                buttonText.text = "领 取";
            }
            else
            {
                // With nothing claimable, the label distinguishes all tiers already claimed from
                // tiers still waiting on play time.
                buttonText.text = RewardManager.inst.OnlineData.IsGetAll ? "已领取" : "再玩一会";
            }
        }
        
        // tags[i] is paired with OnlineRewards[i], so there must be no more tags than configured
        // tiers.
        for (var i = 0; i < tags.Length; i++)
        {
            tags[i].sprite =
                RewardManager.inst.OnlineRewards[i].IsAvailable ? tagSprite2 : tagSprite1;
        }
        
        // The bar runs from the first tier to the last. With 5 tiers and 3 reached, (3-1)/(5-1)
        // gives 0.5. With none reached the value is negative, which Image clamps to 0.
        processBar.fillAmount = (1f * (GetAvailableCount()-1)) / (RewardManager.inst.OnlineRewards.Count-1);
    }
    
    public void CloseBtnClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void GetBtnClick()
    {
        SoundManager.PlayButton();
        if (RewardManager.inst.CanGetOnlineReward())
        {
            var data = RewardManager.inst.GetOnlineReward();
            if (data != null)
            {
                var item = ItemManager.Instance.GetItem(data.itemId);
                if (item != null)
                {
                    // Chests are opened by DialogManager instead of being added to Amount here.
                    if (item.itemType != ItemType.Chest)
                    {
                        DialogManager.Inst.ShowGetItemDialog(item, data.count);
                        item.Amount += data.count;
                    }
                    else
                    {
                        DialogManager.Inst.OpenChest(data.itemId);
                    }
                }
            }
        }
        else
        {
            Close();
        }
    }
}
