/*
 * One chest offer in the store, redrawn every frame from the chest item chosen by type. Each
 * optional UI part is null-checked, so a prefab may leave any of them out. The video badge shows
 * while a free claim is available. The price shows when no free claim is open or the chest's free
 * unlock stage is above the best stage. The cooldown shows while a wait remains. A click gives the
 * first free open without a video, then video-backed free opens, then gem purchases.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreChest : MonoBehaviour {
    public ChestType type;
    public Image chestImage;
    public Text nameText;
    public Text descText;
    public GameObject pricePanel;
    public Text priceText;
    public GameObject videoPanel;
    public Text freeRemainingText;
    public GameObject cdPanel;
    public Text cdText;
    public GameObject soldOutPanel;
    public Button getButton;
    public GameObject freeLevelText;

    ChestItem _item;

    private void Start() {
        _item = ItemManager.Instance.Chests[type];

        if(nameText != null) {
            nameText.text = _item.name;
        }
        if(descText != null) {
            descText.text = _item.description;
        }
    }

    void Update() {
        InitWithItem();
    }

    public void InitWithItem() {
        if(_item == null) {
            return;
        }

        if(priceText != null) {
            priceText.text = _item.price.ToString();
        }
        if(videoPanel != null) {
            videoPanel.SetActive(_item.FreeForVideoNow);
        }
        if(freeRemainingText != null) {
            freeRemainingText.gameObject.SetActive(!_item.SoldOut);
            freeRemainingText.text = "今日剩余次数" + _item.RemainingFreeTimes;
        }
        if(soldOutPanel != null) {
            soldOutPanel.SetActive(_item.SoldOut);
        }
        if(getButton != null) {
            getButton.interactable = !_item.SoldOut && !_item.InCd;
        }
        if(freeLevelText != null) {
            // Shown while the free claim is locked by stage, as the price and cooldown checks use.
            freeLevelText.SetActive(_item.freeUnlockLevel > UserDataManager.BestStage);
        }
        if(pricePanel != null) {
            // Shown only for chests that cost gems, and hidden while a video claim is both
            // available and unlocked. Example: price 100, free claim available, freeUnlockLevel 5
            // at best stage 3: the free path is stage-locked, so the price still shows.
            pricePanel.SetActive(_item.price > 0 && (!_item.FreeForVideoNow || _item.freeUnlockLevel > UserDataManager.BestStage));
        }
        if(cdPanel != null) {
            // The cooldown hides once the chest is sold out or while its free claim is
            // stage-locked.
            cdPanel.SetActive(_item.FreeLeftTime > 0 && !_item.SoldOut && !(_item.freeUnlockLevel > UserDataManager.BestStage));
        }
        if(cdText != null) {
            cdText.text = TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
        }
    }

    public void GetButtonClick() {
        // 首次免费
        if(_item.freeForVideo && _item.FirstToGet) {
            _item.FirstToGet = false;
            DialogManager.Inst.OpenChest(type);
            GuideManager.inst.FinishGuide(GuideType.FreeRewards);
        } else if(_item.FreeForVideoNow) {// 有免费
            // Both the count and the opening happen inside the video callback.
            AdManager.GetInstance().ShowVideo("开宝箱:" + type, () => {
                _item.FreeTimesToday ++;
                DialogManager.Inst.OpenChest(type);
            });
        } else { // 购买
            bool isEnough = false;
            // Gems are deducted before the chest opens. With too few gems, nothing is spent or
            // opened, and only a console message is printed.
            if(ItemManager.Gems >= _item.price) {
                isEnough = true;
                ItemManager.Gems -= _item.price;
                TrackingManager.GetInstance().CostCurrency(ConsumableItemType.Gem.ToString(), "Buy Chest " + type, _item.price);
            }
            if(isEnough) {
                DialogManager.Inst.OpenChest(type);
            } else {
                print("buy chest \"" + _item.type + "\" not enough gems!");
            }
        }
    }
}
