/*
 * Serializable leaderboard settings: per-league float parameters kept as lists of league and value
 * pairs, plus reward tables that link rank ranges to item rewards for each league.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// These pairs are used in lists because Unity's serializer does not handle Dictionary. Nothing
/// here stops the same league from appearing twice.
/// </summary>
[System.Serializable]
public class PVERankKv
{
    [HorizontalGroup]
    [HideLabel]
    public PVELeague key;

    [HorizontalGroup]
    [HideLabel]
    public float value;
}

[System.Serializable]
public class PVERankRewardConfig
{
    [HorizontalGroup, HideLabel, SuffixLabel("from")]
    public int rankFrom;
    [HorizontalGroup, HideLabel, SuffixLabel("to")]
    public int rankTo;

    [LabelText("奖励")]
    public List<GameItemCount> rewards;
}

[System.Serializable]
public class PVERankReward
{
    [LabelText("段位")]
    public PVELeague league;

    [LabelText("奖励配置")]
    public List<PVERankRewardConfig> rewardConfigs;
}

[System.Serializable]
public class PVERankConfig
{
    /// <summary>
    /// The interval is in seconds, as the suffix label shows in the editor.
    /// </summary>
    [LabelText("ai更新间隔")]
    [SuffixLabel("seconds", true)]
    public float aiUpdateInterval;

    [LabelText("参数A")]
    [InlineProperty]
    public List<PVERankKv> paramAList;

    [LabelText("参数C")]
    [InlineProperty]
    public List<PVERankKv> paramCList;

    [LabelText("段位积分")]
    [InlineProperty]
    public List<PVERankKv> rankIntegrals;

    [LabelText("排行榜奖励")]
    public List<PVERankReward> rankRewards;
}
