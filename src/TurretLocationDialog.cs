/*
 * Shows and upgrades the single Location item, whose level sets how many slots the merge area has.
 * UpdateCard redraws the slot count, the card and unit costs, and the button, both on enable and
 * whenever GameItem.UpdateEvent reports a change to that item.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TurretLocationDialog : DialogBase
{
    public ToolCard card;
    public Text currentLvText;
    public Text descriptionText;
    public GameObject costsParent;
    public Text cardAmountText;
    public Text upgradeCostText;
    public Button upgradeButton;
    public Text buttonText;

    private void OnEnable()
    {
        base.OnEnable();
        GameItem.UpdateEvent += OnItemUpdate;
        UpdateCard();
    }

    void OnDisable()
    {
        base.OnDisable();
        GameItem.UpdateEvent -= OnItemUpdate;
    }

    private void OnItemUpdate(GameItem item)
    {
        if (item != ItemManager.Location) return;
        UpdateCard();
    }

    private void UpdateCard()
    {
        // The slot count is level plus seven, so level 3 shows 10 slots.
        var slotCount = ItemManager.Location.Lv + 7;
        currentLvText.text = "当前合成区域位置数：" + slotCount;
        // Each optional text or button is null-checked, so a layout can leave any of them out.
        if (descriptionText != null)
        {
            descriptionText.text = ItemManager.Location.description;
        }
        if (costsParent != null)
        {
            costsParent.SetActive(!ItemManager.Location.IsMax);
        }
        if (cardAmountText != null)
        {
            cardAmountText.text = ItemManager.Location.Amount + "/" + ItemManager.Location.upgradeCards;
        }
        if (upgradeCostText != null)
        {
            upgradeCostText.color = ItemManager.Units >= ItemManager.Location.upgradeCosts ? Color.white : Color.red;
            upgradeCostText.text = ItemManager.Location.upgradeCosts.ToString();
        }
        if (upgradeButton != null)
        {
            upgradeButton.interactable = ItemManager.Location.CanUpgrade;
        }
        if (buttonText != null)
        {
            buttonText.text = ItemManager.Location.IsMax ? "已满级" : (ItemManager.Location.CanUpgrade ? "提升等级" : "材料不足");
        }
    }

    public void CloseBtnClick()
    {
        SoundManager.PlayButtonClose();
        CloseDialog(null);
    }

    public void UpgradeBtnClick()
    {
        SoundManager.PlayButton();
        if (!ItemManager.Location.CanUpgrade) return;
        // Lv is raised before the cards and units are taken. The amounts deducted are whatever
        // upgradeCards and upgradeCosts hold after the increment.
        ItemManager.Location.Lv++;
        ItemManager.Location.Amount -= ItemManager.Location.upgradeCards;
        ItemManager.Units -= ItemManager.Location.upgradeCosts;
        card.Upgrade();
        SoundManager.PlayAudioClip("turretUpgrade");
    }
}
