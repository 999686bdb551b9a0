/*
 * Shows the builder's level, description and upgrade cost and performs the upgrade. While enabled,
 * it listens for item updates and refreshes only for the builder. An upgrade deducts cards and
 * units, raises the level, then notifies the game, the card, the guide and tracking.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurretBuilderDialog : DialogBase
{
    public ToolCard card;
    public Text currentLvText;
    public Text descriptionText;
    public Text upgradeCostText;
    public Button upgradeButton;
    public Text buttonText;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribing before the first UpdateCard means later builder changes refresh the card
        // while it is open.
        GameItem.UpdateEvent += OnItemUpdate;
        UpdateCard();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        GameItem.UpdateEvent -= OnItemUpdate;
    }

    private void OnItemUpdate(GameItem item)
    {
        if (item != ItemManager.Builder) return;
        UpdateCard();
    }

    private void UpdateCard()
    {
        currentLvText.text = "当前建造等级：" + ItemManager.Builder.Lv;
        if (descriptionText != null)
        {
            descriptionText.text = ItemManager.Builder.description;
        }

        if (upgradeCostText != null)
        {
            upgradeCostText.text = ItemManager.Builder.upgradeCosts.ToString();
            // The cost turns red when units are below the cost, the same amount the upgrade
            // deducts.
            upgradeCostText.color = ItemManager.Units >= ItemManager.Builder.upgradeCosts
                ? Color.white
                : Color.red;
        }

        upgradeButton.interactable = ItemManager.Builder.CanUpgrade;
        // The label follows CanUpgrade, so it reads as missing materials whenever the upgrade is
        // blocked for any reason.
        buttonText.text = ItemManager.Builder.CanUpgrade ? "提升等级" : "材料不足";
    }

    public void CloseBtnClick()
    {
        SoundManager.PlayButtonClose();
        CloseDialog();
    }

    public void UpgradeBtnClick()
    {
        SoundManager.PlayButton();
        // The check is repeated here, so a click that reaches this method while the upgrade is
        // blocked changes nothing.
        if(!ItemManager.Builder.CanUpgrade)
            return;
        ItemManager.Builder.Amount -= ItemManager.Builder.upgradeCards;
        // The cost is read before Lv++, so the tracking call reports the amount deducted.
        var costs = ItemManager.Builder.upgradeCosts;
        ItemManager.Units -= costs;
        // The level rises only after both deductions; the turret, card, guide and tracking steps
        // then follow in that order.
        ItemManager.Builder.Lv++;
        GameManager.inst.TurretLevelUp();
        card.Upgrade();
        GuideManager.inst.FinishGuide(GuideType.UpgradeBuilder);
        TrackingManager.GetInstance().CostCurrency(ConsumableItemType.Unit.ToString(), "升级建造器", costs);
        SoundManager.PlayAudioClip("turretUpgrade");
    }
}
