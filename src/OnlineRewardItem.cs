/*
 * One online-reward tier slot, tied to its tier by its position among its siblings. On enable, and
 * whenever RewardManager resets the day's online rewards, it reloads the tier and the day's rolled
 * item to refresh the icon and count. Update recolours the status text each frame, and Click
 * claims this slot's tier directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineRewardItem : MonoBehaviour
{
    public Image itemImage;
    public Text numText;
    public Text statusText;
    public GameObject anim;

    private OnlineReward _onlineReward;

    private void OnEnable()
    {
        RewardManager.OnlineRewardUpdateEvent += OnRewardUpdateEvent;
        OnRewardUpdateEvent();
    }
    
    private void OnDisable()
    {
        RewardManager.OnlineRewardUpdateEvent -= OnRewardUpdateEvent;
    }

    void Update()
    {
        if (_onlineReward != null && statusText != null)
        {
            statusText.color = _onlineReward.CanGet ? Color.yellow : Color.white;
            // Three states: claimable; reached but already claimed; or not yet reached, shown as
            // whole minutes, so 150 seconds shows 2.
            statusText.text = _onlineReward.CanGet ? "可领取" : _onlineReward.IsAvailable ? "已领取" : _onlineReward.time/60 + "分钟";
            anim.SetActive(_onlineReward.CanGet);
        }
    }

    void OnRewardUpdateEvent()
    {
        // Sibling order must match the order of RewardManager.inst.OnlineRewards and
        // OnlineData.items.
        var idx = transform.GetSiblingIndex();
        _onlineReward = RewardManager.inst.OnlineRewards[idx];
        
        var data = RewardManager.inst.OnlineData.items[idx];
        var item = ItemManager.Instance.GetItem(data.itemId);
        if (item)
        {
            if (itemImage != null)
            {
                itemImage.sprite = item.icon;
            }
        
            if (numText != null)
            {
                numText.text = "X" + data.count.ToString("N0");
            }
        }
    }

    public void Click()
    {
        // _onlineReward is assigned in OnEnable, so Click relies on the slot having been enabled.
        if (!_onlineReward.CanGet)
            return;
        
        SoundManager.PlayButton();
        
        var data = RewardManager.inst.OnlineData.items[_onlineReward.idx];
        if (data != null)
        {
            // Sets the flag directly rather than through GetOnlineReward, so acquiredIdx does not
            // move. The dialog's claim path then passes over this tier, because it looks for the
            // first unclaimed one.
            data.isGet = true;
            
            var item = ItemManager.Instance.GetItem(data.itemId);
            if (item != null)
            {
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
}
