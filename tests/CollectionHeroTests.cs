/*
 * Checks the turret collection, legendary fusion, fire support, heroes, chaser tasks, the stage
 * reward offer and the map panel. Most tests run GameRun scripts and search the printed screen,
 * or, after "quit", the saved JSON. Seed puts a save at stage 9 with units and two Type_1 cards
 * and runs an extra callback last; SeedHero builds on it with hero fragments and a hero record.
 * OnTheMap confirms the slot-unlock panel before the test's own commands. The "Game statics"
 * collection stops xUnit from running these tests in parallel with others in it, which matters
 * because one test uses ItemManager directly.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs 30-38: the turret collection (upgrade, select), legendary fusion, fire support, heroes
/// (pick, place, upgrade, skins, active skill, passive buffs), chaser tasks, the stage reward offer
/// and the map panel.
/// </summary>
[Collection("Game statics")]
public class CollectionHeroTests
{
    /// <summary>A seeded player's way onto the map: log in, then confirm the slot-unlock panel the seeded stage brings.</summary>
    private static string[] OnTheMap(params string[] commands)
    {
        // The confirm tap and the two-second wait always come before the test's commands, so no
        // script repeats them.
        return GameRun.OnTheMap(new[] { "tap confirmButton", "wait 2" }.Concat(commands).ToArray());
    }

    /// <summary>A save at stage 9 with the given best stage, 1000 units and Type_1 cards: 3 Common, 1 Rare.</summary>
    private static void Seed(GameRun run, int bestStage, Action<UserData> more = null)
    {
        run.Seed(data =>
        {
            // Each test opens its feature by the best stage it passes (11, 130, 151, 36, 145),
            // while play resumes at stage 9.
            data.gameData.stage.bestStage = bestStage;
            data.gameData.stage.currentStage = 9;
            data.inventory.consumable.unit = new UInventoryDataBase { id = "id_unit", amount = 1000 };
            data.inventory.turret.datas.Add(new UTurretData { id = "id_turret_1_common", amount = 3, lv = 1, unlocked = true });
            data.inventory.turret.datas.Add(new UTurretData { id = "id_turret_1_rare", amount = 1, lv = 1, unlocked = true });
            // The callback runs after the defaults, so a caller's changes win over them.
            more?.Invoke(data);
        });
    }

    [Fact]
    public void ACardUpgradesAndTheSelectedVariantIsKept()
    {
        using (var run = new GameRun())
        {
            Seed(run, 11);
            string screen = run.Play(OnTheMap("tap buyBtn", "tap turretBtn", "wait 1", "show Common", "tap Common/cardPrefab(Clone)/button",
                "wait 1", "tap turretInfoDialog/upgradeBtn", "wait 2", "show turretInfoDialog", "show unitsText", "tap turretInfoDialog/CloseBtnClick", "wait 1",
                "tap Rare/cardPrefab(Clone)/button", "wait 1", "tap turretInfoDialog/selectBtn", "wait 1", "show", "quit"));

            Assert.Contains("nameText: \"加特林\"", screen);
            Assert.Contains("title: \"加特林\"", screen);
            Assert.Contains("upgradeCardsText: \"1/4\"", screen);
            // Units fall from the seeded 1000 to 900, the price of the single card upgrade.
            Assert.Contains("unitsText: \"900\"", screen);
            // The turret bought at the start stays Type_1 level 1 through the card upgrade and the
            // variant selection.
            Assert.Contains("plate Plate0: Type_1 lv 1", screen);
            Assert.DoesNotContain("KeyNotFoundException", screen);
            // Whitespace is stripped so JSON fragments match however the save is laid out. The
            // save shows the common card at level 2 and the rare variant recorded as the selected
            // type 1.
            string save = Regex.Replace(run.Save("100001.es3"), "\\s", "");
            Assert.Contains("\"lv\":2,\"id\":\"id_turret_1_common\"", save);
            Assert.Contains("{\"type\":1,\"id\":\"id_turret_1_rare\"}", save);
        }
    }

    [Fact]
    public void LowerCardsFuseIntoALockedLegendary()
    {
        using (var run = new GameRun())
        {
            Seed(run, 130);
            string screen = run.Play(OnTheMap("tap CloseBtnClick", "wait 1", "tap turretBtn", "wait 1", "tap Epic/cardPrefab(Clone)/button", "wait 1",
                "tap turretInfoDialog/fusionBtn", "wait 1", "tap QuickAddClick", "wait 1", "show processLabel",
                "tap turretFusionDialog/fusionButton", "wait 1", "show turretFusionDialog", "show unitsText"));

            // QuickAdd brings progress to 5/4, more than the four cards needed. The post-fusion
            // checks search only text printed after the fusion tap, where the label reads 1/8 and
            // units read 900.
            Assert.Contains("processLabel: \"5/4\"", screen);
            string fused = screen.Substring(screen.IndexOf("tapped turretFusionDialog/fusionButton"));
            Assert.Contains("unlockLabel: \"合成经验\"", fused);
            Assert.Contains("processLabel: \"1/8\"", fused);
            Assert.Contains("unitsText: \"900\"", fused);
        }
    }

    [Fact]
    public void FireSupportAddsEveryThresholdTheTypesStarsReach()
    {
        // Starts from an empty save folder and works on ItemManager's items directly, without a
        // GameRun.
        GameRun.FreshSaveFolder();
        TurretItem common = ItemManager.Instance.GetTurretItem("id_turret_1_common");
        TurretItem rare = ItemManager.Instance.GetTurretItem("id_turret_1_rare");
        common.Amount = 1;
        rare.Amount = 1;
        common.Lv = 1;
        rare.Lv = 1;
        // Both variants at level 1 give a 0.1 damage addition, the +10% that the next test shows
        // for 2 stars. The precision 3 compares to three decimal places.
        Assert.Equal(0.1f, rare.GetPropertyAddition(TurretPropertyType.Damage), 3);

        // Raising the common variant to level 3 lifts the damage addition to 0.3, while shoot
        // speed stays at 0.
        common.Lv = 3;
        Assert.Equal(0.3f, rare.GetPropertyAddition(TurretPropertyType.Damage), 3);
        Assert.Equal(0f, rare.GetPropertyAddition(TurretPropertyType.ShootSpeed), 3);
    }

    [Fact]
    public void FireSupportListsTheThresholdsOfATypesStars()
    {
        using (var run = new GameRun())
        {
            Seed(run, 11);
            string screen = run.Play(OnTheMap("tap turretBtn", "wait 1", "show turretPanel", "tap FireSupportBtnClick", "wait 1", "show fireSupportDialog"));

            // With both seeded cards at level 1, the star count shows 2, together with the first
            // threshold's condition and its damage line.
            Assert.Contains("starText: \"2\"", screen);
            Assert.Contains("conditionText: \"总阶数达到2\"", screen);
            Assert.Contains("propertyText: \"攻击伤害+10%\"", screen);
        }
    }
    /// <summary>A save at stage 9, best stage 151, with 1000 hero fragments and ZhaoYun's cards at the given level.</summary>
    private static void SeedHero(GameRun run, int lv, Action<UserData> more = null)
    {
        Seed(run, 151, data =>
        {
            data.inventory.consumable.heroFragment = new UInventoryDataBase { id = "id_hero_fragment", amount = 1000 };
            // unlocked is true only for lv above 0, so lv 0 seeds a hero that still has to be
            // unlocked.
            data.inventory.hero.datas.Add(new UHeroData { id = "id_hero_zhaoyun", amount = 4, lv = lv, unlocked = lv > 0 });
            more?.Invoke(data);
        });
    }

    [Fact]
    public void AHeroIsUnlockedPickedPlacedAndGetsItsSecondSkinAfterTwoAds()
    {
        using (var run = new GameRun())
        {
            SeedHero(run, 0);
            string screen = run.Play(OnTheMap("tap CloseBtnClick", "wait 1", "tap heroBtn", "wait 1", "tap heroToggle", "wait 1", "show upgradeTipText",
                "tap upgradeBtn", "wait 1", "tap selectBtn", "wait 1", "show turretPanel", "tap heroPlate/ZhaoYun(Clone)",
                "tap skinBtn2", "wait 2", "tap upgradeSkinDialog/clickButton", "wait 2", "show upgradeSkinDialog",
                "tap heroPlate/ZhaoYun(Clone)/skinParent/skin2", "tap getItemDialog/CloseBtnClick", "wait 1", "tap upgradeSkinDialog/CloseClick",
                "wait 1", "tap skinBtn1", "wait 1", "tap heroPlate/ZhaoYun(Clone)/skinParent/skin2", "tap skinBtn2", "wait 1",
                "tap heroPlate/ZhaoYun(Clone)/skinParent/skin2"));

            // "takes no touch" and "is not there" are the screen's replies when a tapped object
            // cannot take the tap or does not exist. Here they show the hero on its plate and
            // skin2 taking no tap, skin2 gone under skin 1, and skin2 back but untappable under
            // skin 2.
            Assert.Contains("upgradeTipText: \"解锁英雄\"", screen);
            Assert.Contains("selectBtnText: \"已选择\"", screen);
            // Unlocking the hero spends 100 of the 1000 seeded fragments.
            Assert.Contains("heroFragText: \"900\"", screen);
            Assert.Contains("heroPlate/ZhaoYun(Clone) takes no touch", screen);
            Assert.Contains("activatedTag: \"已激活\"", screen);
            Assert.Contains("heroPlate/ZhaoYun(Clone)/skinParent/skin2 takes no touch", screen);
            Assert.Contains("skin2 is not there", screen.Substring(screen.IndexOf("tapped skinBtn1")));
            Assert.Contains("skin2 takes no touch", screen.Substring(screen.LastIndexOf("> tap skinBtn2")));
        }
    }

    [Fact]
    public void TheActiveSkillOnAFullBarHitsEveryEnemyForHalfItsHp()
    {
        using (var run = new GameRun())
        {
            SeedHero(run, 1, data =>
            {
                data.gameData.global.selectedHero = HeroType.Type_1;
                // heroMp 100 seeds a full skill bar, so the skill button works at once.
                data.gameData.global.heroMp = 100;
            });
            string screen = run.Play(OnTheMap("tap CloseBtnClick", "wait 1", "show", "tap heroSkillBtn", "wait 1", "show"));

            // The screen is split at the tap, so each hp value is checked on the correct side of
            // the skill.
            string before = screen.Substring(0, screen.IndexOf("tapped heroSkillBtn"));
            string after = screen.Substring(screen.IndexOf("tapped heroSkillBtn"));
            Assert.Contains("enemy Tank(Clone): hp 489", before);
            // 489 halved is 244.5, and 245 is what prints. The bar's fill then drops to 0.00.
            Assert.Contains("enemy Tank(Clone): hp 245", after);
            Assert.Contains("processImage: fill 0.00", after);
        }
    }

    [Fact]
    public void ThePassiveSkillPutsItsBuffOnASlotTurretEveryCooldown()
    {
        using (var run = new GameRun())
        {
            SeedHero(run, 1, data =>
            {
                data.gameData.global.selectedHero = HeroType.Type_1;
                data.gameData.stage.slotSaves.Add(new UTurretPlateData { id = 0, lv = 1, type = TurretType.Type_1 });
            });
            // The buff is tapped right after entering, when it is not there yet, and again four
            // seconds later, when it exists but takes no touch. Its appearance is what shows the
            // cooldown passed.
            string screen = run.Play(OnTheMap("tap CloseBtnClick", "tap Slot0/Turret(Clone)/HeroBuff(Clone)", "wait 4",
                "tap Slot0/Turret(Clone)/HeroBuff(Clone)"));

            Assert.Contains("Slot0/Turret(Clone)/HeroBuff(Clone) is not there", screen);
            Assert.Contains("Slot0/Turret(Clone)/HeroBuff(Clone) takes no touch", screen);
        }
    }
    [Fact]
    public void AChaserTaskPaysItsGemsAfterTheQuestIsSwitchedOn()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                data.gameData.stage.bestStage = 36;
                data.gameData.stage.currentStage = 9;
                // 150 kills are already counted, which is enough for the first chaser task to show
                // as claimable.
                data.gameData.task.achievement.killedCnt = 150;
            });
            // ActiveBtnClick switches the quest on and its grant dialog is closed. Then getButton
            // claims the task, and its grant dialog is closed too before the task dialog is shown.
            string screen = run.Play(OnTheMap("tap CloseBtnClick", "wait 1", "show chaserTaskBtn", "tap chaserTaskBtn", "wait 1",
                "tap ActiveBtnClick", "wait 2", "tap getItemDialog/CloseBtnClick", "wait 1", "tap getButton", "wait 2",
                "tap getItemDialog/CloseBtnClick", "wait 1", "show chaserTaskDialog", "quit"));

            Assert.Contains("processText: \"可领取\"", screen);
            string claimed = screen.Substring(screen.LastIndexOf("> show chaserTaskDialog"));
            Assert.DoesNotContain("已完成", claimed);
            // After the claim, the next task shows 150 of 325, and the save read after "quit"
            // holds 180 gems.
            Assert.Contains("processText: \"150/325\"", claimed);
            Assert.Contains("\"id\":\"id_gem\",\"amount\":180", Regex.Replace(run.Save("100001.es3"), "\\s", ""));
        }
    }

    [Fact]
    public void TheStageRewardOfferPopsUpAndGrantsAfterTheAd()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                // Best stage 145 makes the stage reward offer appear on the map.
                data.gameData.stage.bestStage = 145;
                data.gameData.stage.currentStage = 9;
            });
            string screen = run.Play(OnTheMap("tap CloseBtnClick", "wait 1", "show stageRewardPanel", "tap VideoBtnClick", "wait 2",
                "tap getItemDialog/CloseBtnClick", "wait 1", "show", "quit"));

            Assert.Contains("nameText: \"赵云礼包\"", screen);
            // That text must be gone from everything printed after the grant dialog closes.
            Assert.DoesNotContain("关后消失", screen.Substring(screen.IndexOf("tapped getItemDialog/CloseBtnClick")));
            string save = Regex.Replace(run.Save("100001.es3"), "\\s", "");
            // The ad's grant leaves ten hero cards for the hero and 200 gems in the save.
            Assert.Contains("\"id\":\"id_hero_zhaoyun\",\"amount\":10", save);
            Assert.Contains("\"id\":\"id_gem\",\"amount\":200", save);
        }
    }

    [Fact]
    public void TheMapPanelShowsTheOpenChapterAndClosesOnIt()
    {
        using (var run = new GameRun())
        {
            // No seed. The two tag taps must reach no button, tapping chapter2 leaves the panel up
            // (the exact text right after it proves this), and tapping chapter1 closes the panel.
            string screen = run.Play(OnTheMap("tap StageClick", "wait 1", "show mapPanel", "tap chapter1/unlockedTag", "tap chapter2/lockedTag",
                "tap chapter2", "wait 1", "show mapPanel", "tap chapter1", "wait 1", "show mapPanel"));

            Assert.Contains("stageText: \"6~10\"", screen);
            Assert.Contains("chapter1/unlockedTag takes no touch", screen);
            Assert.Contains("chapter2/lockedTag takes no touch", screen);
            Assert.Contains("tapped chapter2\n> wait 1\n> show mapPanel\nchapter1: [button]", screen);
            Assert.Contains("mapPanel is not there", screen);
        }
    }
}
