/*
 * Holds game-wide tuning in a ScriptableObject asset: BestStage thresholds that unlock features,
 * daily and ad limits, and the double and auto module settings. Instance loads the asset from
 * Resources on first access and caches it. The field initializers are defaults that the serialized
 * values in the asset override.
 */
using System;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "GameConfig", menuName = "AssetData/Game Config")]
public class GameConfig : ScriptableObject
{

    /// <summary>
    /// Unity's overloaded null check also treats an unloaded asset as null, so Instance loads it
    /// again.
    /// </summary>
    private static GameConfig _inst;
    public static GameConfig Instance
    {
        get
        {
            if (_inst == null)
            {
                // Resources.Load returns null when no asset of this type exists at that path.
                _inst = Resources.Load<GameConfig>("DataAssets/GameConfig");
            }
            return _inst;
        }
    }

    /// <summary>
    /// A feature counts as unlocked when its threshold is at or below BestStage, as in
    /// ChestManager's heroStage and techStage checks.
    /// </summary>
    [Title("Stage Unlock")]
    [LabelText("失败弹窗")]
    public int failedDialogUnlockStage = 26;

    [LabelText("引导双倍攻击")]
    public int doubleStage = 15;

    [LabelText("在线奖励")]
    public int onlineRewardStage = 21;

    [LabelText("签到开启")]
    public int signInStage = 31;

    [LabelText("自动合并")]
    public int autoMergeStage = 20;

    [LabelText("自动购买")]
    public int autoBuyStage = 20;

    [LabelText("宝箱附加卡")]
    public int additionCardStage = 15;

    [LabelText("符文")]
    public int techStage = 80;

    [LabelText("广告开启合成位置")]
    public int adUnlockLocationStage = 12;

    [LabelText("炮塔合成")]
    public int turretFusionStage = 130;

    [LabelText("英雄")]
    public int heroStage = 151;

    [LabelText("随机高级炮塔弹框")]
    public int higherTurretDialogStage = 20;

    [LabelText("免费金币弹框")]
    public int freeCoinsDialogStage = 26;

    [LabelText("天降福利")]
    public int heavenlyWelfareStage = 26;

    [LabelText("追击者任务")]
    public int chaserTaskStage = 36;

    [LabelText("传送门")]
    public int noEscapeStage = 26;

    [LabelText("商店")]
    public int shopStage = 14;

    [LabelText("炮塔")]
    public int turretStage = 11;

    [LabelText("回收台")]
    public int recyclePlateStage = 11;

    [LabelText("排行榜")]
    public int leaderboradStage = 11;

    [LabelText("排位赛")]
    public int pveStage = 32;

    /// <summary>
    /// Count limits and rewards, not stage thresholds.
    /// </summary>
    [Title("Others")]
    [LabelText("每日附加卡上限")]
    public int additionMax = 5;

    [LabelText("解锁位置奖励")]
    public int unlockLocationBonus = 20;

    [LabelText("广告解锁位置上限")]
    public int adUnlockLocationMax = 3;

    [Title("Double Module")]
    [HideLabel]
    [InlineProperty]
    public DoubleModuleCfg dm;

    [Title("Auto Module")]
    [HideLabel]
    [InlineProperty]
    public AutoModuleCfg am;
}

/// <summary>
/// Settings for the double module; durations are in seconds.
/// </summary>
[Serializable]
public class DoubleModuleCfg
{
    [LabelText("最大时长")]
    [SuffixLabel("Seconds", true)]
    public int dtMax = 3600;

    [LabelText("单次时长")]
    [SuffixLabel("Seconds", true)]
    public int dtSingle = 600;

    [LabelText("钻石奖励")]
    public int gemBonus = 50;

    [LabelText("奖励所需看广告次数")]
    public int bonusVt = 5;
}

/// <summary>
/// Settings for the auto module; all three durations are in seconds.
/// </summary>
[Serializable]
public class AutoModuleCfg
{
    [LabelText("首次免费时长")]
    [SuffixLabel("Seconds", true)]
    public int firstFreeDt = 120;

    [LabelText("单次时长")]
    [SuffixLabel("Seconds", true)]
    public int singleDt = 300;

    [LabelText("奖励时长")]
    [SuffixLabel("Seconds", true)]
    public int bonusDt = 120;
}
