using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panels of the "UI" prefab that the HUD opens besides the turret and hero panel: shop, runes
/// (tech), chapter map and PVE leaderboard, each inactive until opened, with what it reads when it
/// opens.
/// </summary>
public static class StagePanelsBuilder
{
    public static GameObject Shop(Transform canvas)
    {
        ShopPanel panel = UIBuilder.Hidden(canvas, "shopPanel").AddComponent<ShopPanel>();
        panel.view = ViewKit.Fill(ViewKit.Add<ScrollRect>(panel.transform, "view"));
        panel.contentParent = panel.view.content;
        // ShowStore scrolls to the part of the shop for each StoreType: parts 500 high down a
        // content taller than the 1280 high view, in enum order.
        Array types = Enum.GetValues(typeof(StoreType));
        ((RectTransform)panel.view.transform).sizeDelta = new Vector2(720, 1280);
        panel.view.content.sizeDelta = new Vector2(720, 500 * types.Length);
        var stores = new List<RectTransform>();
        foreach (StoreType t in types)
        {
            var store = (RectTransform)ViewKit.Ui(panel.contentParent, t.ToString()).transform;
            store.anchoredPosition = new Vector2(0, -500 * (int)t);
            stores.Add(store);
        }
        panel.storeTransforms = stores.ToArray();
        panel.techStore = stores[(int)StoreType.Tech].gameObject;
        Stores(panel, stores);
        ViewKit.Button(panel.transform, panel.ReturnBtnClick);
        return ViewKit.Fill(panel).gameObject;
    }

    /// <summary>
    /// The shop's offers, by part: free gems and gem packs; the free, classic and king chests;
    /// the rune chests; the free turrets; the turret cards; the unit and rune fragment packs.
    /// </summary>
    private static void Stores(ShopPanel panel, List<RectTransform> stores)
    {
        Transform gems = stores[(int)StoreType.FreeGem];
        panel.freeGemItem = Pack(gems, "freeGemItem", StoreItemType.Gem, "store_gems_1");
        GemPack(gems, "gemPack1", 60, 6);
        GemPack(gems, "gemPack2", 680, 68);

        Transform chests = stores[(int)StoreType.Chest];
        StoreFreeChest free = DialogParts.Part<StoreFreeChest>(chests, "freeChest");
        // The chest hides the video tag's parent when no free claim is left.
        DialogParts.Group(free.transform, "freePanel", free.videoTag.transform);
        panel.freeChest = free;
        StoreChest classic = DialogParts.Part<StoreChest>(chests, "classicChest");
        classic.type = ChestType.Classic;
        classic.getButton.onClick.AddListener(classic.GetButtonClick);
        StoreKingChest king = DialogParts.Part<StoreKingChest>(chests, "kingChest");
        DialogParts.Group(king.transform, "cdPanel", king.cdText);
        DialogParts.Group(king.transform, "pricePanel", king.priceText);

        Transform tech = stores[(int)StoreType.Tech];
        DialogParts.Group(tech, "lockedPanel", DialogParts.Part<StoreTech>(tech, "storeTech").lockedText);
        DialogParts.Part<StoreFreeTechChest>(tech, "freeTechChest");
        DialogParts.Part<StoreClassicTechChest>(tech, "classicTechChest");

        Transform turrets = stores[(int)StoreType.FreeTurret];
        DialogParts.Part<StoreFreeTurret>(turrets, "freeTurret");
        Transform cards = stores[(int)StoreType.Card];
        DialogParts.Part<StoreTurretCard>(cards, "turretCard");
        for (int i = 0; i < 3; i++)
        {
            DialogParts.Part<StoreFreeTurretItem>(turrets, "freeTurretItem" + i).id = i;
            DialogParts.Part<StoreCardItem>(cards, "cardItem" + i).id = i;
        }

        Transform units = stores[(int)StoreType.Unit];
        Pack(units, "unitPack1", StoreItemType.Unit, "store_units_1");
        Pack(units, "unitPack2", StoreItemType.Unit, "store_units_2");
        Pack(units, "fragmentPack1", StoreItemType.TechFragment, "store_fragments_1");
    }

