/*
 * Drives the game through GameRun with scripts of text commands (wait, tap, type, show, quit),
 * then checks the printed screen text and the save files. Each test holds one GameRun in a using
 * block, and its later Play calls see what earlier ones stored, which the reload tests depend on.
 * NewPlayer, FirstStart and NextStart build the command lists for a first or a repeated start.
 * OffsetTo and Zone set the game's clock to a chosen local hour, so the time rules can be hit at
 * any real time.
 */
using System;
using System.IO;
using Xunit;

/// <summary>
/// Jobs 3 (log in), 4 (real-name verification), 5 (play-time limits for minors), 6 (progress
/// survives a restart), 7 (the chapter story shown once), 8 (settings) and 9 (rename the player).
/// </summary>
public class AccountTests
{
    private const string Adult = GameRun.Adult;
    private const string Minor = GameRun.Minor;

    /// <summary>Registers a new account, logs in with it and verifies it with the ID given.</summary>
    private static string[] NewPlayer(string id, params string[] then)
    {
        return GameRun.NewPlayer(id, then);
    }

    /// <summary>An adult's first start, up to the map.</summary>
    private static string[] FirstStart(params string[] then)
    {
        // Two fixed steps go first, confirming the tipDialog and waiting 8; three further steps
        // give an array of five.
        var all = new string[then.Length + 2];
        all[0] = "tap tipDialog/ConfirmClick";
        all[1] = "wait 8";
        then.CopyTo(all, 2);
        return NewPlayer(Adult, all);
    }

    /// <summary>The login fields come filled with the last account: the next start, up to the map.</summary>
    private static string[] NextStart(params string[] then)
    {
        // No registration step is needed, since the fields already hold the last account; a single
        // LoginClick starts it.
        var all = new string[then.Length + 4];
        new[] { "wait 2", "tap LoginClick", "wait 3", "wait 8" }.CopyTo(all, 0);
        then.CopyTo(all, 4);
        return all;
    }

    /// <summary>The hours from UTC to a time zone whose local hour is now the one given.</summary>
    private static int OffsetTo(int hour)
    {
        // C#'s % keeps the sign, so the second pass brings the result into 0..23. For hour 2 at 20
        // UTC, -18 % 24 is -18, +24 is 6, % 24 is 6. For hour 23 at 5 UTC, 18 is folded to -6,
        // keeping offsets in -12..11.
        int offset = ((hour - DateTime.UtcNow.Hour) % 24 + 24) % 24;
        return offset > 11 ? offset - 24 : offset;
    }

    /// <summary>That time zone, for the game's clock (the machine's).</summary>
    private static string Zone(int offset)
    {
        // Etc zone names invert the sign: offset 6 gives "Etc/GMT-6", which is UTC+6, and offset
        // -6 gives "Etc/GMT+6".
        return offset >= 0 ? "Etc/GMT-" + offset : "Etc/GMT+" + -offset;
    }

    /// <summary>What a "show NAME" printed.</summary>
    private static string Shown(string screen, string name)
    {
        // The slice starts just after that '>' and runs to the next "> ". The appended "> " gives
        // a block at the very end of the screen an end as well.
        int at = screen.IndexOf("> show " + name);
        Assert.True(at >= 0, name);
        string shown = screen.Substring(at + 1) + "> ";
        return shown.Substring(0, shown.IndexOf("> "));
    }

    [Fact]
    public void AWrongPasswordOrAnUnknownAccountShowsItsTip()
    {
        using (var run = new GameRun())
        {
            string screen = run.Play("wait 2", "tap RegisterClick", "wait 2", "show registerDialog", "tap ReceiveClick", "wait 1",
                "type passwordField wrong", "tap LoginClick", "wait 1", "show", "type accountField 999999", "tap LoginClick",
                "wait 1", "show");

            // Only the text printed before ReceiveClick is searched, so the account number must
            // already show in the register dialog.
            Assert.Contains("100001", screen.Substring(0, screen.IndexOf("tapped ReceiveClick")));
            Assert.Contains("密码不正确", screen);
            Assert.Contains("账号不存在", screen);
            // The map's coin text never appears, so neither failed login got through.
            Assert.DoesNotContain("coinsAmountText", screen);
        }
    }

    [Fact]
    public void AMismatchShowsItsTipAndAMinorSeesTheAgeTip()
    {
        using (var run = new GameRun())
        {
            // The ID "123" gives the mismatch tip first; the same dialog then takes the Minor ID.
            string screen = run.Play("wait 2", "tap RegisterClick", "wait 2", "tap ReceiveClick", "wait 1", "tap LoginClick", "wait 3",
                "type nameField Zhang San", "type idField 123", "tap verifyDialog/ConfirmClick", "wait 1", "show",
                "type idField " + Minor, "tap verifyDialog/ConfirmClick", "wait 3", "show tipDialog");

            Assert.Contains("身份证姓名不匹配", screen);
            Assert.Contains("您已满8周岁未满16周岁", screen);
        }
    }

