/*
 * Binds one store tile to the StoreItemData found by type and itemId in ShopManager's store lists,
 * and redraws the tile's panels each frame from that data. It grants gems, units or tech
 * fragments, either for free after a rewarded video or in exchange for gems. A first-time free
 * grant skips the video and advances the guide, and every grant shows the reward dialog and
 * reports the currency to TrackingManager.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class StoreItem : MonoBehaviour
{
    public StoreItemType type;

    [ValueDropdown("CustomAdd", IsUniqueList = true, DrawDropdownForListElements = false,
        ExcludeExistingValuesInList = true, AppendNextDrawer = true)]
    public string itemId;

    public Text nameText;
    public Text amountText;

    public GameObject pricePanel;
    public Text priceText;
    public GameObject videoPanel;
    public Text freeRemainingText;
    public GameObject cdPanel;
    public Text cdText;
    public GameObject soldOutPanel;

    public Button getButton;

    private StoreItemData _item;

    void Start()
    {
        // Find yields null when no entry matches the id, and InitWithItem then returns early on
        // every frame.
        _item = ShopManager.share.storeDatas[type].Find(x => x.id == itemId);
        if (nameText != null)
        {
            nameText.text = _item.displayName;
        }
        if (amountText != null)
        {
            amountText.text = "X" + _item.amount;
        }
    }

    private void Update()
    {
        // Redrawing every frame keeps the cooldown countdown and the free-claim state current
        // without any events.
        InitWithItem();
    }

    public void InitWithItem()
    {
        if (_item == null)
        {
            return;
        }
        
        // Each widget is optional and is skipped when it is unassigned.
        if (cdPanel != null)
        {
            cdPanel.SetActive(_item.FreeLeftTime > 0 && !_item.SoldOut);
        }

        if (cdText != null)
        {
            cdText.text = TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
        }

        if (pricePanel != null)
        {
            // The price shows only while the item costs gems and no free video claim is open;
            // otherwise the video panel takes its place.
            pricePanel.SetActive(_item.price > 0 && !_item.FreeForVideoNow);
        }
        
        if (priceText != null)
        {
            priceText.text = _item.price.ToString();
        }

        if (videoPanel != null)
        {
            videoPanel.SetActive(_item.FreeForVideoNow);
        }
        
        if (freeRemainingText != null)
        {
            freeRemainingText.gameObject.SetActive(_item.RemainingFreeTimes > 0);
            freeRemainingText.text = $"今日剩余次数{_item.RemainingFreeTimes}";
        }

        if (soldOutPanel != null)
        {
            soldOutPanel.SetActive(_item.SoldOut);
        }

        if (getButton != null)
        {
            getButton.interactable = !_item.SoldOut && !_item.InCd;
        }
    }

    private IEnumerable CustomAdd()
    {
        // Feeds the inspector dropdown with the ids of every StoreItemData in the loaded scenes
        // whose type matches this tile.
        return FindObjectsOfType<StoreItemData>().Where(x => x.type == type)
            .Select(x => new ValueDropdownItem(x.id, x.id));
    }

    public void GetForFree()
    {
        GameItem rewardItem = null;
        // Raising the count also stamps LastDateTime, which starts the item's free cooldown.
        _item.FreeTimesToday += 1;
        // A type outside these three grants nothing and passes a null item to the dialog.
        switch (type)
        {
            case StoreItemType.Gem:
                ItemManager.Gems += _item.amount;
                rewardItem = ItemManager.GemItem;
                break;
            case StoreItemType.Unit:
                ItemManager.Units += _item.amount;
                rewardItem = ItemManager.UnitItem;
                break;
            case StoreItemType.TechFragment:
                ItemManager.TechFragments += _item.amount;
                rewardItem = ItemManager.TechFragmentsItem;
                break;
        }
        DialogManager.Inst.ShowGetItemDialog(rewardItem, _item.amount);
        TrackingManager.GetInstance().GetCurrency(type.ToString(), "Free For Video", _item.amount);
    }

    public void GetButtonClick()
    {
        // The first claim of a free-for-video item is granted without an ad and also calls
        // GuideManager's Guide.
        if (_item.FreeForVideo&&_item.FirstToGet)
        {
            _item.FirstToGet = false;
            GetForFree();
            GuideManager.inst.Guide();
            return;
        }
        
        if (_item.FreeForVideoNow)
        {
            AdManager.GetInstance().ShowVideo("免费钻石", GetForFree);
        }
        else
        {
            // With a price of 50 and a balance of 40 gems, the tip shows and nothing is spent.
            if (ItemManager.Gems < _item.price)
            {
                TipManager.GetInst().ShowTip("钻石不足！");
                return;
            }
            
            // The paid path leaves the free count and the cooldown untouched.
            ItemManager.Gems -= _item.price;
            TrackingManager.GetInstance().CostCurrency(ConsumableItemType.Gem.ToString(), "Buy items " + type.ToString(), _item.price);
            GameItem rewardItem = null;
            switch (type)
            {
                // For a gem pack bought with gems, the net change is the amount minus the price,
                // for example 120 − 100 = 20.
                case StoreItemType.Gem:
                    ItemManager.Gems += _item.amount;
                    rewardItem = ItemManager.GemItem;
                    break;
                case StoreItemType.Unit:
                    ItemManager.Units += _item.amount;
                    rewardItem = ItemManager.UnitItem;
                    break;
                case StoreItemType.TechFragment:
                    ItemManager.TechFragments += _item.amount;
                    rewardItem = ItemManager.TechFragmentsItem;
                    break;
            }
            DialogManager.Inst.ShowGetItemDialog(rewardItem, _item.amount);
            TrackingManager.GetInstance().GetCurrency(type.ToString(), "Get from store", _item.amount);
        }
    }
}
