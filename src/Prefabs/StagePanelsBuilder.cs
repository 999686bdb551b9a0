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
        ViewKit.Button(panel.transform, panel.ReturnBtnClick);
        return ViewKit.Fill(panel).gameObject;
    }

    public static GameObject Tech(Transform canvas)
    {
        TechPanel panel = UIBuilder.Hidden(canvas, "techPanel").AddComponent<TechPanel>();
        Transform p = panel.transform;
        panel.bagPanel = UIBuilder.Hidden(p, "bagPanel").AddComponent<TechBagPanel>();
        panel.selectPageDialog = UIBuilder.Hidden(p, "selectPageDialog");
        panel.upgradeDialog = ViewKit.Dialog<TechUpgradeDialog>(p, "upgradeDialog");
        ViewKit.Button(p, panel.ReturnBtnClick);
        return ViewKit.Fill(panel).gameObject;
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
        panel.selectTurretDialog = UIBuilder.Hidden(p, "selectTurretDialog");
        panel.ruleDialog = UIBuilder.Hidden(p, "ruleDialog");
        panel.rewardOverviewDialog = UIBuilder.Hidden(p, "rewardOverviewDialog");
        ViewKit.Button(p, panel.ReturnClick);
        ViewKit.Button(p, panel.RuleBtnClick);
        ViewKit.Button(p, panel.RewardOverviewBtnClick);
        ViewKit.Button(p, panel.RenameClick);
        return ViewKit.Fill(panel).gameObject;
    }

    /// <summary>A leaderboard row; the top three ranks index three sprites.</summary>
    private static PVELeaderboardCell Cell(PVELeaderboardCell cell)
    {
        cell.bgSprites = new Sprite[3];
        cell.rankSprites = new Sprite[3];
        return cell;
    }
}
