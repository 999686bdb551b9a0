/*
 * Plays scripted sessions through GameRun and checks the merge board by the text its "show"
 * commands print. A test may first seed the save, then Play runs commands such as tap, drag, wait
 * and show, and the assertions search the returned screen text. Every test that seeds calls Seed
 * before Play, and AtStage and OnPlates only edit the UserData handed to the Seed callback. Board
 * trims the screen to the last board printed, so a plate check cannot match an earlier show.
 * Prices, levels and timers are compared as printed strings, and countdowns are matched by prefix
 * so a second's drift does not matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Jobs 19-29, the board: buy, drag, merge and recycle turrets, the four boosts, offline income,
/// the builder upgrade and more merge plates.
/// </summary>
public class BoardTests
{
    /// <summary>A player at the stage (and its best), with all battle slots open and seen, and the coins.</summary>
    private static void AtStage(UserData data, int stage, int coins)
    {
        GameRun.AtStage(data, stage, 5);
        // Both currency records are replaced outright, so coins are exactly the given amount and
        // units are 500, whatever GameRun.AtStage left there.
        data.inventory.consumable.coin = new UInventoryDataBase { id = "id_coin", amount = coins };
        data.inventory.consumable.unit = new UInventoryDataBase { id = "id_unit", amount = 500 };
    }

    /// <summary>Level 1 turrets of the given types on the first merge plates.</summary>
    private static void OnPlates(UserData data, params TurretType[] types)
    {
        // Plate ids follow the argument order, so types[i] lands on Plate{i} at level 1. With no
        // types the board is left as it was seeded.
        for (int i = 0; i < types.Length; i++)
        {
            data.gameData.stage.plateSaves.Add(new UTurretPlateData { id = i, lv = 1, type = types[i] });
        }
    }

    /// <summary>The board as the last "show" printed it.</summary>
    private static string Board(string screen)
    {
        // The result runs from the last "plate Plate0" to the end of the screen, so text printed
        // by later commands is included. If no board was ever shown, LastIndexOf gives -1 and
        // Substring throws.
        return screen.Substring(screen.LastIndexOf("plate Plate0", StringComparison.Ordinal));
    }

    [Fact]
    public void BuyingPutsATurretOnTheFirstPlateForItsPrice()
    {
        using (var run = new GameRun())
        {
            // Nothing is seeded, so the buy starts from the new player's default save and the coin
            // count after it can be checked as a fixed string.
            string screen = run.Play(GameRun.OnTheMap("tap buyBtn", "show"));

            Assert.Contains("coinsAmountText: \"45\"", screen);
            Assert.Contains("plate Plate0: Type_", screen);
        }
    }

    [Fact]
    public void DraggingPlacesMovesAndSwapsTurrets()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                AtStage(data, 21, 1000);
                OnPlates(data, TurretType.Type_1, TurretType.Type_2, TurretType.Type_1);
            });

            // Trace: Plate0's Type_1 moves onto the empty Plate5. Plate1's Type_2 dropped on
            // Plate5 meets a different type, so the two swap: Type_1 goes to Plate1 and Type_2 to
            // Plate5. Plate2's Type_1 then goes into the battle slot Slot0.
            string screen = run.Play(GameRun.OnTheMap("drag Plate0/Turret(Clone) Plate5", "drag Plate1/Turret(Clone) Plate5", "drag Plate2/Turret(Clone) Slot0", "show"));

            string board = Board(screen);
            Assert.Contains("plate Plate0: empty", board);
            Assert.Contains("plate Plate1: Type_1 lv 1", board);
            Assert.Contains("plate Plate5: Type_2 lv 1", board);
            Assert.Contains("plate Slot0: Type_1 lv 1", board);
        }
    }

    [Fact]
    public void ASlotTurretSwappedWithATurretTheFirstGuideKeepsOffTheSlotStaysInIt()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                GameRun.AtStage(data, 1, 1);
                // Same type but levels 2 and 1, so the drop cannot merge. At stage 1 the guide
                // refuses the swap and shows its tip, and both turrets keep their places.
                data.gameData.stage.plateSaves.Add(new UTurretPlateData { id = 0, lv = 2, type = TurretType.Type_1 });
                data.gameData.stage.slotSaves.Add(new UTurretPlateData { id = 0, lv = 1, type = TurretType.Type_1 });
            });

            string screen = run.Play(GameRun.OnTheMap("drag Slot0/Turret(Clone) Plate0", "show"));

            string board = Board(screen);
            Assert.Contains("tipText: \"请跟随引导操作！\"", screen);
            Assert.Contains("plate Plate0: Type_1 lv 2", board);
            Assert.Contains("plate Slot0: Type_1 lv 1", board);
        }
    }

    [Fact]
    public void ADialogOpeningDuringADragEndsItAndTheSlotTurretGoesOnFiring()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                AtStage(data, 2, 50);
                data.gameData.stage.slotSaves.Add(new UTurretPlateData { id = 0, lv = 1, type = TurretType.Type_1 });
                // An OfflineStart one hour in the past is what opens the offline dialog once the
                // player reaches the map.
                data.gameData.time["OfflineStart"] = DateTime.Now.AddHours(-1);
            });

            // The offline dialog opens 207 frames after the age tip, between this drag's press and release.
            string screen = run.Play(GameRun.NewPlayer(GameRun.Adult, "tap tipDialog/ConfirmClick", "wait 6.8333",
                "drag Slot0/Turret(Clone) Plate0", "show offlineDialog", "tap offlineDialog/Close", "wait 1", "show", "wait 4", "show"));

            // 32 is the amount the offline dialog shows, and the 82 checked next matches the
            // seeded 50 plus these 32.
            Assert.Contains("coinText: \"32\"", screen);
            Assert.Contains("coinsAmountText: \"82\"", screen.Substring(screen.LastIndexOf("> wait 1\n")));
            // The rise from 82 to 86 across the four-second wait shows coins still coming in after
            // the cut-short drag, with the turret still in Slot0.
            Assert.Contains("coinsAmountText: \"86\"", screen.Substring(screen.LastIndexOf("> wait 4\n")));
            Assert.Contains("plate Slot0: Type_1 lv 1", Board(screen));
        }
    }

    [Fact]
    public void BuyingOnAnEmptyBoardDrawsAmongTheUnlockedTypes()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                AtStage(data, 21, 1000);
                // Types 2 to 4 are unlocked on top of what the save already holds, so a buy has
                // several types to draw from.
                foreach (string id in new[] { "id_turret_2_common", "id_turret_3_common", "id_turret_4_common" })
                {
                    data.inventory.turret.datas.Add(new UTurretData { id = id, lv = 1, unlocked = true });
                }
            });
            var commands = new List<string>();
            // Each round buys onto Plate0, prints the board and recycles the turret, so every one
            // of the six buys is made on an empty board.
            for (int i = 0; i < 6; i++)
            {
                commands.AddRange(new[] { "tap buyBtn", "show", "drag Plate0/Turret(Clone) recyclePlate", "wait 1" });
            }

            string screen = run.Play(GameRun.OnTheMap(commands.ToArray()));

            // Only the distinct Plate0 lines are kept. More than one means the six buys did not
            // all draw the same turret, and the failure message lists what was drawn.
            var bought = screen.Split('\n').Where(l => l.StartsWith("plate Plate0: Type_")).Distinct();
            Assert.True(bought.Count() > 1, string.Join(", ", bought));
        }
    }

    [Fact]
    public void TwoEqualTurretsMergeIntoTheNextLevel()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                AtStage(data, 21, 1000);
                OnPlates(data, TurretType.Type_1, TurretType.Type_2, TurretType.Type_1);
            });

            // Both plates hold Type_1 at level 1, so the drop merges: Plate2 becomes level 2 and
            // the dragged turret leaves Plate0.
            string screen = run.Play(GameRun.OnTheMap("drag Plate0/Turret(Clone) Plate2", "show"));

            string board = Board(screen);
            Assert.Contains("plate Plate0: empty", board);
            Assert.Contains("plate Plate2: Type_1 lv 2", board);
        }
    }

    [Fact]
    public void TheFreeCoinsAndHigherTurretOffersGrantAfterTheirVideos()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                AtStage(data, 26, 5);
                data.inventory.tool.location = new UToolData { id = "id_location", lv = 5 };
            });
            // With 5 coins the first buy cannot be paid, so it opens the free-coins dialog. After
            // its video the coins read 773, which is the seeded 5 plus the 768 the dialog shows.
            var commands = new List<string> { "tap buyBtn", "show freeCoinsDialog", "tap freeCoinsDialog/VideoBtnClick", "wait 1", "show" };
            // Ten buys, merged as they come so that seven plates stay free; from the 11th buy on,
            // each has an even chance of the higher-turret offer instead, which leaves its plate free.
            for (int i = 1; i <= 5; i++)
            {
                // Each round buys two turrets onto the first free plates and drags the second onto
                // the first. Round 1 uses Plates 0 and 1 and leaves Plate1 empty, so round 2's
                // buys land on Plates 1 and 2.
                commands.AddRange(new[] { "tap buyBtn", "tap buyBtn", "drag Plate" + i + "/Turret(Clone) Plate" + (i - 1) });
            }
            commands.AddRange(Enumerable.Repeat("tap buyBtn", 7));
            // The offer's video is tapped without knowing which buy raised the offer. The " lv 6"
            // found on the board is what shows the offered turret arrived.
            commands.AddRange(new[] { "tap higherTurretDialog/VideoBtnClick", "wait 2", "show" });

            string screen = run.Play(GameRun.OnTheMap(commands.ToArray()));

            Assert.Contains("countText: \"x768\"", screen);
            Assert.Contains("coinsAmountText: \"773\"", screen);
            Assert.Contains(" lv 6", Board(screen));
        }
    }

    [Fact]
    public void ATurretDroppedOnTheRecyclePlateIsSoldForCoins()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                AtStage(data, 21, 100);
                OnPlates(data, TurretType.Type_1);
            });

            // 13 × 0.7 = 9.1, and the 109 checked below is 100 + 9, so the fraction is dropped.
            string screen = run.Play(GameRun.OnTheMap("drag Plate0/Turret(Clone) recyclePlate", "wait 1", "show"));

            // 70 % of the price, 13.
            Assert.Contains("coinsAmountText: \"109\"", screen);
            Assert.Contains("plate Plate0: empty", Board(screen));
        }
    }

    [Fact]
    public void AutoMergeMergesEqualTurretsOnItsOwn()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                AtStage(data, 21, 1000);
                OnPlates(data, TurretType.Type_1, TurretType.Type_2, TurretType.Type_1);
            });

            // After three seconds auto-merge has joined the two Type_1 turrets on Plate0, the
            // lower plate, which is the reverse of the manual drag onto Plate2. Only the
            // cooldown's "01:5" prefix is checked because it keeps ticking.
            string screen = run.Play(GameRun.OnTheMap("tap autoMergeBtn", "wait 3", "show"));

            string board = Board(screen);
            Assert.Contains("plate Plate0: Type_1 lv 2", board);
            Assert.Contains("plate Plate2: empty", board);
            Assert.Contains("cdText: \"01:5", screen);
        }
    }

    [Fact]
    public void AutoBuyFillsTheBoardOnItsOwn()
    {
        using (var run = new GameRun())
        {
            run.Seed(data => AtStage(data, 21, 1000));

            // Coins fall from 1000 to 896, so 104 went on the turrets that filled the board up to
            // Plate7 within three seconds.
            string screen = run.Play(GameRun.OnTheMap("tap autoBuyBtn", "wait 3", "show"));

            Assert.Contains("plate Plate7: Type_", Board(screen));
            Assert.Contains("coinsAmountText: \"896\"", screen);
        }
    }

    [Fact]
    public void DoubleDamageStartsFreeTheFirstTime()
    {
        using (var run = new GameRun())
        {
            run.Seed(data => AtStage(data, 21, 1000));

            // The missing "[ad] ShowVideo" line shows that the first double damage skips the
            // video. "00:09:5" and "09:5" are prefixes of timers just under ten minutes, one
            // second after the start.
            string screen = run.Play(GameRun.OnTheMap("tap doubleDamageBtn", "tap doubleDamageDialog/videoButton", "wait 1", "show"));

            Assert.DoesNotContain("[ad] ShowVideo", screen);
            Assert.Contains("durationText: \"00:09:5", screen);
            Assert.Contains("cdText: \"09:5", screen);
        }
    }

    [Fact]
    public void DoubleIncomeStartsAfterTheVideo()
    {
        using (var run = new GameRun())
        {
            run.Seed(data => AtStage(data, 21, 1000));

            // Same timers as double damage, but here the ad line must appear before the boost
            // runs.
            string screen = run.Play(GameRun.OnTheMap("tap doubleEarningBtn", "tap doubleIncomeDialog/videoButton", "wait 1", "show"));

            Assert.Contains("[ad] ShowVideo", screen);
            Assert.Contains("durationText: \"00:09:5", screen);
            Assert.Contains("cdText: \"09:5", screen);
        }
    }

    [Fact]
    public void OfflineIncomeIsOfferedOnReturnAndTrebledByTheVideo()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                AtStage(data, 21, 100);
                data.gameData.time["OfflineStart"] = DateTime.Now.AddHours(-1);
            });

            string screen = run.Play(GameRun.OnTheMap("show offlineDialog", "tap offlineDialog/VideoBtnClick", "wait 1", "show"));

            // An hour away pays at least the stage's earning, 128; the video pays three times that.
            Assert.Contains("coinText: \"128\"", screen);
            // Three times 128 is 384, and the seeded 100 plus 384 gives the 484 checked.
            Assert.Contains("coinsAmountText: \"484\"", screen);
        }
    }

    [Fact]
    public void UpgradingTheBuilderRaisesPlacedAndNewTurrets()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                AtStage(data, 21, 1000);
                data.inventory.tool.builder = new UToolData { id = "id_builder", amount = 2 };
                OnPlates(data, TurretType.Type_1);
            });

            // The route goes to the builder dialog, upgrades, and returns to the map. The final
            // buy comes after the upgrade, so the new turret shows the raised level as well as the
            // placed one.
            string screen = run.Play(GameRun.OnTheMap("tap turretBtn", "wait 1", "tap builder", "wait 1", "tap turretBuilderDialog/upgradeButton",
                "wait 2", "tap turretBuilderDialog/CloseBtnClick", "wait 1", "tap turretPanel/ReturnBtnClick", "wait 1", "tap buyBtn", "show"));

            string board = Board(screen);
            Assert.Contains("builderLvText: \"Lv.2\"", screen);
            Assert.Contains("plate Plate0: Type_1 lv 2", board);
            // The dot lets any turret type match, because the bought turret's type is drawn at
            // random.
            Assert.Matches("plate Plate1: Type_. lv 2", board);
        }
    }

    [Fact]
    public void TheLocationUpgradeAndAVideoEachOpenAMergePlate()
    {
        using (var run = new GameRun())
        {
            run.Seed(data =>
            {
                AtStage(data, 21, 1000);
                data.inventory.tool.location = new UToolData { id = "id_location", amount = 2 };
            });

            // The location upgrade opens Plate8, and tapping Plate9 and watching the video opens
            // Plate9. Plate10 staying locked shows that each step opened exactly one plate.
            string screen = run.Play(GameRun.OnTheMap("tap turretBtn", "wait 1", "tap location", "wait 1", "tap turretLocationDialog/upgradeButton", "wait 2",
                "tap turretLocationDialog/CloseBtnClick", "wait 1", "tap turretPanel/ReturnBtnClick", "wait 1",
                "tap Plate9", "tap unlockLocationDialog/VideoClick", "wait 2", "show"));

            string board = Board(screen);
            Assert.Contains("plate Plate8: empty", board);
            Assert.Contains("plate Plate9: empty", board);
            Assert.Contains("plate Plate10: locked", board);
        }
    }
}
