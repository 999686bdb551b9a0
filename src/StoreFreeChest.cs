/*
 * Widget for the free chest that keeps its tags, counters and button in step with the free chest
 * item. The first claim is free without a video; later claims need a completed video while a free
 * claim is available.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreFreeChest : MonoBehaviour {
    public Button getButton;
    public Text remainingTimesText;
    public Text cdText;
    public GameObject videoTag;
    public GameObject soldOutTag;

    ChestItem _item;

    private void Start() {
        _item = ItemManager.Instance.Chests[ChestType.Free];
        getButton.onClick.AddListener(GetButtonClick);
    }

    float _timer = 1;
    private void Update() {
        _timer = Mathf.MoveTowards(_timer, 1f, Time.unscaledDeltaTime);
        if(_timer < 1f)
            return;

        // The video tag's parent follows free availability, while the tag itself stays hidden
        // until the first claim is used, so the first free open shows no video marker.
        videoTag.transform.parent.gameObject.SetActive(_item.FreeForVideoNow);
        videoTag.SetActive(!_item.FirstToGet);
        if(remainingTimesText != null) {
            remainingTimesText.gameObject.SetActive(_item.RemainingFreeTimes > 0);
            remainingTimesText.text = "今日剩余次数" + _item.RemainingFreeTimes;
        }
        cdText.gameObject.SetActive(_item.FreeLeftTime > 0 && !_item.SoldOut);
        cdText.text = TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
        soldOutTag.SetActive(_item.SoldOut);
        getButton.interactable = !_item.SoldOut && !_item.InCd;
    }

    public void GetButtonClick() {
        // 首次免费
        if(_item.FirstToGet) {
            _item.FirstToGet = false;
            _item.FreeTimesToday += 1;
            DialogManager.Inst.OpenChest(ChestType.Free);
            GuideManager.inst.FinishGuide(GuideType.FreeRewards);
        } else if(_item.FreeForVideoNow) {// 有免费
            AdManager.GetInstance().ShowVideo("免费宝箱", () => {
                _item.FreeTimesToday += 1;
                DialogManager.Inst.OpenChest(ChestType.Free);
            });
        }
    }
}
