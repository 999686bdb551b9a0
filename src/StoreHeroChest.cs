/*
 * Drives the classic chest tile in the store. Update redraws the video, remaining-count, cooldown,
 * sold-out and lock markers from the shared ChestItem. A click made while a free video claim is
 * available plays an ad, counts the claim and opens the chest.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreHeroChest : MonoBehaviour
{
    public Button getButton;
    public Text remainingTimesText;
    public Text cdText;
    public GameObject videoTag;
    public GameObject soldOutTag;
    public Text lockedText;

    private ChestItem _item;
    private float _timer = 1;

    private void Start()
    {
        _item = ItemManager.Instance.Chests[ChestType.Classic];
        getButton.onClick.AddListener(GetButtonClick);
        lockedText.text = $"{_item.freeUnlockLevel}关开启";
    }

    private void Update()
    {
        _timer = Mathf.MoveTowards(_timer, 1, Time.unscaledDeltaTime);
        if (_timer < 1)
        {
            return;
        }
        // The video tag also stays visible while the chest is still locked by stage progress.
        videoTag.gameObject.SetActive(_item.FreeForVideoNow|| 
            UserDataManager.BestStage < _item.freeUnlockLevel);
        
        if (remainingTimesText != null)
        {
            remainingTimesText.gameObject.SetActive(_item.RemainingFreeTimes > 0);
            remainingTimesText.text = $"今日剩余次数{_item.RemainingFreeTimes}";
        }
        cdText.gameObject.SetActive(_item.FreeLeftTime > 0&&!_item.SoldOut);
        cdText.text = TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
        soldOutTag.SetActive(_item.SoldOut);
        getButton.interactable = !_item.SoldOut && !_item.InCd;
        lockedText.transform.parent.gameObject.SetActive(UserDataManager.BestStage < _item.freeUnlockLevel);
    }

    public void GetButtonClick()
    {
        // Outside a free video claim, the click does nothing.
        if (_item.FreeForVideoNow)
        {
            AdManager.GetInstance().ShowVideo("英雄宝箱",
                () =>
                {
                    // The claim is counted inside the video callback, before the chest opens.
                    _item.FreeTimesToday += 1;
                    DialogManager.Inst.OpenChest(ChestType.Classic);
                });
        }
    }
}
