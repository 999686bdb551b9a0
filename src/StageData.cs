/*
 * Defines the PVE configuration asset, which is loaded from Resources on first use and cached. Its
 * nested settings include per-league stage data programs, turret start levels by rarity, buffs
 * with weights and formatted descriptions, and the leaderboard config. The Odin attributes only
 * change how the editor draws these fields.
 */
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(menuName = "AssetData/PVE Config", fileName = "PVEConfig")]
public class PVEConfig : ScriptableObject
{
    private static PVEConfig _inst;

    public static PVEConfig Instance
    {
        get
        {
            // If Resources.Load finds no asset at this path it returns null, so every later access
            // tries the load again.
            if (_inst == null)
            {
                _inst = Resources.Load<PVEConfig>("DataAssets/PVEConfig");
            }

            return _inst;
        }
    }


    [LabelText("每日游戏次数")]
    public int maxGameTimes = 2;

    [LabelText("游戏时间")]
    public float totalTime;

    [LabelText("初始金币")]
    public int defaultCoins = 150;

    [LabelText("建造器初始等级")]
    public int builderStartLv;

    [LabelText("建造器升级分数")]
    public int builderUpgradeScore;

    [LabelText("获得宝箱的最低关卡")]
    public int getChestMin = 10;

    [LabelText("最多失败次数")]
    public int failCountMax = 5;

    [LabelText("关卡数据")]
    public List<PVEStageConfig> stageConfigs;

    [LabelText("炮塔初始等级")]
    public List<PVETurretStartLv> turretStartLvs;

    [LabelText("BUFF设置")]
    [ListDrawerSettings(OnBeginListElementGUI = "BeginDrawListElement", OnEndListElementGUI = "EndDrawListElement")]
    public List<PVEBuff> buffs;
    
    [HideLabel]
    [Title("Leaderborad Config")]
    public PVERankConfig rankConfig;

    /// <summary>
    /// Returns a fixed display name for each of the five leagues and an empty string for any other
    /// value.
    /// </summary>
    public static string GetRankName(PVELeague league)
    {
        var name = "";
        switch (league)
        {
            case PVELeague.Bronze:
                name = "青铜";
                break;

            case PVELeague.Silver:
                name = "白银";
                break;

            case PVELeague.Gold:
                name = "黄金";
                break;

            case PVELeague.Gem:
                name = "钻石";
                break;

            case PVELeague.King:
                name = "王者";
                break;
        }

        return name;
    }
}

[System.Serializable]
public class PVEStageConfig
{
    [LabelText("段位")]
    public PVELeague league;

    [LabelText("关卡数据方案")]
    public List<PVEStageDataProgram> stageGroups;
}

[System.Serializable]
public class PVETurretStartLv
{
    [HorizontalGroup]
    [HideLabel]
    public TurretRarity rarity;
    [HorizontalGroup]
    [HideLabel, SuffixLabel("Lv")]
    public int lv;
}

[System.Serializable]
public class PVEBuffPropertyValue
{
    [HorizontalGroup, HideLabel]
    public PVEBuffProperty property;
    [HorizontalGroup, HideLabel, SuffixLabel("Value")]
    public float value;
}

[System.Serializable]
public class PVEBuff
{
    public int id;

    [EnumToggleButtons]
    public PVEBuffKind kind;

    [EnumToggleButtons]
    public PVEBuffRarity rarity;

    public float weight;

    public Sprite icon;

    public string displayName;

    public string description;

    public List<PVEBuffPropertyValue> propertyValues;
    
    /// <summary>
    /// Fills the numbered placeholders in description with the propertyValues values, in list
    /// order. For example, a template containing {0} and one value of 0.15 gives that text with
    /// 0.15 in place of {0}. Each float is boxed into an object array so that string.Format treats
    /// the values as separate arguments. A placeholder index with no matching value throws a
    /// FormatException.
    /// </summary>
    public string Description
    {
        get
        {
            var list = propertyValues.Select(x => x.value).ToList();
            var objects = new object[list.Count];
            for (var i = 0; i < list.Count; i++)
            {
                objects[i] = list[i];
            }

            return string.Format(description, objects);
        }
    }

    /// <summary>
    /// Maps the four rarity tiers to fixed display names; any other value gives an empty string.
    /// </summary>
    public string GetRarityName()
    {
        var name = "";
        switch (rarity)
        {
            case PVEBuffRarity.Green:
                name = "普通";
                break;

            case PVEBuffRarity.Blue:
                name = "稀有";
                break;

            case PVEBuffRarity.Purple:
                name = "史诗";
                break;

            case PVEBuffRarity.Orange:
                name = "传奇";
                break;
        }

        return name;
    }
}
