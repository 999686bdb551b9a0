/*
 * Covers the PVE mode by seeding a save with GameRun.Seed, playing scripted commands through the
 * built host, then checking the printed screen and the player's save, 100001.es3, parsed as JSON.
 * PveOpen is the shared seed, called directly or through Settles; tests change fields such as
 * leftTimes or the board time after it inside the same lambda, so their values win. OnTheMap and
 * IntoARound are command prefixes that reach the map or a round's first buff pick, and each test
 * appends its own steps. The last test reads PVEConfig.Instance in the test process and starts no
 * host.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// Jobs 54-61, the PVE (ranked) mode: the rank screen and its payout, an extra attempt by ad, the
/// turret choice, a round in "Map Pvp", the buff pick, the game-over screen, the rank rewards by
/// league and the daily settlement with league promotion.
/// </summary>
public class PveTests
{
    /// <summary>A new player's way onto the map, the new-turret notice closed, then the given commands.</summary>
    private static string[] OnTheMap(params string[] commands)
    {
        // The two commands run right after GameRun.OnTheMap's own "wait 8", ahead of the caller's.
        return GameRun.OnTheMap(new[] { "tap confirmButton", "wait 1" }.Concat(commands).ToArray());
    }

    /// <summary>From the map into a round, past the countdown to the first buff pick.</summary>
    private static readonly string[] IntoARound =
    {
        "tap pveButton", "wait 2", "tap pveRankPanel/startBtn", "wait 1", "tap selectTurretDialog/startBtn", "wait 20"
    };

    /// <summary>
    /// A player past the PVE stage (32), signed in today; GameRun.Seed has made today's board (one
    /// rival), so no settlement runs unless the test seeds yesterday.
    /// </summary>
    private static void PveOpen(UserData data)
    {
        data.gameData.stage.currentStage = 5;
        // Best stage 33 puts the player past stage 32, while the current map stage stays at 5.
        data.gameData.stage.bestStage = 33;
        data.gameData.reward.signInData.signedCnt = 2;
        data.gameData.reward.signInData.day = DateTime.Today;
        // Two attempts: shown as gameTimesText "2", spent to 1 by starting a round and to 0 by a
        // second.
        data.gameData.pveData.leftTimes = 2;
    }

    private static JToken Pve(GameRun run)
    {
        // The save nests the mode's data under UserData, gameData, pveData.
        return JObject.Parse(run.Save("100001.es3"))["UserData"]["gameData"]["pveData"];
    }

    [Fact]
    public void TheRankScreenPaysThePendingSettlementAndClearsIt()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                PveOpen(data);
                // One pending Bronze rank-1 settlement, which the rank screen pays as X100 when it
                // opens.
                data.gameData.pveData.settles.Add(new UPveSettle { league = PVELeague.Bronze, index = 1 });
            });
            string screen = run.Play(OnTheMap("tap pveButton", "wait 2", "show pveRankPanel", "show getItemDialog", "tap getItemDialog/CloseBtnClick",
                "wait 1", "tap RuleBtnClick", "wait 1", "tap ruleDialog/CloseBtnClick", "wait 1", "show ruleDialog", "quit"));

            Assert.Contains("rankText: \"青铜\"", screen);
            Assert.Contains("gameTimesText: \"2\"", screen);
            // Searching from the getItemDialog show onward ties X100 to the payout dialog and not
            // to another count on screen.
            Assert.Contains("countText: \"X100\"", screen.Substring(screen.IndexOf("> show getItemDialog", StringComparison.Ordinal)));
            // The settlement leaves the save once paid, so a later opening cannot pay it again.
            Assert.Empty(Pve(run)["settles"]);
            Assert.Contains("tapped ruleDialog/CloseBtnClick", screen);
            Assert.Contains("ruleDialog is not there", screen);
        }
    }

    /// <summary>A player with no gems and these settlements (league Bronze: rank 1 pays 100 gems, 2 pays 80).</summary>
    private static void Settles(UserData data, params UPveSettle[] settles)
    {
        PveOpen(data);
        // The gem starts at 0, so Gems afterwards equals the sum of the payouts.
        data.inventory.consumable.gem.id = "id_gem";
        data.inventory.consumable.gem.amount = 0;
        data.gameData.pveData.settles.AddRange(settles);
    }

    private static int Gems(GameRun run)
    {
        return (int)JObject.Parse(run.Save("100001.es3"))["UserData"]["inventory"]["consumable"]["gem"]["amount"];
    }

    [Fact]
    public void ClosingTheRankScreenDuringThePromotionDoesNotPayTheSettlementAgain()
    {
        using (var run = new GameRun())
        {
            // isUpgrade marks a promotion to show; the screen is closed one second after opening
            // and opened again.
            run.Seed(data => Settles(data, new UPveSettle { league = PVELeague.Bronze, index = 1, isUpgrade = true }));
            run.Play(OnTheMap("tap pveButton", "wait 1", "tap pveRankPanel/ReturnClick", "wait 1", "tap pveButton", "wait 4", "quit"));

            // 100 is exactly one rank-1 Bronze payout, so the reopening paid nothing more.
            Assert.Equal(100, Gems(run));
        }
    }

    [Fact]
    public void ASecondPendingSettlementIsPaidAtTheNextOpening()
    {
        using (var run = new GameRun())
        {
            // Two pending settlements: the first opening pays one, and the second opening, after
            // the screen was closed and reopened, pays the other.
            run.Seed(data => Settles(data, new UPveSettle { league = PVELeague.Bronze, index = 1 },
                new UPveSettle { league = PVELeague.Bronze, index = 2 }));
            string screen = run.Play(OnTheMap("tap pveButton", "wait 2", "tap getItemDialog/CloseBtnClick", "wait 1", "tap pveRankPanel/ReturnClick",
                "wait 1", "tap pveButton", "wait 2", "show getItemDialog", "quit"));

            // The last payout dialog shows X80, the rank-2 amount, and the total is 100 + 80 =
            // 180.
            Assert.Contains("countText: \"X80\"", screen.Substring(screen.LastIndexOf("> show getItemDialog", StringComparison.Ordinal)));
            Assert.Equal(180, Gems(run));
            Assert.Empty(Pve(run)["settles"]);
        }
    }

    [Fact]
    public void WithNoAttemptLeftTheAdGivesOne()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                PveOpen(data);
                // No attempt left, so the start button offers a free attempt by rewarded video.
                data.gameData.pveData.leftTimes = 0;
            });
            // The wait of 5 s lets the ad finish before the panel is shown again.
            string screen = run.Play(OnTheMap("tap pveButton", "wait 2", "show pveRankPanel/startBtn", "tap pveRankPanel/startBtn", "wait 5",
                "show pveRankPanel"));

            Assert.Contains("startText: \"免 费\"", screen);
            Assert.Contains("[ad] ShowVideo", screen);
            string after = screen.Substring(screen.LastIndexOf("> show pveRankPanel", StringComparison.Ordinal));
            Assert.Contains("startText: \"开 始\"", after);
            // The ad gives one attempt, so the count goes from 0 to 1 and the button shows its
            // normal start text.
            Assert.Contains("gameTimesText: \"1\"", after);
        }
    }

    [Fact]
    public void ChoosingTurretsAndStartingSpendsAnAttemptAndLoadsTheRound()
    {
        using (var run = new GameRun())
        {
            run.Seed(PveOpen);
            string screen = run.Play(OnTheMap("tap pveButton", "wait 2", "tap pveRankPanel/startBtn", "wait 1", "show selectTurretDialog",
                "tap selectTurretDialog/startBtn", "wait 8", "show PVECanvas", "quit"));

            Assert.Contains("titleText: \"精准打击\"", screen);
            Assert.Contains("nameText: \"加特林\"", screen);
            Assert.Contains("titleText: \"无处可逃\"", screen);
            string round = screen.Substring(screen.LastIndexOf("> show PVECanvas", StringComparison.Ordinal));
            // A new round opens at stage 1 with 0 score and 150 to spend.
            Assert.Contains("stageScoreText: \"关卡 1  得分 0\"", round);
            Assert.Contains("earningText: \"150\"", round);
            Assert.Contains("countDownText:", round);
            // Starting spent one of the two seeded attempts.
            Assert.Equal(1, (int)Pve(run)["leftTimes"]);
            // The turrets chosen in the dialog are written to the inventory.
            Assert.NotEmpty(JObject.Parse(run.Save("100001.es3"))["UserData"]["inventory"]["turret"]["pveSelectedTurrets"]);
        }
    }

    [Fact]
    public void ARoundBuysTurretsClearsEveryStageAndEndsInTheChestAndTheTally()
    {
        using (var run = new GameRun())
        {
            run.Seed(PveOpen);
            string screen = run.Play(OnTheMap(IntoARound.Concat(new[]
            {
                "tap buffItemPrefab(Clone)", "tap getBtn", "wait 1", "tap BuyTurretClick", "tap BuyTurretClick", "tap BuyTurretClick",
                "show PVECanvas", "tap heroPlate/ZhaoYun(Clone)", "wait 3", "drag Plate0/Turret(Clone) Slot0", "wait 30", "show",
                "tap buffItemPrefab(Clone)", "tap getBtn", "wait 32", "tap buffItemPrefab(Clone)", "tap getBtn", "wait 20",
                "tap openChestPanel/Click", "wait 2", "tap openChestPanel/Click", "wait 2", "show openChestPanel", "tap CloseClick",
                "wait 8", "show gameOverPanel", "quit"
            }).ToArray()));

            Assert.Contains("earningText: \"60\"", screen);
            // No hero is unlocked, so neither the hero nor his skill button shows.
            Assert.Contains("heroPlate/ZhaoYun(Clone) is not there", screen);
            Assert.DoesNotContain("heroSkillBtn", screen);
            // The first bare "> show" is the one after "wait 30", taken while the second stage is
            // running.
            string boss = screen.Substring(screen.IndexOf("> show\n", StringComparison.Ordinal));
            Assert.Contains("stageScoreText: \"关卡 2  得分 9\"", boss);
            Assert.Contains("builderLvText: \"Lv.10\"", boss);
            Assert.Contains("plate Slot0: Type_", boss);
            Assert.Contains("countText: \"x100\"", screen.Substring(screen.IndexOf("> show openChestPanel", StringComparison.Ordinal)));
            string tally = screen.Substring(screen.IndexOf("> show gameOverPanel", StringComparison.Ordinal));
            // The tally shows this round's 38 points and no failed stages.
            Assert.Contains("currentScoreText: \"38\"", tally);
            Assert.Contains("failCntText: \"0\"", tally);
            JToken saved = JObject.Parse(run.Save("100001.es3"))["UserData"];
            Assert.Equal(150, (int)saved["inventory"]["consumable"]["coin"]["amount"]);
            // totalScoreText must equal the best score the host saved, whatever that value is.
            Assert.Contains("totalScoreText: \"" + (int)saved["gameData"]["pveData"]["score"]["best"] + "\"", tally);
        }
    }

    /// <summary>
    /// ZhaoYun unlocked stands on the board with his skill button. A tap on a part-filled bar does
    /// nothing; the kills up to the second boss fill it, and a tap then hits every enemy for half its
    /// hp (the slot turret moved off so that they live) and empties the bar for the kills to refill.
    /// </summary>
    [Fact]
    public void AnUnlockedHerosSkillFillsWithTheKillsAndHitsEveryEnemy()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                PveOpen(data);
                // ZhaoYun seeded as unlocked, so his plate and skill button appear in the round.
                data.inventory.hero.datas.Add(new UHeroData { id = "id_hero_zhaoyun", amount = 4, lv = 1, unlocked = true });
            });
            string screen = run.Play(OnTheMap(IntoARound.Concat(new[]
            {
                "tap heroPlate/ZhaoYun(Clone)", "tap buffItemPrefab(Clone)", "tap getBtn", "wait 1", "tap BuyTurretClick", "tap BuyTurretClick",
                "tap BuyTurretClick", "wait 3", "drag Plate0/Turret(Clone) Slot0", "wait 30", "tap heroSkillBtn", "show mainPanel",
                "tap buffItemPrefab(Clone)", "tap getBtn", "wait 32", "tap heroSkillBtn/effect", "tap buffItemPrefab(Clone)", "tap getBtn",
                "drag Slot0/Turret(Clone) Plate0", "wait 5", "show", "tap heroSkillBtn", "wait 1", "show", "drag Plate0/Turret(Clone) Slot0",
                "wait 4", "show mainPanel"
            }).ToArray()));

            Assert.Contains("heroPlate/ZhaoYun(Clone) takes no touch", screen);
            // The first show of mainPanel comes right after the first skill tap, with the bar at
            // 0.47, so that tap found the bar part-filled.
            Assert.Contains("processImage: fill 0.47", screen.Substring(screen.IndexOf("> show mainPanel", StringComparison.Ordinal)));
            Assert.Contains("heroSkillBtn/effect takes no touch", screen);
            // release is the last tap on heroSkillBtn, made after the turret left Slot0; the skill
            // event and the hp drop are checked only on either side of it.
            int release = screen.LastIndexOf("> tap heroSkillBtn\n", StringComparison.Ordinal);
            Assert.DoesNotContain("gt_jn_pws", screen.Substring(0, release));
            Assert.Contains("enemy Soldier(Clone): hp 40", screen.Substring(0, release));
            string after = screen.Substring(release);
            Assert.Contains("[\"gt_jn_pws\",{\"hero_name\":\"赵云\"}]", after);
            // Half of the 40 hp seen before the release is 20.
            Assert.Contains("enemy Soldier(Clone): hp 20", after);
            Assert.Contains("processImage: fill 0.00", after);
            // The show of mainPanel after the release shows 0.12, refilled from the empty 0.00 by
            // the kills since.
            Assert.Contains("processImage: fill 0.12", after.Substring(after.IndexOf("> show mainPanel", StringComparison.Ordinal)));
        }
    }

    [Fact]
    public void TheBuffPickRerollsAndTakesAllAfterTheAd()
    {
        using (var run = new GameRun())
        {
            run.Seed(PveOpen);
            string screen = run.Play(OnTheMap(IntoARound.Concat(new[]
            {
                "show selectPanel", "tap ChangeBtnClick", "wait 5", "tap getAllBtn", "wait 5", "show selectPanel", "tap ShowBuffList", "wait 1",
                "show buffListDialog"
            }).ToArray()));

            Assert.Contains("nameText: \"自动合成\"", screen);
            // Before a buff is chosen the get button cannot be pressed.
            Assert.Contains("getBtn: [button, can't press]", screen);
            // Splitting on "[ad] ShowVideo" gives one more piece than there are matches, so
            // exactly two videos played: the reroll and the take-all.
            Assert.Equal(2, screen.Split("[ad] ShowVideo").Length - 1);
            Assert.Contains("selectPanel is not there", screen);
            // The buffs taken by take-all show up in the round's buff list, including the one
            // named on the pick panel.
            Assert.Contains("nameText: \"自动合成\"", screen.Substring(screen.LastIndexOf("> show buffListDialog", StringComparison.Ordinal)));
        }
    }

    [Fact]
    public void LeavingARoundShowsTheTallyAndContinueStartsAnother()
    {
        using (var run = new GameRun())
        {
            run.Seed(PveOpen);
            string screen = run.Play(OnTheMap(IntoARound.Concat(new[]
            {
                "tap buffItemPrefab(Clone)", "tap getBtn", "wait 1", "tap ShowPause", "wait 1", "tap pauseDialog/ExitClick", "wait 8",
                "show gameOverPanel", "tap continueBtn", "wait 8", "show PVECanvas", "quit"
            }).ToArray()));

            string tally = screen.Substring(screen.IndexOf("> show gameOverPanel", StringComparison.Ordinal));
            // Exiting through the pause dialog still opens the tally, with a continue button.
            Assert.Contains("continueBtn: [button]", tally);
            Assert.Contains("totalScoreText: \"0\"", tally);
            Assert.Contains("countDownText:", screen.Substring(screen.LastIndexOf("> show PVECanvas", StringComparison.Ordinal)));
            // The first round spent one of the two attempts and continue spent the second, leaving
            // 0.
            Assert.Equal(0, (int)Pve(run)["leftTimes"]);
        }
    }

    [Fact]
    public void TheRewardOverviewShowsEachLeaguesBands()
    {
        using (var run = new GameRun())
        {
            run.Seed(PveOpen);
            string screen = run.Play(OnTheMap("tap pveButton", "wait 2", "tap RewardOverviewBtnClick", "wait 1", "show rewardOverviewDialog",
                "tap rightButton", "wait 1", "show rewardOverviewDialog"));

            // The first dialog show is the Bronze page and the last is the Silver page reached by
            // the right button.
            string bronze = screen.Substring(screen.IndexOf("> show rewardOverviewDialog", StringComparison.Ordinal));
            Assert.Contains("rankText: \"青铜\"", bronze);
            Assert.Contains("countText: \"X100\"", bronze);
            string silver = screen.Substring(screen.LastIndexOf("> show rewardOverviewDialog", StringComparison.Ordinal));
            Assert.Contains("rankText: \"白银\"", silver);
            Assert.Contains("countText: \"X200\"", silver);
            // The Silver page has a left button to go back to Bronze.
            Assert.Contains("leftButton: [button]", silver);
        }
    }

    [Fact]
    public void ANewDaySettlesYesterdaysRankAndPromotes()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                PveOpen(data);
                // No attempts left, 90 points, the board made yesterday and a score of 20 for
                // yesterday, so the first start runs yesterday's settlement.
                data.gameData.pveData.leftTimes = 0;
                data.gameData.pveData.rank.playerIntegral = 90;
                data.gameData.pveData.rank.leaderboardUpdateTime = DateTime.Today.AddDays(-1);
                data.gameData.pveData.score[DateTime.Today.AddDays(-1)] = 20;
            });
            string screen = run.Play(OnTheMap("quit"));

            // The tracking line reports the league change from Bronze to Silver.
            Assert.Contains("\"nowlev\":\"Bronze\",\"aflev\":\"Silver\"", screen);
            JToken pve = Pve(run);
            // First of one rival and the player: ceil(54 * 2 / 3) = 36 points, 126 reaches Silver (100).
            Assert.Equal(126, (int)pve["rank"]["playerIntegral"]);
            Assert.Equal((int)PVELeague.Silver, (int)pve["rank"]["playerLeague"]);
            // The new day refills the attempts from 0 to 2.
            Assert.Equal(2, (int)pve["leftTimes"]);
            // One settlement is queued: first place, marked as a promotion for the rank screen.
            JToken settle = Assert.Single(pve["settles"]);
            Assert.Equal(1, (int)settle["index"]);
            Assert.True((bool)settle["isUpgrade"]);
        }
    }

    /// <summary>
    /// A board rebuilt between midnight and 01:00 (the host in a zone where it is that hour now) starts
    /// the rivals' clock today, so Update catches them up from 01:00 on.
    /// </summary>
    [Fact]
    public void ABoardRebuiltBeforeOneOClockStartsTheRivalsClockToday()
    {
        int hour = DateTime.UtcNow.Hour;
        // For a UTC hour h up to 12, Etc/GMT+h is UTC-h (Etc names invert the sign), so its local
        // time is just after midnight on the UTC date h hours back; for h above 12, Etc/GMT-(24-h)
        // is UTC+(24-h), just after midnight of the next date. At 15:20 UTC the zone is Etc/GMT-9,
        // local time 00:20 the next day, and today is that next date.
        DateTime today = DateTime.UtcNow.AddHours(hour <= 12 ? -hour : 24 - hour).Date;
        using (var run = new GameRun())
        {
            // TZ sets the zone the host process uses for its local time, putting it between 00:00
            // and 01:00.
            run.Settings["TZ"] = hour <= 12 ? "Etc/GMT+" + hour : "Etc/GMT-" + (24 - hour);
            run.Seed(data =>
            {
                PveOpen(data);
                // Clearing the board time and the rivals makes the start rebuild the board, while
                // aiUpdateTime is left at yesterday.
                data.gameData.pveData.rank.leaderboardUpdateTime = default;
                data.gameData.pveData.rank.rankDatas = null;
                data.gameData.pveData.rank.aiUpdateTime = DateTime.Now.AddDays(-1);
            });
            run.Play(OnTheMap("quit"));

            // DateParseHandling.None keeps aiUpdateTime as the text the host wrote, so it is not
            // converted to the test process's zone before the date check.
            var reader = new JsonTextReader(new StringReader(run.Save("100001.es3"))) { DateParseHandling = DateParseHandling.None };
            string aiUpdateTime = (string)JObject.Load(reader)["UserData"]["gameData"]["pveData"]["rank"]["aiUpdateTime"];
            Assert.StartsWith(today.ToString("yyyy-MM-dd"), aiUpdateTime);
        }
    }

    /// <summary>
    /// A promoted player plays their league's stages, rivals grow by its parameters and the rank
    /// screen reads its bands: every league needs all three, or the round, the board or the screen throws.
    /// </summary>
    [Fact]
    public void EveryLeagueHasStagesRivalParametersAndRewardBands()
    {
        // Reads the config in the test process, so no GameRun or host is needed.
        PVEConfig config = PVEConfig.Instance;
        foreach (PVELeague league in Enum.GetValues(typeof(PVELeague)))
        {
            // If a league has no entry, Find returns null and the next line throws, failing the
            // test as a missing league.
            PVEStageConfig stages = config.stageConfigs.Find(x => x.league == league);
            // Each group's stage ids must run 1, 2, 3 and so on up to the group's size, in order.
            Assert.All(stages.stageGroups, g => Assert.Equal(Enumerable.Range(1, g.datas.Count), g.datas.Select(d => d.stageId)));
            Assert.Contains(config.rankConfig.paramAList, x => x.key == league);
            Assert.Contains(config.rankConfig.paramCList, x => x.key == league);
            Assert.NotEmpty(config.rankConfig.rankRewards.Find(x => x.league == league).rewardConfigs);
        }
    }
}
