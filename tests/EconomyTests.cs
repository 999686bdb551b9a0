/*
 * Tests shop purchases, chests, daily and online rewards, the surprise gift, runes and rune pages,
 * the leaderboard and minors' payment limits. Most tests log in a new player through Login before
 * their own commands. Seed gives a best stage and 1000 gems, and SeedRunes builds a rune setup
 * with an optional equipped rune. Assertions read the printed screen, often cut by After to what
 * follows one command, and some read the saved JSON written by "quit". A few tests call
 * AntiAddiction, RewardManager or GameVal directly after FreshSaveFolder, and the online-tier test
 * puts back the reward it adds to shared config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// Jobs 39 (open a chest), 40 (shop currency packs), 41 (free turret), 42 (turret cards), 43 (rune
/// chests), 44 (gem packs with the minors' limits), 45 (daily sign-in), 46 (online rewards), 47
/// (surprise gift), 48 (upgrade or reset a rune), 49 (equip and unequip runes), 50 (unlock a rune
/// slot early), 51 (rune pages), 52 (rune bonuses in play) and 53 (stage leaderboard), and the
/// change callback of a saved value (GameVal).
/// </summary>
[Collection("Game statics")]
public class EconomyTests
{
    /// <summary>
    /// The IDs passed to GameRun.NewPlayer, and in one test to AntiAddiction.SetPlayerID. The
    /// payment-limit tests use Minor.
    /// </summary>
    private const string Adult = GameRun.Adult;
    private const string Minor = GameRun.Minor;

    /// <summary>A new player's first start with that ID, up to the map, then the commands given.</summary>
    private static string[] Login(string id, params string[] then)
    {
        // The age-tip confirm and the eight-second wait come first, so the test's commands start
        // on the map.
        return GameRun.NewPlayer(id, new[] { "tap tipDialog/ConfirmClick", "wait 8" }.Concat(then).ToArray());
    }

    /// <summary>A player who has reached that stage, with 1000 gems.</summary>
    private static void Seed(GameRun run, int bestStage, Action<UserData> more = null)
    {
        run.Seed(data =>
        {
            data.gameData.stage.bestStage = bestStage;
            // These lines write into the existing gem record instead of replacing it, so the
            // default save must already hold one.
            data.inventory.consumable.gem.id = "id_gem";
            data.inventory.consumable.gem.amount = 1000;
            more?.Invoke(data);
        });
    }

    /// <summary>
    /// A player past the rune stage (90) with 1000 gems, 500 rune fragments and two level 1 attack
    /// runes; the rune given is equipped on group 2's first slot at that level.
    /// </summary>
    private static void SeedRunes(GameRun run, string equipped = null, int lv = 0)
    {
        run.Seed(data =>
        {
            data.gameData.stage.bestStage = 90;
            data.inventory.consumable.gem.id = "id_gem";
            data.inventory.consumable.gem.amount = 1000;
            data.inventory.consumable.techFragment.id = "id_tech_fragment";
            data.inventory.consumable.techFragment.amount = 500;
            // nums counts copies per rune level, with index 0 for level 1, so {2,0,0,0,0} means
            // two level 1 attack runes.
            data.inventory.tech.datas.Add(new UTechData { id = "id_tech_damage", nums = new[] { 2, 0, 0, 0, 0 } });
            if (equipped != null)
            {
                var page = new UTechPageData { id = 0, name = "符文页1", unlocked = true };
                // Two slots are added per TechGroup in enum order, so with groups A, B, … the
                // indices run A0, A1, B0, B1. Index 2 is therefore the second group's first slot.
                foreach (TechGroup group in Enum.GetValues(typeof(TechGroup)))
                {
                    for (int i = 0; i < 2; i++)
                    {
                        page.techSlotDatas.Add(new UTechSlotData { group = group, index = i });
                    }
                }
                page.techSlotDatas[2].techId = equipped;
                page.techSlotDatas[2].techLv = lv;
                data.gameData.techPage.datas.Add(page);
                var nums = new int[5];
                // The equipped rune's own copy is counted at its level, so lv must be 1 to 5
                // whenever a rune is given. The default 0 works only with equipped left null.
                nums[lv - 1] = 1;
                data.inventory.tech.datas.Add(new UTechData { id = equipped, nums = nums });
            }
        });
    }

    /// <summary>The text after the last command that starts so.</summary>
    private static string After(string screen, string command)
    {
        // The "> " prefix matches only echoed command lines. If the command never ran, LastIndexOf
        // gives -1 and Substring throws.
        return screen.Substring(screen.LastIndexOf("> " + command));
    }

    [Fact]
    public void AChestOpensFreeThenForGemsAndTakesABonusCardAfterTheAd()
    {
        using (var run = new GameRun())
        {
            // The free chest was claimed once today, an hour ago: its next claim is by ad.
            Seed(run, 40, data => data.inventory.chest.datas.Add(new UChestData
            {
                id = "id_chest_free", videoFreeCount = 1, day = DateTime.Today, freeLastTime = DateTime.Now.AddHours(-1), firstGet = false
            }));
            // Order: the free chest's ad claim, three clicks through the opened panel, the bonus
            // card by additionButton, one more click, then the king chest bought for gems.
            string screen = run.Play(Login(Adult, "tap shopBtn", "wait 1.5", "show classicChest", "tap freeChest/getButton", "wait 3",
                "tap openChestPanel/Click", "wait 2", "tap openChestPanel/Click", "wait 2", "tap openChestPanel/Click", "wait 2",
                "tap additionButton", "wait 3", "tap openChestPanel/Click", "wait 2", "show openChestPanel", "tap CloseClick", "wait 1",
                "tap kingChest/getButton", "wait 1", "tap openChestPanel/Click", "wait 2", "show openChestPanel", "tap CloseClick", "wait 1.5",
                "show freeChest", "show shopPanel/gemsText"));

            // grid is the text of the first opened-chest panel shown, up to the first close tap,
            // and it must list three items.
            int shown = screen.IndexOf("> show openChestPanel");
            string grid = screen.Substring(shown, screen.IndexOf("> tap CloseClick") - shown);
            int tapped = screen.IndexOf("> tap freeChest/getButton");
            // Exactly one ad line appears between tapping the free chest and the first click on
            // the opened panel, so the claim played a single video.
            Assert.Single(Regex.Matches(screen.Substring(tapped, screen.IndexOf("> tap openChestPanel") - tapped), "\\[ad\\] ShowVideo"));
            Assert.Contains("今日剩余次数1", After(screen, "show freeChest"));
            Assert.Contains("nameText: \"经典宝箱\"", screen);
            Assert.Contains("[ad] ShowVideo", screen);
            Assert.Equal(3, Regex.Matches(grid, "displayName").Count);
            Assert.Contains("buy chest:King success!", screen);
            // The final gem balance is checked within a range rather than as one value.
            Match gems = Regex.Match(After(screen, "show shopPanel/gemsText"), "gemsText: \"(\\d+)\"");
            Assert.InRange(int.Parse(gems.Groups[1].Value), 700, 760);
        }
    }

    [Fact]
    public void CurrencyPacksComeFreeThenByAdThenForGems()
    {
        using (var run = new GameRun())
        {
            Seed(run, 40);
            // The free gem item comes first, then unitPack1 twice, the second claim going through
            // an ad, then unitPack2.
            string screen = run.Play(Login(Adult, "tap shopBtn", "wait 1.5", "tap freeGemItem/getButton", "wait 1",
                "show getItemDialog", "tap getItemDialog/CloseBtnClick", "wait 1", "tap unitPack1/getButton", "wait 1",
                "tap getItemDialog/CloseBtnClick", "wait 1", "tap unitPack1/getButton", "wait 3",
                "show getItemDialog", "tap getItemDialog/CloseBtnClick", "wait 1", "tap unitPack2/getButton", "wait 1",
                "tap getItemDialog/CloseBtnClick", "wait 1.5", "show shopPanel"));

            // The count and name must sit on consecutive lines, so they belong to the same granted
            // item.
            Assert.Contains("countText: \"X10\"\nnameText: \"钻石\"", screen);
            Assert.Contains("[ad] ShowVideo", After(screen, "tap unitPack1"));
            Assert.Contains("countText: \"X100\"\nnameText: \"零件\"", screen);
            Assert.Contains("gemsText: \"960\"", screen);
            Assert.Contains("partsText: \"1200\"", screen);
        }
    }

    [Fact]
    public void AFreeTurretFromTheShopLandsOnAPlateAfterTheAd()
    {
        using (var run = new GameRun())
        {
            Seed(run, 40);
            // After the video the turret lands on Plate0 at level 1, and the item's button no
            // longer presses.
            string screen = run.Play(Login(Adult, "tap shopBtn", "wait 1.5", "tap freeTurretItem1/button", "wait 3",
                "tap getTurretDialog/CloseBtnClick", "wait 1", "show freeTurretItem1", "tap ReturnBtnClick", "wait 1", "show"));

            Assert.Contains("[ad] ShowVideo", screen);
            Assert.Contains("button: [button, can't press]", After(screen, "show freeTurretItem1"));
            Assert.Matches("plate Plate0: Type_\\d lv 1", After(screen, "show"));
        }
    }

    [Fact]
    public void TurretCardsFromTheCardZoneAreAddedAfterTheAd()
    {
        using (var run = new GameRun())
        {
            Seed(run, 40);
            // The card item's button can't be pressed afterwards, so each card offer is taken
            // once.
            string screen = run.Play(Login(Adult, "tap shopBtn", "wait 1.5", "tap cardItem0/button", "wait 3",
                "show getItemDialog", "tap getItemDialog/CloseBtnClick", "wait 1", "show cardItem0", "quit"));

            Assert.Contains("[ad] ShowVideo", screen);
            Assert.Contains("countText: \"X1\"", After(screen, "show getItemDialog"));
            Assert.Contains("button: [button, can't press]", After(screen, "show cardItem0"));
        }
    }

    [Fact]
    public void AMinorBuysAGemPackWithinTheLimitAndIsRefusedAboveIt()
    {
        using (var run = new GameRun())
        {
            Seed(run, 40);
            // The TZ built here puts the game's local clock near noon. Example: at 20:00 UTC, 12 −
            // 20 = −8, normalized to 16, and since 16 is over 11 it becomes −8, giving
            // "Etc/GMT+8". Tz names of this form invert the sign, so that zone is UTC−8 and local
            // time is 12:00.
            int offset = ((12 - DateTime.UtcNow.Hour) % 24 + 24) % 24;
            offset = offset > 11 ? offset - 24 : offset;
            run.Settings["TZ"] = offset >= 0 ? "Etc/GMT-" + offset : "Etc/GMT+" + -offset;
            string screen = run.Play(Login(Minor, "tap shopBtn", "wait 1.5", "tap gemPack1/Click", "wait 2",
                "tap gemPack2/Click", "wait 2", "show tipDialog", "tap tipDialog/ConfirmClick", "wait 2", "show shopPanel/gemsText"));

            Assert.Contains("未满16周岁的用户单次充值不超过50元", screen);
            // The refusal names gemPack2's 68 and the 6 already paid this month for gemPack1. Only
            // the first pack's gems are added, which gives 1060.
            Assert.Contains("本次充值68元，本月已充值6元", screen);
            Assert.Contains("gemsText: \"1060\"", After(screen, "show shopPanel/gemsText"));
        }
    }

    [Fact]
    public void AMinorsMonthlyTotalIsCappedAndStartsAgainTheNextMonth()
    {
        GameRun.FreshSaveFolder();
        AntiAddiction limits = AntiAddiction.GetIns();
        var now = new DateTime(2026, 3, 10, 12, 0, 0);
        limits.SetCurrentGameAccount("100001", true, "2009-06-01");
        limits.SetPlayerID(Minor, "2009-06-01", now);
        // Amounts are passed in hundredths, so 350 * 100 records 350 paid this month.
        limits.AddPaymentAmount(350 * 100);

        // Sixteen: at most 100 yuan at once and 400 a month.
        Assert.Equal(PaymentAmountState.NotMouthAmoun, limits.GetPaymentAmountState(now, 68 * 100));
        Assert.Equal(PaymentAmountState.Normal, limits.GetPaymentAmountState(now, 30 * 100));
        Assert.Equal(PaymentAmountState.Normal, limits.GetPaymentAmountState(now.AddMonths(1), 68 * 100));
    }

    [Fact]
    public void SigningInGrantsTheDayThenOnceMoreByAd()
    {
        using (var run = new GameRun())
        {
            Seed(run, 40);
            string screen = run.Play(Login(Adult, "tap signInBtn", "wait 3.5", "tap signBtn", "wait 1", "show getItemDialog",
                "tap getItemDialog/CloseBtnClick", "wait 1", "show signInDialog/doublePanel", "tap doubleBtn", "wait 3",
                "tap getItemDialog/CloseBtnClick", "wait 1", "show signInDialog/doublePanel", "quit"));

            Assert.Contains("countText: \"X20\"\nnameText: \"钻石\"", screen);
            Assert.Contains("btnText: \"再领1次\"", screen);
            Assert.Contains("[ad] ShowVideo", After(screen, "tap doubleBtn"));
            Assert.Contains("btnText: \"已领取\"", After(screen, "show signInDialog/doublePanel"));
            // 1000 seeded + 20 from signing in + 20 more by the ad = 1040. It is read from the raw
            // save, and the regex allows the save's whitespace.
            Assert.Equal("1040", Regex.Match(run.Save("100001.es3"), "\"gem\": \\{\\s*\"id\": \"id_gem\",\\s*\"amount\": (\\d+)").Groups[1].Value);
        }
    }

    [Fact]
    public void AnOnlineRewardIsClaimedOnceItsTimeIsPlayed()
    {
        using (var run = new GameRun())
        {
            Seed(run, 40);
            string screen = run.Play(Login(Adult, "tap OnlineBtnClick", "wait 1", "show onlineRewardDialog",
                "tap onlineRewardDialog/CloseBtnClick", "wait 60", "tap OnlineBtnClick", "wait 1", "tap GetBtnClick", "wait 1",
                "show getItemDialog", "tap getItemDialog/CloseBtnClick", "wait 1", "show onlineRewardDialog", "tap GetBtnClick",
                "wait 1", "show getItemDialog"));

            // Before any time is played the button shows its waiting text. After 60 s the tier
            // pays X10 gems and shows as claimed, and a second GetBtnClick opens no grant dialog.
            Assert.Contains("buttonText: \"再玩一会\"", screen);
            Assert.Contains("countText: \"X10\"\nnameText: \"钻石\"", screen);
            Assert.Contains("statusText: \"已领取\"", After(screen, "show onlineRewardDialog"));
            Assert.Contains("getItemDialog is not there", After(screen, "show getItemDialog"));
        }
    }

    [Fact]
    public void TheClaimButtonSkipsATierClaimedFromItsSlot()
    {
        using (var run = new GameRun())
        {
            Seed(run, 40);
            // tier0 is claimed from its own slot at 60 s. After 240 s more, GetBtnClick passes
            // over it and grants the next tier's 100 units.
            string screen = run.Play(Login(Adult, "wait 60", "tap OnlineBtnClick", "wait 1", "tap tier0/Click", "wait 1",
                "tap getItemDialog/CloseBtnClick", "wait 240", "tap GetBtnClick", "wait 1", "show getItemDialog"));

            Assert.Contains("countText: \"X100\"\nnameText: \"零件\"", After(screen, "show getItemDialog"));
        }
    }

    [Fact]
    public void EachNewDayAnOnlineTierOffersTheNextRewardOfItsPool()
    {
        GameRun.FreshSaveFolder();
        UserDataManager.GameData.stage.bestStage = 40;
        // tier 0's pool belongs to the shared RewardConfig. The added units reward makes it two
        // entries long, and the finally block removes index 1 so later tests see the pool as
        // before.
        var pool = RewardConfig.Instance.onlineRewards[0].rewards;
        pool.Add(new GameReward { type = RewardType.Units, count = 100 });
        // A RewardManager on a fresh GameObject, destroyed in the finally block even if an
        // assertion fails.
        var manager = new GameObject("RewardManager").AddComponent<RewardManager>();
        try
        {
            var ids = new string[3];
            for (int day = 0; day < 3; day++)
            {
                // Setting day to yesterday makes UpdateOnlineData treat each call as a new day.
                manager.OnlineData.day = DateTime.Today.AddDays(-1);
                manager.UpdateOnlineData();
                ids[day] = manager.OnlineData.items[0].itemId;
                Assert.False(manager.OnlineData.items[0].isGet);
                // Marking the tier claimed lets the next round show that a new day resets isGet to
                // false.
                manager.OnlineData.items[0].isGet = true;
            }
            // With the gem reward at index 0 and the added units at 1, successive days step
            // through the pool and wrap: gem, unit, gem.
            Assert.Equal(new[] { "id_gem", "id_unit", "id_gem" }, ids);
        }
        finally
        {
            pool.RemoveAt(1);
            UnityEngine.Object.DestroyImmediate(manager.gameObject);
        }
    }

    [Fact]
    public void AGameValsListenerReadsTheNewValueAndHearsTheChangeToNull()
    {
        // Five assignments give three events: a repeated equal value ("a", then null again) fires
        // nothing. The listener reads the new value, so the event fires after the assignment, and
        // the change to null is heard like any other change.
        var val = new GameVal<string> { onValueChanged = new UnityEvent() };
        var heard = new List<string>();
        val.onValueChanged.AddListener(() => heard.Add(val.Value));

        val.Value = "a";
        val.Value = "a";
        val.Value = "b";
        val.Value = null;
        val.Value = null;
        Assert.Equal(new[] { "a", "b", null }, heard);
    }

    [Fact]
    public void TheSurpriseGiftFallsAndGrantsItsItemsAfterTheAd()
    {
        using (var run = new GameRun())
        {
            Seed(run, 40);
            // The test waits 121 s before tapping the gift icon. The grant must show 10 to 19
            // gems, which X1\d matches, plus a coin item.
            string screen = run.Play(Login(Adult, "wait 121", "tap heavenlyWelfareIcon", "wait 1", "tap VideoBtnClick",
                "wait 3", "show getItemDialog"));

            Assert.Contains("[ad] ShowVideo", screen);
            Assert.Matches("countText: \"X1\\d\"\nnameText: \"钻石\"", After(screen, "show getItemDialog"));
            Assert.Contains("nameText: \"金币\"", After(screen, "show getItemDialog"));
        }
    }

    [Fact]
    public void RuneChestsGrantRunesByAdAndForGems()
    {
        using (var run = new GameRun())
        {
            // Best stage 90 opens the rune chests. The free one goes through an ad, and the
            // classic one is paid in gems, so its grant is the last dialog shown.
            Seed(run, 90);
            string screen = run.Play(Login(Adult, "tap shopBtn", "wait 1.5", "tap freeTechChest/getButton", "wait 3",
                "show getItemDialog", "tap getItemDialog/CloseBtnClick", "wait 1", "tap classicTechChest/getButton", "wait 1",
                "show getItemDialog"));

            Assert.Contains("[ad] ShowVideo", screen);
            Assert.Contains("countText: \"X1\"\nnameText: \"攻速符文\"", screen);
            Assert.Contains("countText: \"X2\"\nnameText: \"攻击符文\"", After(screen, "show getItemDialog"));
            Assert.Contains("countText: \"X1\"\nnameText: \"削弱符文\"", After(screen, "show getItemDialog"));
        }
    }

    [Fact]
    public void ARuneIsUpgradedWithFragmentsAndResetForHalfBack()
    {
        using (var run = new GameRun())
        {
            // Trace from 500 fragments: the upgrade to level 2 costs 20, leaving 480, and shows
            // 10%. The reset refunds half, 10, giving 490, and puts the rune back at 5% with two
            // copies owned. Upgrade-to-max then takes it to level 5.
            SeedRunes(run);
            string screen = run.Play(Login(Adult, "tap techButton", "wait 1.5", "tap techSlot1_0", "wait 1",
                "tap techPrefab(Clone)", "wait 1", "tap upgradeBtn", "wait 1.5", "show upgradeDialog", "show techPanel/fragText",
                "tap resetBtn", "wait 1.5", "show techPanel/fragText", "show upgradeDialog", "tap upgradeMaxBtn", "wait 1.5", "show techPanel"));

            Assert.Contains("propertyValueText: \"10%\"", screen);
            Assert.Contains("fragText: \"480\"", screen);
            Assert.Contains("fragText: \"490\"", screen);
            Assert.Contains("propertyValueText: \"5%\"", After(screen, "show upgradeDialog"));
            Assert.Contains("techNumText1: \"拥有:2\"", After(screen, "show upgradeDialog"));
            // At level 5 nothing of a next level shows: neither its rune nor the upgrade-to-max cost.
            string max = After(screen, "show techPanel");
            Assert.Contains("upgradeBtnText: \"已满级\"", max);
            Assert.DoesNotContain("techNameText2", max);
            Assert.DoesNotContain("upgradeMaxCostText", max);
        }
    }

    [Fact]
    public void AnEquippedRuneIsUpgradedFromItsSlotForOneCopysPrice()
    {
        using (var run = new GameRun())
        {
            // The equipped rune sits at level 1 in slot techSlot2_0's group and is upgraded from
            // there, leaving 480 fragments.
            SeedRunes(run, "id_tech_enemy_blood", 1);
            string screen = run.Play(Login(Adult, "tap techButton", "wait 1.5", "tap techSlot2_0", "wait 1", "tap bagSlot2(Clone)",
                "wait 1", "tap upgradeBtn", "wait 1.5", "show upgradeDialog", "show techPanel/fragText", "quit"));

            Assert.Contains("propertyValueText: \"8%\"", screen);
            Assert.Contains("upgradeCostText: \"40\"", screen);
            Assert.Contains("fragText: \"480\"", screen);
            // nums [0,1,0,0,0]: the single equipped copy now counts at level 2.
            Assert.Matches("\"nums\": \\[\\s*0,\\s*1,\\s*0,\\s*0,\\s*0\\s*\\],\\s*\"id\": \"id_tech_enemy_blood\"", run.Save("100001.es3"));
        }
    }

    [Fact]
    public void ARuneIsDraggedOntoASlotAndBackIntoTheBag()
    {
        using (var run = new GameRun())
        {
            SeedRunes(run);
            // One attack rune is dragged onto bag slot 1 to equip it, which leaves one copy. The
            // overview then shows its 5%. Dragging it back empties the slot, and the copy count
            // returns to 2.
            string screen = run.Play(Login(Adult, "tap techButton", "wait 1.5", "tap techSlot1_0", "wait 1",
                "drag techPrefab(Clone) bagSlot1(Clone)", "wait 1", "show bagPanel", "tap techPanel/ReturnBtnClick", "wait 1",
                "show overviewPanel", "tap techSlot1_0", "wait 1", "drag bagSlot1(Clone) techBagPrefab(Clone)", "wait 1",
                "show bagPanel", "tap groupToggle2", "wait 1", "show techPanel", "quit"));

            // The first bag listing is cut off at the return tap, so it holds only the state right
            // after equipping.
            int first = screen.IndexOf("> show bagPanel");
            string equipped = screen.Substring(first, screen.IndexOf("> tap techPanel/ReturnBtnClick") - first);
            Assert.Contains("techNameText: \"攻击符文\"", equipped);
            Assert.Contains("numText: \"1\"", equipped);
            string overview = After(screen, "show overviewPanel");
            Assert.Contains("propertyValueText: \"5%\"", overview.Substring(0, overview.IndexOf("> tap techSlot1_0")));
            Assert.DoesNotContain("techNameText", After(screen, "show bagPanel"));
            Assert.Contains("numText: \"2\"", After(screen, "show bagPanel"));
            Assert.Contains("nameText: \"削弱符文\"", After(screen, "show techPanel"));
        }
    }

    [Fact]
    public void ARuneSlotIsUnlockedEarlyForGems()
    {
        using (var run = new GameRun())
        {
            SeedRunes(run);
            // techSlot1_1 is still locked at this stage, so tapping it offers an early unlock for
            // 120 gems. 1000 − 120 leaves 880.
            string screen = run.Play(Login(Adult, "tap techButton", "wait 1.5", "tap techSlot1_1", "wait 1",
                "show confirmDialog", "tap confirmDialog/ConfirmClick", "wait 1.5", "show techPanel/gemText", "tap techSlot1_1",
                "wait 1", "show bagPanel"));

            Assert.Contains("120钻石", screen);
            Assert.Contains("gemText: \"880\"", screen);
            Assert.Contains("groupToggle1: [x]", After(screen, "show bagPanel"));
        }
    }

    [Fact]
    public void ARunePageIsBoughtSelectedAndRenamed()
    {
        using (var run = new GameRun())
        {
            SeedRunes(run);
            // The second page costs 200 gems, leaving 800, and "type inputField Attack" enters the
            // new name before the confirm.
            string screen = run.Play(Login(Adult, "tap techButton", "wait 1.5", "tap SelectPageBtnClick", "wait 1",
                "tap unlockBtn", "wait 1", "show confirmDialog", "tap confirmDialog/ConfirmClick", "wait 1", "tap selectBtn", "wait 1",
                "tap selectPageDialog/CloseClick", "wait 1", "tap overviewPanel/RenameBtnClick", "wait 1", "type inputField Attack",
                "tap renameDialog/ConfirmBtnClick", "wait 1.5", "show techPanel"));

            Assert.Contains("200钻石", screen);
            Assert.Contains("pageNameText: \"Attack\"", After(screen, "show techPanel"));
            Assert.Contains("gemText: \"800\"", After(screen, "show techPanel"));
        }
    }

    [Fact]
    public void AnEquippedRuneLowersTheEnemiesHp()
    {
        using (var run = new GameRun())
        {
            SeedRunes(run, "id_tech_enemy_blood", 5);
            // confirmButton starts play, and after ten seconds the printed board includes the
            // stage's soldiers.
            string screen = run.Play(Login(Adult, "tap confirmButton", "wait 10", "show"));

            // Stage 1's soldiers have 20 HP; the level 5 rune takes 20% off.
            Assert.Contains("enemy Soldier(Clone): hp 16", screen);
        }
    }

    [Fact]
    public void TheStageLeaderboardShowsRivalsAndThePlayersRow()
    {
        using (var run = new GameRun())
        {
            Seed(run, 40);
            string screen = run.Play(Login(Adult, "tap leaderboardBtn", "wait 1", "show leaderboardDialog"));

            Assert.Contains("stageText: \"第40关\"", screen);
            Assert.Contains("rankText: \"4\"", screen);
        }
    }

    /// <summary>A best stage equal to the whole part of the last rival's stage is below him: last, not first.</summary>
    [Fact]
    public void APlayerJustBelowTheLastRivalIsRankedLast()
    {
        using (var run = new GameRun())
        {
            // Rivals run from 139.5 down to 40.5 (i = 99). A best stage of 40 is below every one
            // of them, which puts the player at rank 101.
            Seed(run, 40, data => data.gameData.rank.datas = Enumerable.Range(0, 100)
                .Select(i => new URankData { name = "rival" + i, stage = 139.5f - i }).ToList());
            string screen = run.Play(Login(Adult, "tap leaderboardBtn", "wait 1", "show playerLeaderboardItem"));

            // Only the player's own row, printed after the last show, is searched, so a rival's
            // rank text cannot match.
            Assert.Contains("rankText: \"101\"", screen.Substring(screen.IndexOf("> show playerLeaderboardItem", StringComparison.Ordinal)));
        }
    }
}