    /// <summary>A currency pack bound to the shop manager's offer with that id.</summary>
    private static StoreItem Pack(Transform parent, string name, StoreItemType type, string id)
    {
        StoreItem item = DialogParts.Part<StoreItem>(parent, name);
        item.type = type;
        item.itemId = id;
        item.getButton.onClick.AddListener(item.GetButtonClick);
        return item;
    }

    /// <summary>A gem pack sold for money (num gems for price yuan).</summary>
    private static void GemPack(Transform parent, string name, int num, int price)
    {
        StoreGemItem item = DialogParts.Part<StoreGemItem>(parent, name);
        item.num = num;
        item.price = price;
        ViewKit.Button(item.transform, item.Click);
    }

    /// <summary>
    /// The rune panel: the overview of the current page (its slots, two a group, named
    /// "techSlot1_0" for group 1 index 0, and the summed bonuses), the bag of one group (its slots,
    /// and its runes to drag onto them), the page list and the upgrade dialog.
    /// </summary>
    public static GameObject Tech(Transform canvas)
    {
        TechPanel panel = UIBuilder.Hidden(canvas, "techPanel").AddComponent<TechPanel>();
        Transform p = panel.transform;

        TechOverviewPanel overview = DialogParts.Part<TechOverviewPanel>(p, "overviewPanel");
        DialogParts.Template<TechPropertyOverviewBar>(overview.propertyBar, ViewKit.Templates(overview.transform));
        ViewKit.Button(overview.transform, overview.RenameBtnClick);
        ViewKit.Button(overview.transform, overview.SelectPageBtnClick);
        ViewKit.Button(overview.transform, overview.OneKeyRemoveClick);
        ViewKit.Button(overview.transform, overview.GoTechShop);
        panel.overviewPanel = overview.gameObject;
        foreach (TechGroup group in Enum.GetValues(typeof(TechGroup)))
        {
            for (int i = 0; i < 2; i++)
            {
                TechSlot slot = DialogParts.Part<TechSlot>(overview.transform, "techSlot" + ((int)group + 1) + "_" + i);
                slot.group = group;
                slot.index = i;
                // The "unlocks at stage N" label belongs to the lock, shown for a locked slot only.
                slot.unlockStageText.transform.SetParent(slot.lockedTag.transform, false);
                slot.lockedTag.SetActive(false);
                DialogParts.ButtonOn(slot.gameObject, slot.Click);
                panel.firstSlot = panel.firstSlot ?? slot;
            }
        }

        panel.bagPanel = TechBag(UIBuilder.Hidden(p, "bagPanel").AddComponent<TechBagPanel>());

        TechPageDialog pages = ViewKit.Dialog<TechPageDialog>(p, "selectPageDialog");
        pages.contentParent = pages.scrollView.content;
        TechPageBar bar = DialogParts.Template<TechPageBar>(pages.barPrefab, ViewKit.Templates(pages.transform));
        ViewKit.Button(bar.transform, bar.RenameBtnClick);
        ViewKit.Button(pages.transform, pages.CloseClick);
        panel.selectPageDialog = pages.gameObject;

        TechUpgradeDialog upgrade = ViewKit.Dialog<TechUpgradeDialog>(p, "upgradeDialog");
        DialogParts.Group(upgrade.transform, "costPanel", upgrade.upgradeCostText);
        // The next level's rune sits in techBg2, and the max cost on its button, so both hide at level 5.
        foreach (Component part in new Component[] { upgrade.techImage2, upgrade.techLvImage2, upgrade.techNameText2, upgrade.techNumText2 })
        {
            part.transform.SetParent(upgrade.techBg2.transform, false);
        }
        upgrade.upgradeMaxCostText.transform.SetParent(upgrade.upgradeMaxBtn.transform, false);
        upgrade.upgradeBtn.onClick.AddListener(upgrade.UpgradeClick);
        upgrade.upgradeMaxBtn.onClick.AddListener(upgrade.UpgradeMaxClick);
        upgrade.resetBtn.onClick.AddListener(upgrade.ResetClick);
        ViewKit.Button(upgrade.transform, upgrade.AddClick);
        ViewKit.Button(upgrade.transform, upgrade.SubClick);
        ViewKit.Button(upgrade.transform, upgrade.MaxClick);
        ViewKit.Button(upgrade.transform, upgrade.CloseClick);
        panel.upgradeDialog = upgrade;

        ViewKit.Button(p, panel.ReturnBtnClick);
        return ViewKit.Fill(panel).gameObject;
    }

