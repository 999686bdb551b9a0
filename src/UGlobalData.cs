/*
 * Player-wide settings and counters, many of them exposed through static properties of
 * UserDataManager. Most toggles and first-time flags start true, and the counters start at zero.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class UGlobalData
{
    [LabelText("玩家名")]
    public string playerName;
    [LabelText("是否已更名")]
    public bool isRenamed;
    [LabelText("是否显示伤害")]
    public bool showDamage = true;
    [LabelText("双倍攻击进度")]
    public int damageX2Process = 0;
    [LabelText("双倍收益进度")]
    public int earningX2Process = 0;
    [LabelText("高帧率")]
    public bool highFps = true;
    [LabelText("首次双倍攻击")]
    public bool firstDamageX2 = true;
    [LabelText("当前选择的英雄")] public HeroType selectedHero = HeroType.None;
    [LabelText("首次自动合并")]
    public bool firstAutoMerge = true;
    [LabelText("首次自动购买")]
    public bool firstAutoBuy = true;
    [LabelText("英雄MP")]
    public float heroMp = 0;
    [LabelText("附加卡次数")]
    public int additionCnt = 0;
    [LabelText("广告解锁位置次数")]
    public int adUnlockLocationCnt = 0;
    [LabelText("背景音乐开关")]
    public bool musicOn = true;
    [LabelText("音效开关")]
    public bool soundOn = true;
    
}
