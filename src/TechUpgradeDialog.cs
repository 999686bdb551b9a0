/*
 * Upgrade dialog for one tech at one level, either for unequipped copies in the bag (no slot data,
 * adjustable count) or for the single copy in a page slot. InitDialog stores the item, level and
 * slot and redraws everything; Count's setter clamps the count and refreshes both costs, so it
 * must run after those fields are set. Upgrade, upgrade-to-max and reset each change fragments and
 * the item's per-level counts, update the slot's level, call PageDataUpdate, then re-run
 * InitDialog at the new level with the count back at 1. Level 5 is treated as the top throughout.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class TechUpgradeDialog : DialogBase
{
    public GameObject arrow;

    public Image techImage1;
    public Image techLvImage1;
    public Text techNameText1;
    public Text techNumText1;

    public GameObject techBg2;
    public Image techImage2;
    public Image techLvImage2;
    public Text techNameText2;
    public Text techNumText2;

    public Text propertyNameText;
    public Text propertyValueText;
    public Text propertyValueAddText;

    public GameObject countBg;
    public Text countText;

    public Button upgradeMaxBtn;
    public Button upgradeBtn;
    public Button resetBtn;

    public Text upgradeBtnText;
    public Text upgradeMaxCostText;
    public Text upgradeCostText;

    public GameObject resetTipText;

    public SkeletonGraphicAutoPlay upgradeEffect;
    public SkeletonGraphicAutoPlay upgradeEffect1;

    private TechItem _item;
    private int _lv;
    private UTechSlotData _slotData;
    private int _count;
    /// <summary>
    /// Fragment cost to take Count copies from _lv to level 5: sums upgradeFrag at indices _lv to
    /// 4, then multiplies by Count; e.g. _lv 3 with costs 200 and 400 at indices 3 and 4 and Count
    /// 2 gives 1200.
    /// </summary>
    private int UpgradeFragMax
    {
        get {
            int value = 0;
            for (int i = _lv; i < 5; i++)
            {
                value += _item.lvDatas[i].upgradeFrag;
            }
            value *= Count;
            return value;
        }
    }
    /// <summary>
    /// Cost of one step for Count copies; index _lv holds the cost of leaving level _lv.
    /// </summary>
    private int UpgradeFrag { get {  return _item.lvDatas[_lv].upgradeFrag * Count; } }
    /// <summary>
    /// Refund is half of the step costs paid from level 1 up to _lv, times Count, with integer
    /// division; e.g. costs 100 and 200 at indices 1 and 2, _lv 3 and Count 1 give 150.
    /// </summary>
    private int ResetFrag
    {
        get
        {
            int value = 0;
            for (int i = 1; i < _lv; i++)
            {
                value += _item.lvDatas[i].upgradeFrag;
            }
            value *= Count;
            return value / 2;
        }
    }
    private int Count
    {
        get { return _count; }
        // Clamped to at least 1, then to at most the copies it moves: from a slot that slot's one
        // copy, else the unequipped copies at this level.
        set
        {
            _count = value;
            if (_count < 1) { _count = 1; }
            // Example: with 5 copies at this level and 2 equipped, max is 3, so AddClick past 3
            // stays at 3; with none free, max is 0 and the count ends at 0.
            int max = _slotData != null ? 1 : _item[_lv] - TechManager.inst.GetEquippedTechNum(_item.id, _lv);
            if (_count > max) { _count = max; }
            countText.text = _count.ToString();

            if (_lv < 5)
            {
                upgradeMaxCostText.color = ItemManager.TechFragments >= UpgradeFragMax ? Color.white : Color.red;
                upgradeMaxCostText.text = UpgradeFragMax.ToString("N0");
                upgradeCostText.color = ItemManager.TechFragments >= UpgradeFrag ? Color.white : Color.red;
                upgradeCostText.text = UpgradeFrag.ToString("N0");
            }
        }
    }

    public void InitDialog(TechItem item, int lv, UTechSlotData slotData = null)
    {
        _item = item;
        _lv = lv;
        _slotData = slotData;
        Count = 1;

        arrow.SetActive(_lv < 5);

        techImage1.sprite = _item.icon;
        techImage1.SetNativeSize();
        techLvImage1.sprite = TechManager.inst.techLvIcons[_item.group][_lv];
        techLvImage1.SetNativeSize();
        techNameText1.text = _item.displayName;
        techNumText1.gameObject.SetActive(_slotData == null);
        if (_slotData == null)
        {
            techNumText1.text = $"拥有:{_item[_lv] - TechManager.inst.GetEquippedTechNum(_item.id, _lv)}";
        }
        techBg2.SetActive(_lv < 5);
        if (_lv < 5)
        {
            techImage2.sprite = _item.icon;
            techImage2.SetNativeSize();
            techLvImage2.sprite = TechManager.inst.techLvIcons[_item.group][_lv + 1];
            techLvImage2.SetNativeSize();
            techNameText2.text = _item.displayName;
            techNumText2.gameObject.SetActive(_slotData == null);
            if (_slotData == null)
            {
                techNumText2.text = $"拥有:{_item[_lv + 1] - TechManager.inst.GetEquippedTechNum(_item.id, _lv + 1)}";
            }
        }

        bool inSeconds = (_item.property == TechPropertyType.AutoBuyTime || _item.property == TechPropertyType.AutoMergeTime);
        string unit = inSeconds ? "秒" : "%";
        int propMultiple = inSeconds ? 1 : 100;
        propertyNameText.text = _item.description;
        propertyValueText.text = $"{_item.lvDatas.Find(x => x.lv == _lv).propertyValue * propMultiple}" + unit;
        propertyValueAddText.gameObject.SetActive(_lv < 5);
        if (_lv < 5)
        {
            float value = _item.lvDatas.Find(x => x.lv == _lv + 1).propertyValue - _item.lvDatas.Find(x => x.lv == _lv).propertyValue;
            propertyValueAddText.text = $"+{value * propMultiple}" + unit;
        }

        countBg.SetActive(slotData == null && _lv < 5);
        // Hidden from level 4 up, where one ordinary upgrade already reaches the top.
        upgradeMaxBtn.gameObject.SetActive(_lv < 4);
        upgradeBtn.interactable = _lv < 5;
        upgradeBtnText.text = _lv < 5 ? "升 级" : "已满级";
        upgradeCostText.transform.parent.gameObject.SetActive(_lv < 5 );
        resetBtn.gameObject.SetActive(_slotData == null);
        // Reset needs a level above 1; at level 1 the tip text shows instead.
        resetBtn.interactable = _lv > 1;
        resetTipText.SetActive(_lv == 1);
    }

    public void PlayUpgradeEffect()
    {
        // Group_4 uses its own effect; a missing effect reference is skipped.
        SkeletonGraphicAutoPlay effect = _item.group == TechGroup.Group_4 ? upgradeEffect1 : upgradeEffect;
        if (effect)
        {
            effect.SetActive(true);
        }
    }

    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void UpgradeMaxClick()
    {
        SoundManager.PlayButton();

        if (ItemManager.TechFragments < UpgradeFragMax)
        {
            TipManager.GetInst().ShowTip("符文碎片不足！");
            return;
        }
        ItemManager.TechFragments -= UpgradeFragMax;
        _item[_lv] -= Count;
        // Moves the whole count straight to maxLv, and a bound slot jumps there too.
        _item[_item.maxLv] += Count;
        if (_slotData != null)
        {
            _slotData.techLv = _item.maxLv;
        }
        TechManager.inst.PageDataUpdate();
        InitDialog(_item, _item.maxLv, _slotData);
        SoundManager.PlayAudioClip("Tech_upgrade");
        PlayUpgradeEffect();
    }

    public void UpgradeClick()
    {
        SoundManager.PlayButton();
        if (ItemManager.TechFragments < UpgradeFrag)
        {
            TipManager.GetInst().ShowTip("符文碎片不足！");
            return;
        }
        // The cost is deducted before InitDialog moves _lv, since UpgradeFrag is read from the
        // current level.
        ItemManager.TechFragments -= UpgradeFrag;
        _item[_lv] -= Count;
        _item[_lv + 1] += Count;
        if (_slotData != null)
        {
            _slotData.techLv = _lv + 1;
        }
        TechManager.inst.PageDataUpdate();
        InitDialog(_item, _lv + 1, _slotData);
        SoundManager.PlayAudioClip("Tech_upgrade");
        PlayUpgradeEffect();
    }

    public void ResetClick()
    {
        SoundManager.PlayAudioClip("Tech_reset");
        // ResetFrag is read here and on the next line before InitDialog sets the level to 1, after
        // which it would be 0.
        DialogManager.Inst.ShowGetItemDialog(ItemManager.TechFragmentsItem, ResetFrag);
        ItemManager.TechFragments += ResetFrag;
        _item[_lv] -= Count;
        _item[1] += Count;
        if (_slotData != null)
        {
            _slotData.techLv = 1;
        }
        TechManager.inst.PageDataUpdate();
        InitDialog(_item, 1, _slotData);
    }

    public void AddClick()
    {
        SoundManager.PlayButton();
        Count += 1;
    }

    public void SubClick()
    {
        SoundManager.PlayButton();
        Count -= 1;
    }

    public void MaxClick()
    {
        SoundManager.PlayButton();
        // The setter clamps this, so with a slot bound the count stays 1.
        Count = _item[_lv] - TechManager.inst.GetEquippedTechNum(_item.id, _lv);
    }
}