    /// <summary>
    /// The bag panel: a toggle per group ("groupToggle1" ...) and per level ("lvToggle1" ...), and
    /// the bag template, with its slot template per group ("bagSlot1" ...) and its rune template
    /// ("techPrefab"), whose copies are dragged onto the slots.
    /// </summary>
    private static TechBagPanel TechBag(TechBagPanel bag)
    {
        Transform b = bag.transform;
        bag.techGroupToggleGroup = ViewKit.Add<ToggleGroup>(b, "techGroupToggleGroup");
        bag.lvToggleGroup = ViewKit.Add<ToggleGroup>(b, "lvToggleGroup");
        foreach (TechGroup group in Enum.GetValues(typeof(TechGroup)))
        {
            Toggle toggle = ViewKit.Add<Toggle>(bag.techGroupToggleGroup.transform, "groupToggle" + ((int)group + 1));
            toggle.group = bag.techGroupToggleGroup;
            TechGroupToggle groupToggle = toggle.gameObject.AddComponent<TechGroupToggle>();
            groupToggle.techGroup = group;
            groupToggle.onGroupToggleEvent = new TechGroupToggle.TechGroupToggleEvent();
            groupToggle.onGroupToggleEvent.AddListener(bag.OnGroupToggleValueChanged);
            bag.groupToggles[group] = toggle;
        }
        for (int lv = 1; lv <= 5; lv++)
        {
            Toggle toggle = ViewKit.Add<Toggle>(bag.lvToggleGroup.transform, "lvToggle" + lv);
            toggle.group = bag.lvToggleGroup;
            TechLvToggle lvToggle = toggle.gameObject.AddComponent<TechLvToggle>();
            lvToggle.lv = lv;
            lvToggle.onLvToggleEvent = new TechLvToggle.TechLvToggleEvent();
            lvToggle.onLvToggleEvent.AddListener(bag.OnTechLvValueChanged);
        }

        Transform templates = ViewKit.Templates(b);
        TechBag techBag = DialogParts.Template<TechBag>(ViewKit.Ui(templates, "techBagPrefab"), templates);
        bag.techBagPrefab = techBag.gameObject;
        Transform bagTemplates = ViewKit.Templates(techBag.transform);
        Technology tech = DialogParts.Template<Technology>(techBag.techPrefab, bagTemplates);
        DialogParts.ButtonOn(tech.gameObject, tech.OnClick);
        techBag.highlight.SetActive(false);
        foreach (TechGroup group in Enum.GetValues(typeof(TechGroup)))
        {
            TechBagSlot slot = DialogParts.Template<TechBagSlot>(ViewKit.Ui(bagTemplates, "bagSlot" + ((int)group + 1)), bagTemplates);
            DialogParts.Group(slot.transform, "lockedPanel", slot.unlockStageText);
            // The rune's name and bonus show only while the slot holds one.
            foreach (Text label in new[] { slot.techNameText, slot.propertyNameText, slot.propertyValueText })
            {
                label.transform.SetParent(slot.labels.transform, false);
            }
            DialogParts.ButtonOn(slot.gameObject, slot.Click);
            techBag.slotPrefabs[group] = slot.gameObject;
        }
        ViewKit.Button(techBag.transform, techBag.GoTechShop);
        return ViewKit.Fill(bag);
    }

    /// <summary>One pivot per chapter of the StageManager asset, "chapter1" and so on (map names hold spaces).</summary>
    public static GameObject Map(Transform canvas)
    {
        MapPanel panel = UIBuilder.Hidden(canvas, "mapPanel").AddComponent<MapPanel>();
        panel.pivots = new List<MapPivot>();
        StageManager stages = StageManager.Instance;
        if (stages != null && stages.chapters != null)
        {
            foreach (Chapter chapter in stages.chapters)
            {
                // The pivot adds its own click listener in Start.
                MapPivot pivot = ViewKit.Ui(panel.transform, "chapter" + chapter.id, typeof(Button)).AddComponent<MapPivot>();
                pivot.mapId = chapter.map;
                pivot.lockedTag = ViewKit.Ui(pivot.transform, "lockedTag");
                pivot.unlockedTag = ViewKit.Ui(pivot.transform, "unlockedTag");
                panel.pivots.Add(ViewKit.Fill(pivot));
            }
        }
        ViewKit.Button(panel.transform, panel.ReturnClick);
        return ViewKit.Fill(panel).gameObject;
    }

