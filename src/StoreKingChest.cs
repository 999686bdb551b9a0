/*
 * Drives the king chest tile. Below the chest's unlock stage only the price and the lock tag show.
 * Once the chest is unlocked, a free video claim opens it after an ad, while any other click pays
 * its gem price.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreKingChest : MonoBehaviour
{
    public Button getButton;
    public GameObject videoTag;
    public GameObject unlockLevelTag;
    public Text priceText;
    public Text cdText;

    private ChestItem _item;
    
    private void Start()
    {
        _item = ItemManager.Instance.Chests[ChestType.King];
        getButton.onClick.AddListener(GetButtonClick);
    }

    private void Update()
    {
        // Update recomputes every marker on each frame from the best stage and the chest state.
        unlockLevelTag.SetActive(UserDataManager.BestStage < _item.freeUnlockLevel);
        videoTag.SetActive(UserDataManager.BestStage >= _item.freeUnlockLevel&&_item.FreeForVideoNow);
        cdText.transform.parent.gameObject.SetActive(_item.InCd&&UserDataManager.BestStage >= _item.freeUnlockLevel);
        cdText.text = TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
        priceText.transform.parent.gameObject.SetActive(
            UserDataManager.BestStage < _item.freeUnlockLevel||_item.InCd);
        priceText.text = _item.price.ToString();
    }

    public void GetButtonClick()
    {
        // The free path needs both conditions, so a click on a locked chest always goes to the gem
        // purchase.
        if (_item.FreeForVideoNow && UserDataManager.BestStage >= _item.freeUnlockLevel)
        {
            AdManager.GetInstance().ShowVideo("至尊宝箱", () =>
            {
                _item.FreeTimesToday += 1;
                DialogManager.Inst.OpenChest(ChestType.King);
            });
        }
        else
        {
            // The balance is checked before anything is deducted, so a short balance only shows a
            // tip.
            if (ItemManager.Gems < _item.price)
            {
                TipManager.GetInst().ShowTip("钻石不足！");
                return;
            }
            
            ItemManager.Gems -= _item.price;
            TrackingManager.GetInstance().CostCurrency(ConsumableItemType.Gem.ToString(), "Buy Chest " + ChestType.King, _item.price);
            DialogManager.Inst.OpenChest(ChestType.King);
            print("buy chest:" + _item.type + " success!");
        }
    }
}
