/*
 * Drives the built game through GameRun with scripted taps, drags, typed fields and waits, then
 * checks the text the host printed, its tracking lines and its save files. The host echoes each
 * command as a line starting with "> ", so the tests cut the output at those echoes to check only
 * what was printed after a given step. Settings and Seed take effect only when set before Play,
 * because Start copies Settings into the new host's environment and the host reads the seeded save
 * when it starts.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs 10 (tutorial guides), 11 (the test panel) and 12 (rewarded videos and analytics).
/// </summary>
public class GuideTestAdTests
{
    [Fact]
    public void TheFirstStageGuideLeadsThroughBuyingMergingAndPlacingThenFinishes()
    {
        using (var run = new GameRun())
        {
            // The four buys fill Plate0 to Plate3; merging Plate1 onto Plate0 and Plate3 onto
            // Plate2 makes two level 2 turrets, and merging those makes the level 3 turret that is
            // moved to Slot0, with a "show guideText" after each step to catch that step's text.
            string screen = run.Play(GameRun.OnTheMap("show guideText", "tap buyBtn", "show guideText", "tap buyBtn", "tap buyBtn", "tap buyBtn",
                "show guideText", "drag Plate1/Turret(Clone) Plate0", "drag Plate3/Turret(Clone) Plate2", "show guideText",
                "drag Plate2/Turret(Clone) Plate0", "show guideText", "drag Plate0/Turret(Clone) Slot0", "wait 1", "show", "quit"));

            Assert.Contains("guideText: \"点击购买一个炮塔\"", screen);
            Assert.Contains("guideText: \"再购买一个炮塔\"", screen);
            Assert.Contains("guideText: \"拖动两个相同的炮塔进行合成\"", screen);
            Assert.Contains("guideText: \"合成更高等级的炮塔\"", screen);
            Assert.Contains("guideText: \"把炮塔拖到战斗位上\"", screen);
            // LastIndexOf finds the final bare "show", after the turret reached Slot0, so the
            // absence of guideText is checked only once the guide should be over.
            string after = screen.Substring(screen.LastIndexOf("> show"));
            Assert.DoesNotContain("guideText", after);
            Assert.Contains("plate Slot0: Type_1 lv 3", after);
            Assert.Contains("\"guide_type\":\"Merge1\",\"guide_step\":8", screen);
            // The [^}]* lets other fields sit between guideId and finished, while keeping both
            // inside the same saved guide entry.
            Assert.Matches("\"guideId\"\\s*:\\s*5,[^}]*\"finished\"\\s*:\\s*true", run.Save("100001.es3"));
        }
    }

    [Fact]
    public void TheTestWindowJumpsStagesEditsCoinsAndSetsTheSpeed()
    {
        using (var run = new GameRun())
        {
            // This must be set before Play, since the host reads its environment only at launch;
            // the Test button tapped below is there only with it.
            run.Settings["GAME_TEST"] = "1";
            string screen = run.Play(GameRun.OnTheMap("tap Test", "type 金币 999", "type 游戏速度 2", "tap 下一关", "wait 4", "show",
                "type 关卡 200", "tap 确定", "type 关卡 5", "tap 确定", "wait 6", "show"));

            // The output is cut into the part between "> wait 4" and "> wait 6", which shows the
            // stage reached by the next-stage button, and the part from "> wait 6" on, which shows
            // the state after the last jump.
            string next = screen.Substring(screen.IndexOf("> wait 4"));
            string jump = next.Substring(next.IndexOf("> wait 6"));
            next = next.Substring(0, next.IndexOf("> wait 6"));
            Assert.Contains("关卡: [input] \"2\"", next);
            // The soldier's hp tells which stage is loaded: 26 here in stage 2, 57 after the jump
            // to stage 5.
            Assert.Contains("enemy Soldier(Clone): hp 26", next);
            Assert.Contains("关卡: [input] \"5\"", jump);
            Assert.Contains("enemy Soldier(Clone): hp 57", jump);
            Assert.Contains("coinsAmountText: \"999\"", jump);
            Assert.Contains("游戏速度: [input] \"2\"", jump);
            Assert.DoesNotContain("Exception", screen);
        }
    }

    [Fact]
    public void AJumpLeavesOnlyTheNewStagesNeighboursInItsChapterOnTheStrip()
    {
        using (var run = new GameRun())
        {
            run.Settings["GAME_TEST"] = "1";
            string screen = run.Play(GameRun.OnTheMap("tap Test", "type 游戏速度 1", "type 关卡 4", "tap 确定", "wait 2", "show tagParent",
                "type 关卡 6", "tap 确定", "wait 2", "show tagParent"));

            // Each "show tagParent" block is reduced to the level numbers it printed, in order and
            // joined by commas, e.g. levels 3, 4 and 5 give "3,4,5".
            string[] strips = screen.Split("\n> ").Where(s => s.StartsWith("show tagParent"))
                .Select(s => string.Join(",", Regex.Matches(s, "levelText: \"(\\d+)\"").Select(m => m.Groups[1].Value))).ToArray();
            // Stage 4 of chapter 1 (1-5); then stage 6, the first of chapter 2 (6-10).
            Assert.Equal(new[] { "3,4,5", "6,7" }, strips);
        }
    }

    [Fact]
    public void ASecondTipIsNotHiddenByTheFirstOnesFade()
    {
        using (var run = new GameRun())
        {
            // The two drags come about 1.5 s apart and the show 1.2 s after the second, so it
            // lands at about 2.7 s after the first tip and 1.2 s after the second.
            string screen = run.Play(GameRun.OnTheMap("tap buyBtn", "drag Plate0/Turret(Clone) Slot0", "wait 1.5",
                "drag Plate0/Turret(Clone) Slot0", "wait 1.2", "show tipText"));

            // The first tip's 2.5 s have passed, the second's not.
            Assert.Contains("tipText: \"请跟随引导操作！\"", screen.Substring(screen.LastIndexOf("> show tipText")));
        }
    }

    [Fact]
    public void TheOfflineTripleVideoPaysOnlyAfterTheAdFinishes()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                // Seeded an hour back, so the first start has an offline period to pay for and
                // opens the offline dialog.
                data.gameData.time["OfflineStart"] = DateTime.Now.AddHours(-1);
                data.gameData.guide.datas.Add(new UGuideData { guideId = 5, finished = true });
            });
            string screen = run.Play(GameRun.OnTheMap("show offlineDialog", "show coinsAmountText", "tap offlineDialog/VideoBtnClick",
                "show coinsAmountText", "wait 1", "show coinsAmountText"));

            // The first coinText printed is taken as the offline dialog's offer.
            int offered = int.Parse(Regex.Match(screen, "coinText: \"(\\d+)\"").Groups[1].Value);
            string afterTap = screen.Substring(screen.IndexOf("tapped offlineDialog/VideoBtnClick"));
            // Before the wait the coins still show the starting 50, so tapping the video button
            // alone pays nothing.
            Assert.Contains("coinsAmountText: \"50\"", afterTap.Substring(0, afterTap.IndexOf("> wait 1")));
            int finished = afterTap.IndexOf("OnVideoFinished");
            // OnVideoFinished must not be printed at all, or only after "> wait 1", so the payout
            // cannot come before the ad ends.
            Assert.True(finished < 0 || finished > afterTap.IndexOf("> wait 1"));
            // After the ad, coins are 50 plus three times the offer; an offer of 20 would show
            // 110.
            Assert.Contains("coinsAmountText: \"" + (50 + 3 * offered) + "\"", afterTap.Substring(afterTap.IndexOf("> wait 1")));
            Assert.Contains("[track] TrackHelper.TrackEvent [\"gt_ad_button_click\"", screen);
            Assert.Contains("[track] TrackHelper.TrackEvent [\"gt_ad_show_end\"", screen);
            // GAME_TEST is not set in this run, and the output must hold no "Test: [" line.
            Assert.DoesNotContain("Test: [", screen);
        }
    }
}