    public static GameObject PveRank(Transform canvas, Transform templates)
    {
        PVERankPanel panel = UIBuilder.Hidden(canvas, "pveRankPanel").AddComponent<PVERankPanel>();
        Transform p = panel.transform;
        panel.scrollView = ViewKit.Fill(ViewKit.Add<ScrollRect>(p, "scrollView"));
        panel.cellPrefab = ViewKit.Ui(templates, "cellPrefab");
        Cell(DialogParts.Template<PVELeaderboardCell>(panel.cellPrefab, templates));
        panel.mineCell = Cell(DialogParts.Part<PVELeaderboardCell>(p, "mineCell"));

        PVERewardCell reward = DialogParts.Part<PVERewardCell>(p, "myRewardCell");
        reward.bgSprites = new Sprite[3];
        reward.rankSprites = new Sprite[3];
        DialogParts.ItemDisplay(reward.rewardPrefab, templates);
        panel.myRewardCell = reward;

        Button start = ViewKit.Add<Button>(p, "startBtn");
        start.onClick.AddListener(panel.StartBtnClick);
        panel.startBtn = start.gameObject;
        panel.startText = ViewKit.Label(start.transform, "startText");
        panel.videoTag = ViewKit.Ui(start.transform, "videoTag");

        panel.leagueUpgradeAnim = UIBuilder.Hidden(p, "leagueUpgradeAnim");
        panel.selectTurretDialog = SelectTurretDialog(p, templates);
        DialogBase rule = ViewKit.Dialog<DialogBase>(p, "ruleDialog");
        ViewKit.Button(rule.transform, rule.CloseBtnClick);
        panel.ruleDialog = rule.gameObject;
        panel.rewardOverviewDialog = RewardOverviewDialog(p, templates);
        ViewKit.Button(p, panel.ReturnClick);
        ViewKit.Button(p, panel.RuleBtnClick);
        ViewKit.Button(p, panel.RewardOverviewBtnClick);
        ViewKit.Button(p, panel.RenameClick);
        return ViewKit.Fill(panel).gameObject;
    }

    /// <summary>The PVE turret choice: a container per turret type, a card per turret of that type.</summary>
    private static GameObject SelectTurretDialog(Transform parent, Transform templates)
    {
        PVETurretSelectDialog dialog = ViewKit.Dialog<PVETurretSelectDialog>(parent, "selectTurretDialog");
        PVECardContainer container = DialogParts.Template<PVECardContainer>(dialog.containerPrefab, templates);
        PVETurretCard card = DialogParts.Template<PVETurretCard>(container.cardPrefab, templates);
        card.bgSprites = new Sprite[4];
        card.button.onClick.AddListener(card.Click);
        DialogParts.ButtonOn(dialog.startBtn, dialog.StartGameClick);
        ViewKit.Button(dialog.transform, dialog.CloseClick);
        return dialog.gameObject;
    }

    /// <summary>The rank rewards of each league, a row per rank band; the arrows are wired by the dialog.</summary>
    private static GameObject RewardOverviewDialog(Transform parent, Transform templates)
    {
        PVERewardOverviewDialog dialog = ViewKit.Dialog<PVERewardOverviewDialog>(parent, "rewardOverviewDialog");
        PVERewardCell cell = DialogParts.Template<PVERewardCell>(dialog.cellPrefab, templates);
        cell.bgSprites = new Sprite[3];
        cell.rankSprites = new Sprite[3];
        DialogParts.ItemDisplay(cell.rewardPrefab, templates);
        ViewKit.Button(dialog.transform, dialog.CloseBtnClick);
        return dialog.gameObject;
    }

    /// <summary>A leaderboard row; the top three ranks index three sprites.</summary>
    private static PVELeaderboardCell Cell(PVELeaderboardCell cell)
    {
        cell.bgSprites = new Sprite[3];
        cell.rankSprites = new Sprite[3];
        return cell;
    }
}
