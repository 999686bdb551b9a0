/*
 * Shows how many skin videos a hero still needs and lets one be watched per click. Init stores the
 * hero, Update keeps the count, button and status tag in sync with it, and the video callback
 * grants gems and switches the skin once it is unlocked.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroUpgradeSkinDialog : DialogBase
{
    public Text remainingText;
    public Button clickButton;
    public GameObject videoTag;
    public Text activatedTag;

    private string _desc;
    private HeroItem _item;
    private float _timer;
    
    protected void Start()
    {
        base.Start();
        // The label's authored text is kept as a format template whose {0} receives the remaining
        // video count.
        _desc = remainingText.text;
    }

    private void Update()
    {
        if (!_item) return;
        // _timer is only ever set to 1 and MoveTowards toward 1 keeps it there, so once Init has
        // run the labels refresh on every frame.
        _timer = Mathf.MoveTowards(_timer, 1f, Time.unscaledDeltaTime);
        if(_timer < 1f)
            return;
        // With skin2UnlockVT 5 and 2 videos watched, {0} becomes 3.
        remainingText.text = string.Format(_desc, _item.skin2UnlockVT - _item.Skin2VideoTimes);
        // The button is usable only while the skin is locked and no free wait time remains; the
        // video tag and the status tag are shown opposite each other.
        clickButton.interactable = !_item.Skin2Unlock && _item.FreeLeftTime <= 0;
        videoTag.SetActive(clickButton.interactable);
        activatedTag.gameObject.SetActive(!clickButton.interactable);
        activatedTag.text = _item.Skin2Unlock ? "已激活" : TimeManager.ConvertSecondsToHmsTimeString(_item.FreeLeftTime);
    }

    public void Init(HeroItem hero)
    {
        _item = hero;
        _timer = 1f;
    }

    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void VideoClick()
    {
        if(_item.Skin2Unlock) 
            return;
        SoundManager.PlayButton();
        // The ad label adds the hero's name and the number of the upcoming watch.
        AdManager.GetInstance().ShowVideo("解锁皮肤:"+ _item.displayName + (_item.Skin2VideoTimes+1), () =>
        {
            // Each completed video counts one watch and grants 20 gems. If that watch reaches the
            // unlock, the hero switches to skin index 1 and gains 20 amount.
            _item.Skin2VideoTimes += 1;
            _timer = 1f;
            DialogManager.Inst.ShowGetItemDialog(ItemManager.GemItem, 20);
            ItemManager.Gems += 20;
            if (_item.Skin2Unlock)
            {
                HeroManager.inst.ChangeSkin(_item.type, 1);
                _item.Amount += 20;
            }
        });
    }
}