    [Fact]
    public void AMinorIsStoppedByTheCurfewAtAStageStartAndByTheDailyLimitAtLogin()
    {
        using (var run = new GameRun())
        {
            // Local hour 23 falls inside the night curfew that the tip names.
            run.Settings["TZ"] = Zone(OffsetTo(23));
            string night = run.Play(NewPlayer(Minor, "tap tipDialog/ConfirmClick", "wait 8", "show tipDialog",
                "tap tipDialog/ConfirmClick", "wait 1", "show"));

            Assert.Contains("gt_startplay", night);
            Assert.Contains("现在是22:00至次日8:00", night);
            // Nothing after the last confirm may print a show, so confirming the curfew tip ends
            // the run.
            Assert.DoesNotContain("> show", night.Substring(night.LastIndexOf("tapped tipDialog/ConfirmClick")));

            // Edits the account save between runs. onlineTime becomes 5400, and loginTime becomes
            // the time now in the zone where it is noon. The clock then moves to that zone, so the
            // next login falls on the same day.
            string file = Path.Combine(run.DataFolder, "save", "AccountData.es3");
            var records = ES3.Load<AntiAddictionDataDic>(AntiAddiction.dataKey, file, null);
            records.datas["100001"].onlineTime = 5400;
            records.datas["100001"].loginTime = DateTime.UtcNow.AddHours(OffsetTo(12)).ToString();
            ES3.Save(AntiAddiction.dataKey, records, file);
            run.Settings["TZ"] = Zone(OffsetTo(12));
            string day = run.Play("wait 2", "tap LoginClick", "wait 3", "show tipDialog", "tap tipDialog/ConfirmClick", "wait 8", "show");

            Assert.Contains("您今日的游戏时间已用完", day);
            Assert.DoesNotContain("levelText", day);
        }
    }

    [Fact]
    public void QuittingSavesAndTheNextStartOfTheSameAccountLoadsIt()
    {
        using (var run = new GameRun())
        {
            // Two buys leave 40 coins and two level-1 plates, which the reload must bring back.
            run.Play(FirstStart("tap buyBtn", "tap buyBtn", "wait 1", "quit"));
            string screen = run.Play(NextStart("show"));

            Assert.Contains("coinsAmountText: \"40\"", screen);
            Assert.Contains("plate Plate0: Type_1 lv 1", screen);
            Assert.Contains("plate Plate1: Type_1 lv 1", screen);
        }
    }

    [Fact]
    public void TheChapterStoryIsShownOnlyOnTheFirstLoading()
    {
        using (var run = new GameRun())
        {
            // The story shows right after the first confirm, before the loading wait.
            string first = run.Play(NewPlayer(Adult, "tap tipDialog/ConfirmClick", "wait 1", "show", "wait 8", "quit"));
            string next = run.Play("wait 2", "tap LoginClick", "wait 1", "show", "wait 8", "show");

            Assert.Contains("怪物大军突然来袭", first);
            Assert.DoesNotContain("怪物大军突然来袭", next);
            Assert.Contains("加载中", next);
            Assert.Contains("levelText", next);
        }
    }

    [Fact]
    public void TheSettingsAreKeptInTheSave()
    {
        using (var run = new GameRun())
        {
            // One tap on each switch turns it off, as the saved false values show. The second run
            // taps only sound, so sound is back on and music stays off.
            run.Play(FirstStart("tap SettingClick", "wait 1", "tap soundSwitch", "tap musicSwitch", "tap highFpsSwitch",
                "tap showDamageSwitch", "tap CloseBtnClick", "wait 1", "quit"));
            string saved = run.Save("100001.es3");
            run.Play(NextStart("tap SettingClick", "wait 1", "tap soundSwitch", "quit"));
            string again = run.Save("100001.es3");

            Assert.Contains("\"soundOn\": false", saved);
            Assert.Contains("\"musicOn\": false", saved);
            Assert.Contains("\"highFps\": false", saved);
            Assert.Contains("\"showDamage\": false", saved);
            Assert.Contains("\"soundOn\": true", again);
            Assert.Contains("\"musicOn\": false", again);
        }
    }

    [Fact]
    public void TheNewNamesShowAndAreKept()
    {
        using (var run = new GameRun())
        {
            // Seed edits the progress data before the first start.
            run.Seed(data =>
            {
                data.gameData.stage.currentStage = 5;
                data.gameData.stage.bestStage = 81;
            });
            // Two renames follow: the player's name through the leaderboard, and the tech page's
            // name through techButton.
            string screen = run.Play(FirstStart("tap leaderboardBtn", "wait 1", "tap RenameEnd", "wait 1",
                "type renameDialog/inputField Hero", "tap ConfirmBtnClick", "wait 1", "show playerLeaderboardItem", "tap CloseClick",
                "wait 1", "tap techButton", "wait 1", "tap RenameBtnClick", "wait 1", "type renameDialog/inputField Attack",
                "tap ConfirmBtnClick", "wait 1", "quit"));
            string next = run.Play(NextStart("tap leaderboardBtn", "wait 1", "show playerLeaderboardItem", "tap CloseClick",
                "wait 1", "tap pveButton", "wait 1", "show mineCell", "tap ReturnClick", "wait 1", "tap techButton", "wait 1",
                "show overviewPanel"));

            // Shown limits each check to that object's printout, so a "Hero" printed elsewhere
            // cannot pass.
            Assert.Contains("nameText: \"Hero\"", Shown(screen, "playerLeaderboardItem"));
            Assert.Contains("nameText: \"Hero\"", Shown(next, "playerLeaderboardItem"));
            Assert.Contains("nameText: \"Hero\"", Shown(next, "mineCell"));
            Assert.Contains("pageNameText: \"Attack\"", Shown(next, "overviewPanel"));
        }
    }
}
