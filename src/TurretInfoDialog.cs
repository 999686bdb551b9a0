/*
 * Shows one turret's card, base and extra properties, and combat power, and offers select, upgrade
 * or fusion actions. While enabled it listens to GameItem.UpdateEvent and redraws whenever its own
 * item changes, so the numbers stay current after an upgrade or fusion elsewhere. UpgradeBtnClick
 * spends cards and units and raises the level, and FusionClick opens TurretFusionDialog for the
 * same item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TurretInfoDialog : DialogBase
{
    public Text title;
    public TurretCard card;
    public Text turretDesc;
    public List<TurretExtraPropertyBar> extraPropertyBars;
    public Image extraProcessBar;
    public Text currentCombatText;
    public Text nextCombatText;
    public Transform basePropertyBg;
    public GameObject basePropertyPrefab;
    public Button selectBtn;
    public Text selectBtnText;
    public Text upgradeCardsText;
    public Text upgradeCostsText;
    public Button upgradeBtn;
    public Button fusionBtn;
    public Text upgradeBtnText;
    public GameObject fusionRedTag;

    private TurretItem _item;

    private void OnEnable()
    {
        base.OnEnable();
        // The subscription is paired with the removal in OnDisable, so a hidden dialog receives no
        // updates.
        GameItem.UpdateEvent += OnItemUpdate;
        Refresh();
    }

    void OnDisable()
    {
        base.OnDisable();
        GameItem.UpdateEvent -= OnItemUpdate;
    }

    private void OnItemUpdate(GameItem item)
    {
        // Events for every item arrive here; anything other than this dialog's item is ignored.
        if (_item != item) return;
        Refresh();
    }

    public void InitWithProfile(TurretItem item)
    {
        _item = item;
        title.text = _item.name;
        card.InitWithProfile(item);
        turretDesc.text = item.description;
        for (int i = 0; i < basePropertyBg.childCount; i++)
        {
            Destroy(basePropertyBg.GetChild(i).gameObject);
        }
        for (int i = 0; i < _item.CurrentBaseProperties.Count; i++)
        {
            if (_item.CurrentBaseProperties[i].isDisplay)
            {
                var obj = Instantiate(basePropertyPrefab, basePropertyBg);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;
                var bar = obj.GetComponent<TurretBasePropertyBar>();
                // i is the index in the full CurrentBaseProperties list, not among displayed
                // entries only.
                bar.Init(_item, i);
            }
        }
        Refresh();
    }

    private void Refresh()
    {
        if (_item == null) return;


        if (_item.rarity == TurretRarity.Legendary)
        {
            // Legendary turrets show the upgrade button at max level or when enough cards are
            // owned; otherwise the fusion button takes its place.
            var showUpgrade = _item.IsMax || _item.Amount >= _item.UpgradeConsume.cards;
            upgradeBtn.gameObject.SetActive(showUpgrade);
            fusionBtn.gameObject.SetActive(!showUpgrade);
            fusionRedTag.SetActive(_item.IsCanFusion());
        }
        else
        {
            upgradeBtn.gameObject.SetActive(true);
            fusionBtn.gameObject.SetActive(false);
        }

        selectBtnText.text = _item.Selected ? "已选择" : "选 择";
        // Selection needs the turret to be unlocked and not already the selected one.
        selectBtn.interactable = !_item.Selected && _item.Unlocked;
        if (upgradeCardsText != null)
        {
            upgradeCardsText.text = _item.Amount + "/" + _item.UpgradeConsume.cards;

        }
        if (upgradeCostsText != null)
        {
            upgradeCostsText.text = _item.UpgradeConsume.units.ToString();
            upgradeCostsText.color = (ItemManager.Units >= _item.UpgradeConsume.units) ? Color.white : Color.red;
        }
        
        upgradeBtn.interactable = _item.CanUpgrade;
        upgradeBtnText.text = (_item.Lv >= _item.lvMax ? "已满级" : (_item.CanUpgrade ? "提升等级" : "材料不足"));

        // With level 7 of 20, the bar fills to 0.35.
        extraProcessBar.fillAmount = 1f * _item.Lv / _item.lvMax;
        for (int i = 0; i < extraPropertyBars.Count; i++)
        {
            // Bar i shows the extra property that unlocks at level 5 × (i + 1), so 5, 10 and 15
            // for the first three bars. A bar with no match is hidden.
            var extra = _item.extraProperties.Find(x => { return x.unlockLv == 5 * (i + 1); });
            extraPropertyBars[i].gameObject.SetActive(extra != null);
            if (extra != null)
            {
                extraPropertyBars[i].Init(extra, _item.Lv);
            }
        }
        currentCombatText.text = _item.CombatPower.ToString();
        // Hides the next-power row when another level would not raise combat power.
        nextCombatText.transform.parent.gameObject.SetActive(_item.NextCombatPower > _item.CombatPower);
        nextCombatText.text = _item.NextCombatPower.ToString();
    }

    public void SelectBtnClick()
    {
        SoundManager.PlayButton();
        // Replaces whichever turret of the same type was selected before.
        ItemManager.selectedTurrets[_item.type] = _item;
        _item.Refresh();
        Close();
        GuideManager.inst.FinishGuide(GuideType.SelectNewTurret);
    }

    public void UpgradeBtnClick()
    {
        SoundManager.PlayButton();
        if (!_item.CanUpgrade) return;
        // Cards and units are taken before Lv++, so they use this level's UpgradeConsume; the
        // tracking call reports the units taken.
        var units = _item.UpgradeConsume.units;
        _item.Amount -= _item.UpgradeConsume.cards;
        ItemManager.Units -= units;
        _item.Lv++;
        GameManager.inst.TurretUpgrade(_item);
        card.Upgrade();
        GuideManager.inst.FinishGuide(GuideType.UpgradeTurret);
        TrackingManager.GetInstance().LevelUp(_item);

        TrackingManager.GetInstance().CostCurrency(ConsumableItemType.Unit.ToString(), "升级炮塔：" + _item.displayName, units);
        SoundManager.PlayAudioClip("turretUpgrade");
    }

    public void FusionClick()
    {
        SoundManager.PlayButton();
        DialogManager.Inst.ShowTurretFusionDialog(_item);
        GuideManager.inst.FinishGuide(GuideType.TurretFusion);
    }
}
