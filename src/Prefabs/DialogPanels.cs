using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The Dialogs prefab's panels: chest opening, the new slot and new turret notices, the stage
/// offer and the surprise gift.
/// </summary>
public static class DialogPanels
{
    public static void Build(DialogManager manager, Transform canvas, Transform templates)
    {
        manager.openChestPanel = OpenChest(canvas, templates).gameObject;

        // Both notices wire their confirm button themselves, in Start.
        UnlockNewSlotPanel slot = ViewKit.Dialog<UnlockNewSlotPanel>(canvas, "unlockSlotPanel");
        manager.unlockSlotPanel = slot.gameObject;

        UnlockNewTurretPanel turret = ViewKit.Dialog<UnlockNewTurretPanel>(canvas, "unlockTurretPanel");
        turret.turretImage = ViewKit.Add<SkeletonGraphic>(turret.transform, "turretImage");
        manager.unlockTurretPanel = turret.gameObject;

        StageRewardPanel stageReward = ViewKit.Dialog<StageRewardPanel>(canvas, "stageRewardPanel");
        stageReward.turretImage = ViewKit.Add<SkeletonGraphic>(stageReward.transform, "turretImage");
        DialogParts.ItemDisplay(stageReward.itemPrefab, templates);
        ViewKit.Button(stageReward.transform, stageReward.VideoBtnClick);
        ViewKit.Button(stageReward.delayShow.transform, stageReward.CancelClick);
        manager.stageRewardPanel = stageReward.gameObject;

        HeavenlyWelfarePanel welfare = ViewKit.Dialog<HeavenlyWelfarePanel>(canvas, "heavenlyWelfarePanel");
        DialogParts.ItemDisplay(welfare.itemPrefab, templates);
        ViewKit.Button(welfare.transform, welfare.VideoBtnClick);
        ViewKit.Button(welfare.delayShow.transform, welfare.CancelClick);
        manager.heavenlyWelfarePanel = welfare.gameObject;
    }

    /// <summary>
    /// The chest panel: a tap anywhere pops the next card; the card grid (with the bonus card and
    /// the close button) is a child that the panel shows at the end. One card template per item
    /// kind a chest holds.
    /// </summary>
    private static OpenChestPanel OpenChest(Transform canvas, Transform templates)
    {
        OpenChestPanel chest = ViewKit.Dialog<OpenChestPanel>(canvas, "openChestPanel");
        ViewKit.Button(chest.transform, chest.Click);
        Transform cards = DialogParts.Group(chest.transform, "cards", chest.additionButton, chest.additionText);
        chest.cardGroup = ViewKit.Add<UnityEngine.UI.GridLayoutGroup>(cards, "cardGroup");
        chest.additionButton.onClick.AddListener(chest.AdditionCardClick);
        ViewKit.Button(cards, chest.CloseClick);
        chest.cardPrefabs = new List<ItemCardPrefab>
        {
            Card(ItemType.Consumable, DialogParts.Template<ConsumableCard>(ViewKit.Ui(templates, "ConsumableCard"), templates)),
            Card(ItemType.Tool, DialogParts.ToolCard(DialogParts.Template<ToolCard>(ViewKit.Ui(templates, "ToolCard"), templates), ToolItemType.Builder)),
            Card(ItemType.Turret, DialogParts.TurretCard(DialogParts.Template<TurretCard>(ViewKit.Ui(templates, "TurretCard"), templates))),
            Card(ItemType.Hero, DialogParts.HeroCard(DialogParts.Template<HeroCard>(ViewKit.Ui(templates, "HeroCard"), templates)))
        };
        return chest;
    }

    private static ItemCardPrefab Card(ItemType type, CardBase card)
    {
        return new ItemCardPrefab { type = type, prefab = card.gameObject };
    }
}
