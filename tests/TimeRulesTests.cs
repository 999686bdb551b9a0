using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The timed boosts (x2 damage, x2 income, auto-merge, auto-buy) keep their start and end in the
/// save's UTimeData, under "ST_" and "ET_" plus the boost's name.
/// </summary>
[Collection("Game statics")]
public class TimeRulesTests
{
    [Fact]
    public void BoostTimesAreSavedReadBackAndReplaced()
    {
        GameRun.FreshSaveFolder();
        var manager = new GameObject("TimeManager").AddComponent<TimeManager>();
        PlayerLoop.RunFrame();

        DateTime end = DateTime.Now.AddMinutes(5);
        manager.tsDoubleDamage.EndTime = end;
        Assert.Equal(end, TimeManager.Data["ET_DoubleDamage"]);
        int remaining = new TimeSaved(TimeManager.DoubleDamage).RemainingTime;
        Assert.InRange(remaining, 290, 300);

        manager.tsDoubleDamage.EndTime = DateTime.Now.AddMinutes(-1);
        Assert.Equal(0, new TimeSaved(TimeManager.DoubleDamage).RemainingTime);
        Assert.Single(TimeManager.Data.keyPairs, p => p.key == "ET_DoubleDamage");
        Assert.Equal(default(DateTime), TimeManager.Data["ET_AutoBuy"]);
    }
}
