/*
 * Each play test seeds a save with AtStage, runs a scripted list of commands through GameRun.Play
 * and asserts on the text transcript it returns, where every command is echoed as "> command"
 * followed by what it produced. After cuts that transcript at the echo of a given command, so a
 * test can check what was shown from that point on. The last two tests skip play and call
 * StageManager.GetLevelData directly on a fresh save folder. The class sits in the "Game statics"
 * collection, which keeps xUnit from running it in parallel with other tests in that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Jobs 13-18, stage combat: enemy waves, slot turrets and their bullets' effects, kill coins,
/// winning (new slot, boss chest, next chapter), losing (no-escape rescue, failed dialog, restart)
/// and boss stages (warning, fight-boss button, key).
/// </summary>
[Collection("Game statics")]
public class StageCombatTests
{
    /// <summary>A save at the given stage with open slots and turrets (slot, type, level) on them.</summary>
    private static void AtStage(GameRun run, int stage, int openSlots, params (int slot, TurretType type, int lv)[] turrets)
    {
        // Seed hands over the save data to be edited, and AtStage writes the stage, its open
        // slots, the turret plates and the finished tutorials into it.
        run.Seed(data =>
        {
            GameRun.AtStage(data, stage, openSlots);
            foreach (var t in turrets)
            {
                // Each tuple becomes one plate record whose id is the slot index, so (0, Type_1,
                // 15) puts a level 15 Type_1 turret on the first slot.
                data.gameData.stage.slotSaves.Add(new UTurretPlateData { id = t.slot, type = t.type, lv = t.lv });
            }
            // The tutorials are done, so none pauses the round, and a loss shows the failed dialog.
            for (int id = 1; id <= 9; id++)
            {
                data.gameData.guide.datas.Add(new UGuideData { guideId = id, finished = true });
            }
        });
    }

    /// <summary>What the screen showed after the given command.</summary>
    private static string After(string screen, string command)
    {
        // IndexOf finds only the first echo of the command, so After(screen, "show") starts at the
        // first show even when show repeats. The result runs to the end of the transcript. If the
        // command was never echoed, IndexOf gives -1 and Substring throws, which fails the test.
        return screen.Substring(screen.IndexOf("> " + command + "\n"));
    }

    [Fact]
    public void BothWavesSpawnAndWalkToTheEnd()
    {
        using (var run = new GameRun())
        {
            AtStage(run, 3, 2);
            string screen = run.Play(GameRun.OnTheMap("show", "wait 6", "show", "wait 30"));

            string first = After(screen, "show");
            // Cuts the first snapshot off at the next command so it holds only the state before
            // the six seconds pass.
            first = first.Substring(0, first.IndexOf("> wait 6"));
            string later = After(screen, "wait 6");
            // Counts one enemy per transcript line that starts with "enemy " and the given name.
            int Count(string s, string enemy) => s.Split('\n').Count(l => l.StartsWith("enemy " + enemy));
            Assert.True(Count(later, "Soldier") > Count(first, "Soldier"));
            Assert.Equal(2, Count(later, "Tank"));
            Assert.Contains("enemy Tank(Clone): hp 102", later);
            // With no turrets on the slots, the stage 3 round ends in a loss within the 36 seconds
            // played.
            Assert.Contains("\"Level_3\",\"result\":\"fail\"", screen);
        }
    }

    [Fact]
    public void SlotTurretsShootPoisonAndSlowTheEnemies()
    {
        using (var run = new GameRun())
        {
            AtStage(run, 28, 5, (0, TurretType.Type_3, 1), (1, TurretType.Type_2, 1));
            var commands = new List<string>();
            // Thirty-five rounds of one second each, with a snapshot after every second, so the
            // damage texts of single hits are caught.
            for (int i = 0; i < 35; i++)
            {
                commands.Add("wait 1");
                commands.Add("show");
            }
            string screen = run.Play(GameRun.OnTheMap(commands.ToArray()));

            Assert.Contains("damageText: \"12\"", screen);
            Assert.Contains("damageText: \"10\"", screen);
            Assert.Contains("damageText: \"3\"", screen);
            // Chapter 3's way is 30 long: at speed 1 the first soldier ends the round after 29 s
            // unslowed; the stones' slow holds it back.
            var lost = Regex.Match(screen, "\"Level_28\",\"result\":\"fail\",\"duration\":(\\d+)");
            Assert.True(lost.Success);
            Assert.True(int.Parse(lost.Groups[1].Value) >= 31);
        }
    }

    [Fact]
    public void AKillPaysTheEnemysAward()
    {
        using (var run = new GameRun())
        {
            AtStage(run, 2, 1, (0, TurretType.Type_1, 1));
            string screen = run.Play(GameRun.OnTheMap("show", "wait 3", "show"));

            // The first snapshot is taken before any kill has paid out.
            Assert.Contains("coinsAmountText: \"50\"", After(screen, "show"));
            // Going from 50 to 54 coins means the soldier killed by the single level 1 turret pays
            // 4.
            Assert.Contains("coinsAmountText: \"54\"", After(screen, "wait 3"));
        }
    }

    [Fact]
    public void WinsOpenASlotThenTheBossChestAndTheNextChaptersMap()
    {
        using (var run = new GameRun())
        {
            AtStage(run, 4, 2, (0, TurretType.Type_1, 15));
            var commands = new List<string> { "wait 30", "show", "tap confirmButton", "wait 30" };
            // Six taps half a second apart step through the chest-opening panel.
            for (int i = 0; i < 6; i++)
            {
                commands.Add("tap openChestPanel/Click");
                commands.Add("wait 0.5");
            }
            commands.AddRange(new[] { "show", "tap cards/CloseClick", "wait 1", "show", "tap chapter2", "wait 10", "show" });
            string screen = run.Play(GameRun.OnTheMap(commands.ToArray()));

            Assert.Contains("\"Level_4\",\"result\":\"success\"", screen);
            // The first "wait 30" follows the stage 4 win, so this checks that the win opened a
            // second, empty slot.
            Assert.Contains("plate Slot2: empty", After(screen, "wait 30"));
            Assert.Contains("\"Level_5\",\"result\":\"success\"", screen);
            Assert.Contains("countText: \"x", screen);
            Assert.Contains("chapter2: [button]", After(screen, "tap cards/CloseClick"));
            Assert.Contains("gt_startplay\",{\"level_id\":\"Level_6\"", After(screen, "tap chapter2"));
        }
    }

    [Fact]
    public void ALossOffersTheRescueThenTheFailedDialogAndRestartsAStageBack()
    {
        using (var run = new GameRun())
        {
            AtStage(run, 28, 5, (0, TurretType.Type_1, 10));
            // Sixty seconds is long enough for the first enemies to reach the end despite the one
            // level 10 turret.
            string screen = run.Play(GameRun.OnTheMap("wait 60", "show noEscapeDialog", "tap noEscapeDialog/CloseClick", "wait 1", "show",
                "tap failedDialog/CloseClick", "wait 3", "show"));

            Assert.Contains("VideoBtnClick: [button]", After(screen, "show noEscapeDialog"));
            string failed = After(screen, "wait 1");
            Assert.Contains("damageBtn: [button]", failed);
            Assert.Contains("failedText: \"失败\"", failed);
            Assert.Contains("backText: \"战斗失败，回到27关\"", failed);
            Assert.Contains("\"Level_28\",\"result\":\"fail\"", screen);
            string restarted = After(screen, "tap failedDialog/CloseClick");
            Assert.Contains("gt_startplay\",{\"level_id\":\"Level_27\"", restarted);
            // The text after the close tap includes the restarted stage's last snapshot, and the
            // failed dialog's back text no longer shows there.
            Assert.DoesNotContain("backText", restarted);
        }
    }

    [Fact]
    public void ALostBossStageOffersTheFightBossButtonAndWarnsOfTheBoss()
    {
        using (var run = new GameRun())
        {
            AtStage(run, 20, 3);
            string screen = run.Play(GameRun.OnTheMap("tap confirmButton", "wait 1", "show", "wait 36", "show", "tap fightBossBtn", "wait 0.5",
                "show"));

            // The key text is checked anywhere in the run, not at a particular command.
            Assert.Contains("keyText: \"钥匙\"", screen);
            Assert.Contains("fightBossBtn: [button]", After(screen, "wait 36"));
            string boss = After(screen, "tap fightBossBtn");
            Assert.Contains("gt_startplay\",{\"level_id\":\"Level_20\"", boss);
            Assert.Contains("bossComingText: \"BOSS来袭\"", boss);
        }
    }

    [Fact]
    public void AWonBossStageInsideAChapterGivesTheCommonChest()
    {
        using (var run = new GameRun())
        {
            AtStage(run, 20, 1, (0, TurretType.Type_1, 20));
            // Three taps on the chest panel are enough to reach the card that shows the parts
            // count.
            string screen = run.Play(GameRun.OnTheMap("tap confirmButton", "wait 36", "tap openChestPanel/Click", "wait 0.5",
                "tap openChestPanel/Click", "wait 0.5", "tap openChestPanel/Click", "wait 0.5", "show"));

            Assert.Contains("\"Level_20\",\"result\":\"success\"", screen);
            // The common chest holds 20 to 40 parts, the purple one of a chapter's end 50 to 100.
            Match parts = Regex.Match(After(screen, "show"), "displayName: \"零件\"\ncountText: \"x(\\d+)\"");
            // If the regex finds no match, the group is empty and int.Parse throws, so the test
            // also fails when no parts card is shown.
            Assert.InRange(int.Parse(parts.Groups[1].Value), 20, 40);
        }
    }

    [Fact]
    public void FromTheThirdLossOnAStageItsEnemiesHaveLessHp()
    {
        GameRun.FreshSaveFolder();
        LevelData level = StageManager.GetLevelData(28);
        double full = level.TotalHp;

        // Two losses leave TotalHp unchanged. Three lower it to 85 percent and nine to half, so a
        // full 1000 would become 850 and then 500. The check allows a difference of 0.01.
        level.FailTimes = 2;
        Assert.Equal(full, level.TotalHp);
        level.FailTimes = 3;
        Assert.Equal(full * 0.85, level.TotalHp, 0.01);
        level.FailTimes = 9;
        Assert.Equal(full * 0.5, level.TotalHp, 0.01);
    }

    [Fact]
    public void AStageNeverLostStartsAtNoLossesAndEveryStageKeepsItsOwnCount()
    {
        GameRun.FreshSaveFolder();
        var records = new List<UStageData> { new UStageData { id = 1 }, new UStageData { id = 2, failCnt = 4 } };
        // The list is assigned by reference, so the check at the end sees any record that
        // GetLevelData adds to it.
        UserDataManager.GameData.stage.stageDatas = records;

        // Stage 7 has no record, so it starts at zero losses, while stage 2 keeps its own count of
        // 4.
        Assert.Equal(0, StageManager.GetLevelData(7).FailTimes);
        Assert.Equal(4, StageManager.GetLevelData(2).FailTimes);
        // Asking for stage 7 appended a new record after the two existing ones and changed neither
        // of them.
        Assert.Equal(new[] { 1, 2, 7 }, records.Select(x => x.id));
    }
}
