using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The turret and hero panel of the "UI" prefab: a TurretHeroPanel with two tabs, the turret
/// collection (TurretPanel with one card container per turret type) and the hero browser
/// (HeroPanel with its preview camera).
/// </summary>
public static class TurretHeroPanelBuilder
{
    public static GameObject Build(Transform canvas, Transform uiRoot, Transform templates)
    {
        TurretHeroPanel panel = UIBuilder.Hidden(canvas, "turretPanel").AddComponent<TurretHeroPanel>();
        Transform p = panel.transform;

        TurretPanel turrets = TurretPanel(p, templates);
        HeroPanel heroes = HeroPanel(UIBuilder.Hidden(p, "heroPanel").transform, uiRoot);
        panel.turretPanel = turrets.gameObject;
        panel.heroPanel = heroes.gameObject;

        // The two tabs: a toggle group keeps one of them on, each shows its page.
        ToggleGroup tabs = ViewKit.Add<ToggleGroup>(p, "tabs");
        panel.turretToggle = ViewKit.Add<Toggle>(tabs.transform, "turretToggle");
        panel.turretToggle.isOn = true;
        panel.turretToggle.group = tabs;
        panel.turretToggle.onValueChanged.AddListener(panel.turretPanel.SetActive);
        panel.heroToggle = ViewKit.Add<Toggle>(tabs.transform, "heroToggle");
        panel.heroToggle.group = tabs;
        panel.heroToggle.onValueChanged.AddListener(panel.heroPanel.SetActive);

        ViewKit.Button(p, panel.ReturnBtnClick);
        ViewKit.Fill(panel);
        return panel.gameObject;
    }

    private static TurretPanel TurretPanel(Transform parent, Transform templates)
    {
        TurretPanel panel = ViewKit.Add<TurretPanel>(parent, "turretPanel");
        panel.view = ViewKit.Fill(ViewKit.Add<ScrollRect>(panel.transform, "view"));
        ViewKit.Fill(panel);
        ToolCard(panel.builder, ToolItemType.Builder);
        ToolCard(panel.location, ToolItemType.Location);
        CardContainer(DialogParts.Template<TurretCardContainer>(panel.cardContainerPrefab, templates), templates);
        return panel;
    }

    /// <summary>The builder or location card above the turret rows; a tap opens its upgrade dialog.</summary>
    private static void ToolCard(Transform slot, ToolItemType type)
    {
        ToolCard card = DialogParts.ToolCard(ViewKit.Fill(slot.gameObject.AddComponent<ToolCard>()), type);
        DialogParts.ButtonOn(slot.gameObject, card.Click);
    }

    /// <summary>One turret type's row: a card slot for each rarity, and its fire-support button.</summary>
    private static void CardContainer(TurretCardContainer container, Transform templates)
    {
        DialogParts.TurretCard(DialogParts.Template<TurretCard>(container.cardPrefab, templates));
        container.titleSprites = new Sprite[4];
        for (var r = TurretRarity.Common; r <= TurretRarity.Legendary; r++)
        {
            ViewKit.Ui(container.cardParent, r.ToString());
        }
        ViewKit.Button(container.transform, container.FireSupportBtnClick);
    }

    private static HeroPanel HeroPanel(Transform page, Transform uiRoot)
    {
        HeroPanel panel = page.gameObject.AddComponent<HeroPanel>();
        Transform p = panel.transform;

        HeroCamera heroCamera = UIBuilder.Hidden(uiRoot, "heroCamera").AddComponent<HeroCamera>();
        heroCamera.root = ViewKit.Ui(heroCamera.transform, "root").transform;
        panel.heroCamera = heroCamera;

        // The page dots: the first dot is the template of the others, its child marks the page shown.
        panel.selectedTag = ViewKit.Ui(ViewKit.Ui(p, "tags").transform, "selectedTag");
        ViewKit.Ui(panel.selectedTag.transform, "on");

        UpgradeSkinButton skin2 = ViewKit.Fill(ViewKit.Ui(p, "skinBtn2", typeof(Button)).AddComponent<UpgradeSkinButton>());
        skin2.GetComponent<Button>().onClick.AddListener(skin2.Click);
        skin2.GetComponent<Button>().onClick.AddListener(UIBuilder.Handler(panel, "SkinBtn2Click"));
        panel.skinBtn2 = skin2;
        panel.skinBtn1 = ViewKit.Add<Button>(p, "skinBtn1");
        panel.skinBtn1.onClick.AddListener(UIBuilder.Handler(panel, "SkinBtn1Click"));
        panel.upgradeEffect = UIBuilder.Hidden(p, "upgradeEffect");
        // HeroPanel.Start puts the stage into this text.
        panel.unlockText = ViewKit.Label(p, "unlockText", "通关第{0}关解锁");
        return ViewKit.Fill(panel);
    }
}
