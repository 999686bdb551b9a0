/*
 * Lets the player feed lower-rarity cards of one turret type into that turret, either to unlock it
 * or to make more copies of it. InitWithTurret builds one TurretFusionItem row for each eligible
 * card stack. Each frame, Update adds the Exp of the selected rows to the banked experience and
 * calls Refresh to redraw the bar, the cost and the button. FusionClick spends units, consumes the
 * selected cards and keeps the leftover experience both in _expSaved and on the turret's data.
 * Rows ask CanAddExp before they let more cards be added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class TurretFusionDialog : DialogBase
{
    public TurretCard card;
    public GameObject itemPrefab;
    public ScrollRect scrollRect;
    public Text unlockLabel;
    public Text processLabel;
    public Text fusionNumText;
    public Text buttonTipText;
    public Text costText;
    public Image processBar;
    public Button fusionButton;
    public Text descriptionText;
    public SkeletonGraphicAutoPlay unlockEffect;
    public SkeletonGraphicAutoPlay fusionEffect;
    public GameObject fusionRedTag;

    private TurretItem _turret;
    /// <summary>
    /// Experience already banked on the turret, loaded from its data and rewritten after each
    /// fusion.
    /// </summary>
    private int _expSaved;
    /// <summary>
    /// Banked experience plus the selected rows' experience, recomputed every frame in Update.
    /// </summary>
    private int _exp;
    private List<TurretFusionItem> _fusionItems = new List<TurretFusionItem>();
    /// <summary>
    /// Format template taken from the description text on the first call, so later calls format the
    /// template and not text that was already filled in.
    /// </summary>
    private string _description;

    public bool CanAddExp
    {
        get
        {
            // When unlocked there is no cap. While locked, Image.fillAmount is clamped to 1, so
            // cards can be added only until the selected experience reaches unlockExp.
            return _turret.Unlocked || processBar.fillAmount < 1;
        }
    }

    void OnEnable()
    {
        base.OnEnable();
        scrollRect.verticalNormalizedPosition = 1;
    }

    void Update()
    {
        if (_turret == null) return;
        var addExp = 0;
        for (int i = 0; i < _fusionItems.Count; i++)
        {
            if (_fusionItems[i].selected)
            {
                addExp += _fusionItems[i].Exp;
            }
        }
        // Pulling selection state from the rows every frame means a row change appears in the UI
        // on the next frame, with no callback needed.
        _exp = _expSaved + addExp;
        Refresh();
    }

    public void InitWithTurret(TurretItem turret)
    {
        _turret = turret;
        _expSaved = turret.Data.fusionExp;
        card.InitWithProfile(turret);
        _fusionItems.Clear();
        // Destroy is deferred to the end of the frame, so childCount and GetChild stay stable
        // while this loop runs.
        for (int i = 0; i < scrollRect.content.childCount; i++)
        {
            Destroy(scrollRect.content.GetChild(i).gameObject);
        }
        // Only rarities below Legendary with cards in stock are offered as fusion material.
        // Sorting by rarity puts the cheapest cards first, which QuickAddClick relies on when it
        // fills in order.
        var items = ItemManager.Instance.Turrets[_turret.type].Where(x => x.rarity < TurretRarity.Legendary && x.Amount > 0).ToList();
        items.Sort((x, y) =>
        {
            return x.rarity.CompareTo(y.rarity);
        });
        foreach (var item in items)
        {
            var itemInstance = Instantiate(itemPrefab, scrollRect.content);
            itemInstance.transform.localPosition = Vector3.zero;
            itemInstance.transform.localRotation = Quaternion.identity;
            itemInstance.transform.localScale = Vector3.one;
            var itemView = itemInstance.GetComponent<TurretFusionItem>();
            itemView.InitWithItemData(item, this);
            _fusionItems.Add(itemView);
        }

        if (string.IsNullOrEmpty(_description))
        {
            _description = descriptionText.text;
        }
        descriptionText.text = string.Format(_description, _turret.fusionData.unlockExp, _turret.fusionData.fusionExp);
        Refresh();
    }

    void Refresh()
    {
        // The divisor is fusionExp once unlocked and unlockExp before that. For example, _exp 250
        // against fusionExp 100 gives ratio 2.5 and num 2, while the bar's fill is clamped to 1.
        var ratio = 1f * _exp / (_turret.Unlocked ? _turret.fusionData.fusionExp : _turret.fusionData.unlockExp);
        int num = (int)ratio;
        unlockLabel.text = _turret.Unlocked ? "合成经验" : "解锁经验";
        processLabel.text = _turret.Unlocked ? string.Format("{0}/{1}", _exp, _turret.fusionData.fusionExp) : string.Format("{0}/{1}", _exp, _turret.fusionData.unlockExp);
        processBar.fillAmount = ratio;
        // The unit cost is multiplied by the number of whole fusions, with a minimum of one. With
        // num 2 and fusionCost 500, costs is 1000.
        var costs = (_turret.Unlocked ? _turret.fusionData.fusionCost : _turret.fusionData.unlockCost) * (num < 1 ? 1 : num);
        buttonTipText.text = costs > ItemManager.Units ? "材料不足" : (_turret.Unlocked ? string.Format("合成{0}张", num) : "解锁");
        costText.color = costs > ItemManager.Units ? Color.red : Color.white;
        costText.text = costs.ToString("N0");
        // The button needs both enough units and at least one whole unlock or fusion's worth of
        // experience.
        fusionButton.interactable = (costs <= ItemManager.Units) && num >= 1;
        fusionNumText.gameObject.SetActive(_turret.Unlocked && num >= 1);
        fusionNumText.text = string.Format("X{0}", num);
        fusionRedTag.SetActive(_turret.IsCanFusion());
    }

    public void CloseClick()
    {
        SoundManager.PlayButtonClose();
        Close();
    }

    public void FusionClick()
    {
        SoundManager.PlayButton();
        if (_turret == null) return;
        var needExp = _turret.Unlocked ? _turret.fusionData.fusionExp : _turret.fusionData.unlockExp;
        // Integer division gives the number of whole unlocks or fusions that the selected
        // experience pays for.
        var num = _exp / needExp;
        var costs = (_turret.Unlocked ? _turret.fusionData.fusionCost : _turret.fusionData.unlockCost) * (num < 1 ? 1 : num);
        if (costs > ItemManager.Units)
        {
            return;
        }

        // The remainder carries over. For example, _exp 250 with needExp 100 banks 50 and grants 2
        // cards.
        _expSaved = _exp % needExp;
        _turret.Data.fusionExp = _expSaved;
        if (!_turret.Unlocked)
        {
            unlockEffect.SetActive(true);
            SoundManager.PlayAudioClip("legendCard_unlock");
        }
        else
        {
            fusionEffect.SetActive(true);
            SoundManager.PlayAudioClip("legendCard_merge");
        }
        for (int i = 0; i < _fusionItems.Count; i++)
        {
            var item = _fusionItems[i];
            if (item.selected && item.SelectedNum > 0)
            {
                var isUsedUp = item.Fusion();
                if (isUsedUp)
                {
                    // Emptied stacks are removed from the list, and i is stepped back so the row
                    // that shifts into slot i is not skipped.
                    _fusionItems.RemoveAt(i);
                    Destroy(item.gameObject);
                    i--;
                }
            }
        }
        _turret.Amount += num;
        ItemManager.Units -= costs;
    }

    public void QuickAddClick()
    {
        SoundManager.PlayButton();
        var needExp = _turret.Unlocked ? _turret.fusionData.fusionExp : _turret.fusionData.unlockExp;
        // The count starts from banked experience only, so any current selections are overwritten.
        var tempExp = _expSaved;
        foreach (var item in _fusionItems)
        {
            if (tempExp >= needExp)
            {
                break;
            }
            int i = 0;
            // Counts cards until the target is met. With 30 banked, needExp 100, and 5 cards worth
            // 20 each, the loop stops at i = 4 with 110 experience.
            for (; i < item.Data.Amount; i++)
            {
                if (tempExp >= needExp)
                {
                    break;
                }
                tempExp += item.Data.Exp;
            }
            // Rows are visited in rarity order, so the cheapest cards are used first, and the
            // outer loop stops once the target is reached.
            item.Select(i);
        }
    }
}
