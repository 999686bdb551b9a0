/*
 * Drives the hero screen. Start builds the ordered list of hero types, starts at the selected hero
 * and clones one indicator tag per hero. Refresh then copies the current hero's stats, costs, lock
 * state and skin button onto the UI. Refresh runs on enable, after Start, after every button
 * action, and whenever GameItem.UpdateEvent reports a change to the hero on display. _index is the
 * shared cursor into _types that the arrow, skin, upgrade and select handlers read or move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HeroPanel : MonoBehaviour
{
    public HeroCamera heroCamera;
    [Header("Texts")]
    public Text displayNameText;
    public Text lvText;
    public Text processText;
    public Text activeSkillNameText;
    public Text activeSkillText;
    public Text passiveSkillNameText;
    public Text passiveSkillText;
    public Text selectBtnText;
    public Text upgradeBtnText;
    public Text upgradeTipText;
    public Text unlockText;
    public Text videoUnlockSkinText;
    public Text skinCdText;
    public Text skin2NameText;

    [Header("Buttons")]
    public Button skinBtn1;
    public UpgradeSkinButton skinBtn2;
    public Button leftBtn;
    public Button rightBtn;
    public Button upgradeBtn;
    public Button selectBtn;

    [Header("Images")]
    public Image passiveSkillImage;
    public Image activeSkillImage;
    public Image lvImage;
    public Image shadowImage;

    [Header("Others")]
    public GameObject skin1SelectedTag;
    [Header("Others")]
    public GameObject skin2SelectedTag;
    public GameObject selectedTag;
    public GameObject lockImage;
    public GameObject heroRawImage;
    public GameObject upgradeEffect;
    public Slider processSlider;
    public List<Sprite> lvSprites;
    public GameObject leftRed;
    public GameObject rightRed;
    public GameObject btnRed;

    /// <summary>
    /// _types and _tags are built in the same order as ItemManager.Instance.Heroes, so _index
    /// addresses all three.
    /// </summary>
    private List<HeroType> _types;
    private string unlockSkinText;
    private int _index;
    private bool _init;
    private HeroItem _item;
    private List<Transform> _tags = new List<Transform>();
    private float _timer = 1;

    private void OnEnable()
    {
        GameItem.UpdateEvent += OnItemUpdate;
        heroCamera.gameObject.SetActive(true);
        // OnEnable runs before Start the first time, which is why Refresh checks _init and returns
        // early until Start has finished.
        Refresh();
    }
    private void OnDisable()
    {
        GameItem.UpdateEvent -= OnItemUpdate;
        if (heroCamera != null)
        {
            heroCamera.gameObject.SetActive(false);
        }
    }
    void OnItemUpdate(GameItem item)
    {
        // Only updates for the hero currently on display cause a redraw.
        if (_item && item == _item)
        {
            Refresh();
        }
    }
    void Start()
    {
        leftBtn.onClick.AddListener(LeftBtnClick);
        rightBtn.onClick.AddListener(RightBtnClick);
        upgradeBtn.onClick.AddListener(UpgradeBtnClick);
        selectBtn.onClick.AddListener(SelectBtnClick);
        // The text is used as a format string whose first placeholder receives heroStage - 1. The
        // template is overwritten by the result, so this is done once, in Start.
        unlockText.text = string.Format(unlockText.text, GameConfig.Instance.heroStage - 1);
        _types = ItemManager.Instance.Heroes.Select(x => x.type).ToList();
        // IndexOf returns -1 when the selected hero is not in the list, and the view then falls
        // back to the first hero.
        _index = _types.IndexOf(HeroManager.SelectedHero);
        if (_index < 0)
        {
            _index = 0;
        }

        // The existing tag serves both as the first indicator and as the template. count - 1
        // clones are made, giving one tag per hero, each with its first child hidden.
        selectedTag.transform.GetChild(0).gameObject.SetActive(false);
        _tags.Add(selectedTag.transform);
        int count = ItemManager.Instance.Heroes.Count;
        for (int i = 0; i < count - 1; i++)
        {
            GameObject newTag = Instantiate(selectedTag, selectedTag.transform.parent);
            newTag.transform.localPosition = Vector3.zero;
            newTag.transform.localScale = Vector3.one;
            newTag.transform.localRotation = Quaternion.identity;
            newTag.transform.GetChild(0).gameObject.SetActive(false);
            _tags.Add(newTag.transform);
        }
        // _init is set only after _types and _tags exist, because Refresh indexes both.
        _init = true;
        Refresh();
    }

    void Refresh()
    {
        if (!_init)
        {
            return;
        }
        // While the hero tutorial is running, the view is forced to the first hero.
        if (GuideManager.inst.GuideType == GuideType.Hero && GuideManager.inst.Guiding)
        {
            _index = 0;
        }
        HeroType type = _types[_index];
        _item = ItemManager.Instance.Heroes.Find(x => x.type == type);

        if (_item)
        {
            displayNameText.text = _item.displayName;
            lvText.text = _item.Lv.ToString();
            activeSkillNameText.text = _item.activeSkill.skillName;
            activeSkillImage.sprite = _item.activeSkill.icon;
            activeSkillImage.SetNativeSize();
            activeSkillText.text = _item.activeSkill.GetSkillDescription(_item.Lv);
            passiveSkillNameText.text = _item.passiveSkill.skillName;
            passiveSkillImage.sprite = _item.passiveSkill.icon;
            passiveSkillImage.SetNativeSize();
            passiveSkillText.text = _item.passiveSkill.GetSkillDescription(_item.Lv);
            selectBtn.interactable = type != HeroManager.SelectedHero && _item.Unlocked;
            selectBtnText.text = type != HeroManager.SelectedHero ? "上 阵" : "已选择";
            processSlider.maxValue = _item.cardsCost.GetValue(_item.Lv);
            processSlider.value = _item.Amount;
            processText.text = string.Format("{0}/{1}", _item.Amount, _item.cardsCost.GetValue(_item.Lv));
            upgradeBtn.interactable = _item.CanUpgrade;
            // Nested choice: an upgradeable hero gets one of two labels depending on whether Lv is
            // 0. Otherwise the label depends on IsMax.
            upgradeTipText.text = _item.CanUpgrade ? _item.Lv == 0 ? "解锁英雄" : "提升等级" : _item.IsMax ? "已满级" : "材料不足";
            // N0 formats the cost with group separators and no decimals; e.g. 12500 appears as
            // 12,500 under a culture that uses commas.
            upgradeBtnText.text = _item.IsMax ? "已满级" : _item.unitsCost.GetValue(_item.Lv).ToString("N0");
            // The cost turns red only when the hero is not maxed and the fragments in stock are
            // below UpgradeUnits.
            upgradeBtnText.color = _item.IsMax || _item.UpgradeUnits <= ItemManager.HeroFragments ? Color.white : Color.red;
            heroRawImage.SetActive(_item.Unlocked);
            lockImage.SetActive(!_item.Unlocked);
            shadowImage.gameObject.SetActive(!_item.Unlocked);
            shadowImage.sprite = _item.shadowSprite;
            shadowImage.SetNativeSize();
            btnRed.SetActive(_item.CanUpgrade);
            skinBtn2.gameObject.SetActive(_item.Unlocked);
            skinBtn2.SetItem(_item);
        }
        // Only the tag at the current index shows its first child.
        for (int i = 0; i < _tags.Count; i++)
        {
            _tags[i].GetChild(0).gameObject.SetActive(i == _index);
        }
        leftBtn.gameObject.SetActive(_index > 0);
        rightBtn.gameObject.SetActive(_index < _types.Count - 1);

        // Red dots flag any other upgradeable hero to the left or right of the cursor. With _index
        // 1 and only hero 3 upgradeable, just rightRed is shown.
        bool leftRedDot = false;
        bool rightRedDot = false;
        for (int i = 0; i < _types.Count; i++)
        {
            if (i != _index)
            {
                HeroItem item = ItemManager.Instance.Heroes.Find(x => x.type == _types[i]);
                if (item && item.CanUpgrade)
                {
                    if (i < _index)
                        leftRedDot = true;
                    else
                        rightRedDot = true;
                }
            }
        }
        leftRed.SetActive(leftRedDot);
        rightRed.SetActive(rightRedDot);

        unlockText.gameObject.SetActive(!HeroManager.IsOpened);
        heroCamera.ShowHero(_types[_index]);
    }

    public void DragHero()
    {
        // Rotates the preview by this frame's horizontal mouse movement.
        heroCamera.Rotate(Input.GetAxis("Mouse X"));
    }
    void ReturnClick()
    {
        SoundManager.PlayButtonClose();
        gameObject.SetActive(false);
    }
    void SkinBtn1Click()
    {
        SoundManager.PlayButton();
        HeroManager.inst.ChangeSkin(_types[_index], 0);
        Refresh();
    }
    void SkinBtn2Click()
    {
        SoundManager.PlayButton();
        if (_item)
        {
            // If the second skin is already unlocked, the hero just switches to it. Otherwise a
            // video ad is offered once the hero's FreeLeftTime reaches zero.
            if (_item.Unlocked && _item.Skin2Unlock)
            {
                HeroManager.inst.ChangeSkin(_types[_index], 1);
                Refresh();
            }
            else
            {
                if (_item.FreeLeftTime <= 0)
                {
                    // The ad label appends the next view number (Skin2VideoTimes + 1). The count
                    // itself is raised only in the completion callback.
                    AdManager.GetInstance().ShowVideo(string.Format("解锁皮肤:{0}{1}", _item.displayName, _item.Skin2VideoTimes + 1), () =>
                    {
                        _item.Skin2VideoTimes++;
                        _timer = 1;
                    });
                }
            }
        }
    }
    void LeftBtnClick()
    {
        SoundManager.PlayButton();
        _index--;
        if (_index < 0)
        {
            _index = 0;
        }
        Refresh();
        _timer = 1;
    }
    void RightBtnClick()
    {
        SoundManager.PlayButton();
        _index++;
        if (_index >= _types.Count)
        {
            _index = _types.Count - 1;
        }
        Refresh();
        _timer = 1;
    }
    void UpgradeBtnClick()
    {
        SoundManager.PlayButton();
        // The hero is looked up again from _types rather than taken from _item.
        HeroItem item = ItemManager.Instance.Heroes.Find(x => x.type == _types[_index]);
        if (!item.CanUpgrade)
        {
            return;
        }

        // Fragments and cards are deducted before Lv is incremented, so UpgradeUnits and
        // UpgradeCards are read at the level being left.
        upgradeEffect.SetActive(true);
        ItemManager.HeroFragments -= item.UpgradeUnits;
        item.Amount -= item.UpgradeCards;
        item.Lv++;
        Refresh();
        // Moves the hero tutorial on to step 2 after an upgrade.
        GuideManager.inst.Guide(GuideType.Hero, 2);
        SoundManager.PlayAudioClip("Hero_upgrade");
    }
    void SelectBtnClick()
    {
        SoundManager.PlayAudioClip("Hero_shangZhen");
        HeroManager.SelectedHero = _types[_index];
        Refresh();
        // Selecting a hero also ends the hero tutorial through GuideManager.
        GuideManager.inst.FinishGuide(GuideType.Hero);
    }
}
