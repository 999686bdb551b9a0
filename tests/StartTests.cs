using Xunit;

/// <summary>Job 1: the first scene, Login, Loading, then the current chapter's map with the HUD.</summary>
public class StartTests
{
    [Fact]
    public void ANewPlayerRegistersLogsInAndReachesTheMap()
    {
        using (var run = new GameRun())
        {
            string screen = run.Play("wait 2", "tap RegisterClick", "wait 2", "tap ReceiveClick", "wait 1", "tap LoginClick", "wait 3",
                "type nameField Zhang San", "type idField 110101199001010011", "tap verifyDialog/ConfirmClick", "wait 3",
                "tap tipDialog/ConfirmClick", "wait 8", "show");

            Assert.Contains("coinsAmountText: \"50\"", screen);
            Assert.Contains("levelText: \"1\"", screen);
            Assert.Contains("buyBtn: [button]", screen);
            Assert.Contains("buyTurretCoinsText: \"5\"", screen);
        }
    }
}
