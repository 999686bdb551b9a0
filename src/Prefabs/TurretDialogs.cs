/*
 * Builds the Dialogs prefab's turret and hero dialogs under the canvas and stores each dialog's
 * GameObject on the DialogManager. ViewKit.Dialog creates each one inactive, with the dialog
 * animator. It then fills the dialog's unset UI fields with children named after those fields, and
 * this code wires listeners onto those children. Item templates go under the shared templates
 * holder through DialogParts.Template. Close buttons and other handler buttons are created by
 * ViewKit.Button, which names each button after its handler method.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Dialogs prefab's turret and hero dialogs: turret details, legendary fusion, the builder and
/// location tools, fire support and the hero skin.
/// </summary>
public static class TurretDialogs
{
    public static void Build(DialogManager manager, Transform canvas, Transform templates)
    {
        // The info and fusion dialogs need more parts, so helpers build them and hand back the
        // component.
        manager.turretInfoDialog = TurretInfo(canvas, templates).gameObject;
        manager.turretFusionDialog = TurretFusion(canvas, templates).gameObject;

        // The builder and location dialogs have the same shape: a ToolCard on a "card" part, set
        // up for its ToolItemType, an upgrade button and a close button.
        TurretBuilderDialog builder = ViewKit.Dialog<TurretBuilderDialog>(canvas, "turretBuilderDialog");
        builder.card = DialogParts.ToolCard(DialogParts.Part<ToolCard>(builder.transform, "card"), ToolItemType.Builder);
        builder.upgradeButton.onClick.AddListener(builder.UpgradeBtnClick);
        ViewKit.Button(builder.transform, builder.CloseBtnClick);
        manager.turretBuilderDialog = builder.gameObject;

        TurretLocationDialog location = ViewKit.Dialog<TurretLocationDialog>(canvas, "turretLocationDialog");
        location.card = DialogParts.ToolCard(DialogParts.Part<ToolCard>(location.transform, "card"), ToolItemType.Location);
        location.upgradeButton.onClick.AddListener(location.UpgradeBtnClick);
        ViewKit.Button(location.transform, location.CloseBtnClick);
        manager.turretLocationDialog = location.gameObject;

        FireSupportDialog fireSupport = ViewKit.Dialog<FireSupportDialog>(canvas, "fireSupportDialog");
        // The cell is a template that the dialog copies. Its two sprite arrays get two slots each,
        // and those slots are left null here.
        FireSupportPropertyCell cell = DialogParts.Template<FireSupportPropertyCell>(fireSupport.cellPrefab, templates);
        cell.bgSprites = new Sprite[2];
        cell.okSprites = new Sprite[2];
        ViewKit.Button(fireSupport.transform, fireSupport.CloseBtnClick);
        manager.fireSupportDialog = fireSupport.gameObject;

        HeroUpgradeSkinDialog skin = ViewKit.Dialog<HeroUpgradeSkinDialog>(canvas, "upgradeSkinDialog");
        // A format string with a single {0} placeholder for a count.
        skin.remainingText.text = "再观看{0}次视频激活皮肤";
        skin.clickButton.onClick.AddListener(skin.VideoClick);
        ViewKit.Button(skin.transform, skin.CloseClick);
        manager.upgradeSkinDialog = skin.gameObject;
    }

    private static TurretInfoDialog TurretInfo(Transform canvas, Transform templates)
    {
        TurretInfoDialog info = ViewKit.Dialog<TurretInfoDialog>(canvas, "turretInfoDialog");
        info.card = DialogParts.TurretCard(DialogParts.Part<TurretCard>(info.transform, "card"));
        info.extraPropertyBars = new List<TurretExtraPropertyBar>();
        Transform bars = ViewKit.Ui(info.transform, "extraPropertyBars").transform;
        // Four bars, named extraPropertyBar0 to extraPropertyBar3 and added in that order, so a
        // bar's index in extraPropertyBars matches the digit in its name.
        for (int i = 0; i < 4; i++)
        {
            TurretExtraPropertyBar bar = DialogParts.Part<TurretExtraPropertyBar>(bars, "extraPropertyBar" + i);
            bar.iconList = new List<TurretPropertyIcon>();
            // The description text is moved under its toast, keeping its local layout, so hiding
            // the toast also hides the text. The toast starts hidden.
            bar.descText.transform.SetParent(bar.descToast.transform, false);
            bar.descToast.SetActive(false);
            ViewKit.Button(bar.transform, bar.Click);
            info.extraPropertyBars.Add(bar);
        }
        DialogParts.Group(info.transform, "nextCombat", info.nextCombatText);
        DialogParts.Template<TurretBasePropertyBar>(info.basePropertyPrefab, templates);
        info.selectBtn.onClick.AddListener(info.SelectBtnClick);
        info.upgradeBtn.onClick.AddListener(info.UpgradeBtnClick);
        info.fusionBtn.onClick.AddListener(info.FusionClick);
        ViewKit.Button(info.transform, info.CloseBtnClick);
        return info;
    }

    private static TurretFusionDialog TurretFusion(Transform canvas, Transform templates)
    {
        TurretFusionDialog fusion = ViewKit.Dialog<TurretFusionDialog>(canvas, "turretFusionDialog");
        fusion.card = DialogParts.TurretCard(DialogParts.Part<TurretCard>(fusion.transform, "card"));
        TurretFusionItem item = DialogParts.Template<TurretFusionItem>(fusion.itemPrefab, templates);
        // The whole item reacts to a tap through ButtonOn on its own object, and it also gets
        // separate buttons for AddClick and SubClick.
        DialogParts.ButtonOn(item.gameObject, item.Click);
        ViewKit.Button(item.transform, item.AddClick);
        ViewKit.Button(item.transform, item.SubClick);
        // Two placeholders, {0} and {1}, both numbers of experience points.
        fusion.descriptionText.text = "解锁需要{0}点经验，每{1}点经验合成1张";
        fusion.unlockEffect = DialogParts.Effect(fusion.transform, "unlockEffect");
        fusion.fusionEffect = DialogParts.Effect(fusion.transform, "fusionEffect");
        fusion.fusionButton.onClick.AddListener(fusion.FusionClick);
        ViewKit.Button(fusion.transform, fusion.QuickAddClick);
        ViewKit.Button(fusion.transform, fusion.CloseClick);
        return fusion;
    }
}
