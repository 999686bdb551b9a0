using System.Linq;
using Xunit;

/// <summary>Job 1: the first scene, Login, Loading, then the current chapter's map with the HUD.</summary>
public class StartTests
{
    [Fact]
    public void ANewPlayerRegistersLogsInAndReachesTheMap()
    {
        using (var run = new GameRun())
        {
            // A show in every frame while the map loads, before its plates have started, and once it runs.
            var loading = Enumerable.Range(0, 30).SelectMany(i => new[] { "wait 0.03", "show" });
            string screen = run.Play(GameRun.NewPlayer(GameRun.Adult,
                new[] { "tap tipDialog/ConfirmClick", "wait 4.5" }.Concat(loading).Concat(new[] { "wait 3", "show" }).ToArray()));

            Assert.Contains("coinsAmountText: \"50\"", screen);
            Assert.Contains("levelText: \"1\"", screen);
            Assert.Contains("buyBtn: [button]", screen);
            Assert.Contains("buyTurretCoinsText: \"5\"", screen);
            Assert.Contains("plate Slot0: empty", screen);
        }
    }
}
