/*
 * Shows a hero's second-skin progress on a button, refreshing at most once per second of real
 * time. A click opens the skin dialog unless that skin is already unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeSkinButton : MonoBehaviour
{
    public Image activeImage;
    public Text activatedTag;
    public GameObject tipTag;

    private HeroItem _item;
    private float _timer;
    private void Update()
    {
        // _timer climbs to 1 over one unscaled second. SetItem sets it to 1 so the next Update
        // redraws at once.
        _timer = Mathf.MoveTowards(_timer, 1, Time.unscaledDeltaTime);
        if (_timer < 1)
        {
            return;
        }
        _timer = 0;
        if (_item)
        {
            tipTag.SetActive(!_item.Skin2Unlock && !(_item.FreeLeftTime > 0));
            // The 1f factor forces float division: 2 of 5 views fills 0.4.
            activeImage.fillAmount = 1f * _item.Skin2VideoTimes / _item.skin2UnlockVT;
            activatedTag.gameObject.SetActive(_item.Skin2Unlock || _item.FreeLeftTime > 0);
            activatedTag.text = _item.Skin2Unlock ? "已激活" : TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
        }

    }
    public void SetItem(HeroItem item)
    {
        _item = item;
        _timer = 1;
    }

    public void Click()
    {
        if(_item&&_item.Skin2Unlock)
        {
            return;
        }
        SoundManager.PlayButton();
        DialogManager.Inst.ShowUpgradeHeroSkinDialog(_item);
    }
}
