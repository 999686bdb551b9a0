/*
 * Reward tables for sign-in, online time, stages and the heavenly welfare section, kept in one
 * asset that Instance loads from Resources at DataAssets/RewardConfig on first use and then
 * caches.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "RewardConfig", menuName = "AssetData/Reward Config")]
public class RewardConfig : ScriptableObject
{
    private static RewardConfig _inst;
    public static RewardConfig Instance {
        get {
            if (_inst == null)
            {
                _inst = Resources.Load<RewardConfig>("DataAssets/RewardConfig");
            }
            return _inst;
        }
    }

    /// <summary>
    /// The lists start empty, so a new asset has no null lists to edit around.
    /// </summary>
    [LabelText("签到奖励")]
    public List<SignInDailyRewards> signInRewards = new List<SignInDailyRewards>();

    [LabelText("在线奖励")]
    public List<OnlineReward> onlineRewards = new List<OnlineReward>();

    [LabelText("关卡奖励")]
    public List<StageReward> stageRewards = new List<StageReward>();

    [InlineProperty]
    [Title("天降福利")]
    [HideLabel]
    public HeavenlyWelfare heavenlyWelfare = new HeavenlyWelfare();
}
