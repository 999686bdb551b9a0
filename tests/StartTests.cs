using Xunit;

/// <summary>Job 1: the first scene, Login, Loading, then the current chapter's map with the HUD.</summary>
public class StartTests
{
    [Fact]
    public void ANewPlayerRegistersLogsInAndReachesTheMap()
    {
        using (var run = new GameRun())
        {
            string screen = run.Play(GameRun.OnTheMap("show"));

            Assert.Contains("coinsAmountText: \"50\"", screen);
            Assert.Contains("levelText: \"1\"", screen);
            Assert.Contains("buyBtn: [button]", screen);
            Assert.Contains("buyTurretCoinsText: \"5\"", screen);
        }
    }
}
