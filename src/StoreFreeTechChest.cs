/*
 * Widget for the free tech chest, where every claim needs a completed video while a free claim is
 * available. The video callback counts the claim, opens the chest through ChestManager and shows
 * the contents. Update keeps the video tag, countdown, remaining count and button in step with the
 * item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoreFreeTechChest : MonoBehaviour {
    public Button getButton;
    public Text remainingTimesText;
    public Text cdText;
    public GameObject videoTag;

    ChestItem _item;

    private void Start() {
        _item = ItemManager.Instance.Chests[ChestType.FreeTech];
        getButton.onClick.AddListener(GetButtonClick);
    }

    float _timer = 1;
    private void Update() {
        _timer = Mathf.MoveTowards(_timer, 1f, Time.unscaledDeltaTime);
        if(_timer < 1f) {
            return;
        }

        videoTag.SetActive(_item.FreeForVideoNow);
        // One text shows either the countdown or the sold-out label, and hides only when the chest
        // is neither cooling down nor sold out.
        cdText.gameObject.SetActive(_item.FreeLeftTime > 0 || _item.SoldOut);
        cdText.text = _item.SoldOut ? "已售罄" : TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
        getButton.interactable = !_item.SoldOut && !_item.InCd; 
        if(remainingTimesText != null) {
            remainingTimesText.gameObject.SetActive(_item.RemainingFreeTimes > 0);
            remainingTimesText.text = "今日剩余次数" + _item.RemainingFreeTimes;
        }
    }

    public void GetButtonClick() {
        SoundManager.PlayButton();
        // When no free claim is available, a click only plays the sound.
        if(_item.FreeForVideoNow) {
            AdManager.GetInstance().ShowVideo("免费符文宝箱", () => {
                _item.FreeTimesToday++;
                List<ChestContentDetail> items = ChestManager.inst.OpenChest(ChestType.FreeTech);
                DialogManager.Inst.ShowGetItemDialog(items);
            });
        }
    }
}
