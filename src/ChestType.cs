/*
 * Defines the chest kinds and the serializable configuration, edited in the Odin inspector, that
 * says what a chest can hold: consumables, tools, turret cards, heroes and runes. Most content
 * blocks keep lists of entries derived from ChestContentStageLimitBase, and each entry covers an
 * inclusive stage range. Their getters scan a list in order and use the first entry whose range
 * contains UserDataManager.BestStage, so results change as the player's best stage rises. When no
 * entry matches, the getters return 0 or null rather than throwing. Values held as StringValue are
 * turned into text for the current stage and then parsed, giving 0 when no number comes out.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// The kind of chest. Values take 0, 1, 2... in declaration order and are stored as numbers, so
/// new values go at the end.
/// </summary>
public enum ChestType
{
    /// <summary>
    /// Free or video chest.
    /// </summary>
    Free,

    /// <summary>
    /// Classic chest, sold as the hero chest in the store.
    /// </summary>
    Classic,

    /// <summary>
    /// Premium chest bought with gems.
    /// </summary>
    King,

    /// <summary>
    /// Paid rune-tech chest.
    /// </summary>
    Tech,

    /// <summary>
    /// Free rune-tech chest.
    /// </summary>
    FreeTech,

    /// <summary>
    /// Ranked-mode reward chest, looked up by id rather than in ItemManager.Chests.
    /// </summary>
    PVE,

    /// <summary>
    /// Reward chest for winning a boss stage.
    /// </summary>
    CommonChest,

    /// <summary>
    /// Boss-stage reward chest on the last level of a chapter.
    /// </summary>
    PurpleChest,
}

/// <summary>
/// Turret-card block of a chest: a total card count, guaranteed rare and epic counts, and a weight
/// list. The dropdown keeps each weight entry unique and leaves out values already in the list.
/// </summary>
[Serializable]
public class ChestTurretContent
{
    [LabelText("卡片总数")]
    public int cardAmount;

    [LabelText("保证稀有数")]
    public int guaranteeRare;

    [LabelText("保证史诗数")]
    public int guaranteeEpic;

    [ValueDropdown("CustomAddTurret", IsUniqueList = true, DrawDropdownForListElements = false,
        ExcludeExistingValuesInList = true)]
    [ListDrawerSettings(Expanded = true)]
    [LabelText("权重")]
    public List<ChestTurretRarityWeights> turretsWeights = new List<ChestTurretRarityWeights>();
}

/// <summary>
/// One possible item drop: the item id (read-only in the inspector), a chance and a RandomInt
/// quantity.
/// </summary>
[Serializable]
public class ChestContentItem
{
    [LabelText("ID"), LabelWidth(50f), ReadOnly]
    public string itemId;

    [LabelText("概率"), LabelWidth(50f)]
    [Range(0, 1f)]
    public float prob;

    [HideLabel]
    public RandomInt num = new RandomInt();
}

/// <summary>
/// Base for every stage-gated entry. The range is inclusive at both ends and is checked against
/// UserDataManager.BestStage. With the defaults 1 and int.MaxValue, an entry covers every stage
/// from 1 upward.
/// </summary>
[Serializable]
public class ChestContentStageLimitBase
{
    /// <summary>
    /// Hidden in the inspector but still public and serialized, so values already saved in assets
    /// are kept and still used by the range checks.
    /// </summary>
    [HideInInspector]
    public int stageFrom = 1;
    [HideInInspector]
    public int stageTo = int.MaxValue;
}

/// <summary>
/// Bounds are StringValue rather than ints; ChestConsumableContent turns them into numbers through
/// StringValue.GetValueString.
/// </summary>
[Serializable]
public class ConsumableLimit : ChestContentStageLimitBase
{
    [LabelText("下限"), LabelWidth(54f)]
    [InlineProperty]
    public StringValue valueMin;

    [LabelText("上限"), LabelWidth(54f)]
    [InlineProperty]
    public StringValue valueMax;
}

[Serializable]
public class ChestConsumableContent
{
    [HorizontalGroup(0), HideLabel]
    public ConsumableItemType type;

    [HorizontalGroup(0), HideLabel, SuffixLabel("概率", true)]
    public float prob;

    /// <summary>
    /// Returns the first limit whose range contains BestStage, or null. Where ranges overlap, the
    /// earlier entry wins: with entries 1..10 and 5..20, stage 7 gets the first.
    /// </summary>
    ConsumableLimit GetLimit()
    {
        ConsumableLimit limit = null;
        foreach (var l in limits)
        {
            if (UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo)
            {
                limit = l;
                break;
            }
        }
        return limit;
    }

    /// <summary>
    /// Evaluates valueMin for BestStage and tries an int parse, then a float parse. A float is
    /// truncated toward zero, so "2.7" gives 2 and "-1.5" gives -1. No matching limit or
    /// unparseable text gives 0.
    /// </summary>
    public int Min
    {
        get
        {
            var limit = GetLimit();
            if (limit != null)
            {
                string value = StringValue.GetValueString(limit.valueMin, UserDataManager.BestStage);
                if (int.TryParse(value, out var intValue))
                    return intValue;
                else if (float.TryParse(value, out var floatValue))
                    return (int)floatValue;
            }
            return 0;
        }
    }

    /// <summary>
    /// Parses like Min, but valueMax is evaluated with the computed Min as its argument instead of
    /// BestStage. Each read of Max therefore runs GetLimit twice and evaluates valueMin as well.
    /// </summary>
    public int Max
    {
        get
        {
            var limit = GetLimit();
            if (limit != null)
            {
                string value = StringValue.GetValueString(limit.valueMax, Min);
                if (int.TryParse(value, out var intValue))
                    return intValue;
                else if (float.TryParse(value, out var floatValue))
                    return (int)floatValue;
            }
            return 0;
        }
    }

    /// <summary>
    /// Searched in list order by GetLimit, so order decides which entry applies where ranges
    /// overlap.
    /// </summary>
    [LabelText("关卡指定")]
    public List<ConsumableLimit> limits = new List<ConsumableLimit>();
}

[Serializable]
public class ToolLimit : ChestContentStageLimitBase
{
    [LabelText("下限"), LabelWidth(54f)]
    public int valueMin = 0;

    [LabelText("上限"), LabelWidth(54f)]
    public int valueMax;
}

[Serializable]
public class ChestToolContent
{
    [HorizontalGroup(0), HideLabel, SuffixLabel("概率", false)]
    public ToolItemType type;

    [HorizontalGroup(0), HideLabel, SuffixLabel("概率", true)]
    public float prob;

    /// <summary>
    /// Same first-match lookup as ChestConsumableContent.GetLimit, over the integer ToolLimit
    /// entries.
    /// </summary>
    ToolLimit GetLimit()
    {
        ToolLimit limit = null;
        foreach (var l in limits)
        {
            if (UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo)
            {
                limit = l;
                break;
            }
        }
        return limit;
    }

    /// <summary>
    /// Returns the stored bound of the matching limit, or 0 when none matches; Max below follows
    /// the same rule. Each read repeats the list scan.
    /// </summary>
    public int Min
    {
        get
        {
            var limit = GetLimit();
            if (limit != null)
            {
                return limit.valueMin;
            }
            return 0;
        }
    }

    public int Max
    {
        get
        {
            var limit = GetLimit();
            if (limit != null)
            {
                return limit.valueMax;
            }
            return 0;
        }
    }

    [LabelText("关卡指定")]
    public List<ToolLimit> limits = new List<ToolLimit>();
}

/// <summary>
/// Inclusive card-count range, read by ChestTurretConfig.CardAmount.
/// </summary>
[Serializable]
public class TurretAmountLimit : ChestContentStageLimitBase
{
    [LabelText("下限"), LabelWidth(54)]
    public int valueMin;

    [LabelText("上限"), LabelWidth(54)]
    public int valueMax;
}


[Serializable]
public class ChestTurretProb
{
    [HideLabel, HorizontalGroup(0)]
    public TurretRarity rarity;

    [HideLabel, HorizontalGroup(0)]
    public StringValue prob;

    [HorizontalGroup(0), HideLabel, SuffixLabel("种类", true)]
    public int kindMax;
}

[Serializable]
public class TurretProbLimit : ChestContentStageLimitBase
{
    [ListDrawerSettings(Expanded = true)]
    [LabelText("稀有度概率")]
    public List<ChestTurretProb> rarityProbs;
}

[Serializable]
public class ChestTurret
{
    [LabelText("类型")]
    public TurretType type;

    [LabelText("品质")]
    public TurretRarity rarity;

    [LabelText("下限")]
    public int valueMin;
    [LabelText("上限")]
    public int valueMax;
}

[Serializable]
public class TurretFixedLimit : ChestContentStageLimitBase
{
    [LabelText("固定炮塔")]
    public List<ChestTurret> fixedTurrets = new List<ChestTurret>();
}

/// <summary>
/// Stage-gated turret settings: fixed turrets, a card-count range and per-rarity chances. Each list
/// gets its own first-match scan, so the lists may use different stage ranges.
/// </summary>
[Serializable]
public class ChestTurretConfig
{
    [LabelText("固定炮塔")]
    public List<TurretFixedLimit> fixedLimits = new List<TurretFixedLimit>();
    [LabelText("数量")]
    public List<TurretAmountLimit> amountLimits = new List<TurretAmountLimit>();

    [LabelText("概率")]
    public List<TurretProbLimit> probLimits = new List<TurretProbLimit>();

    /// <summary>
    /// Returns the matching entry's own list, not a copy, so a caller that changes it changes the
    /// configuration. Returns null, not an empty list, when no range contains BestStage.
    /// </summary>
    public List<ChestTurret> FixedTurrets
    {
        get
        {
            TurretFixedLimit limit = null;
            foreach (var l in fixedLimits)
            {
                if (UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo)
                {
                    limit = l;
                    break;
                }
            }
            if (limit == null)
                return null;
            return limit.fixedTurrets;
        }
    }

    /// <summary>
    /// Rolls again on every read. The int overload of UnityEngine.Random.Range excludes its upper
    /// bound, so the +1 makes valueMax inclusive: limits 3 and 5 give 3, 4 or 5. No matching entry
    /// gives 0.
    /// </summary>
    public int CardAmount
    {
        get
        {
            TurretAmountLimit limit = null;
            foreach (var l in amountLimits)
            {
                if (UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo)
                {
                    limit = l;
                    break;
                }
            }
            if (limit != null)
            {
                return UnityEngine.Random.Range(limit.valueMin, limit.valueMax + 1);
            }
            return 0;
        }
    }
    public float GetProb(TurretRarity rarity)
    {
        TurretProbLimit limit = null;
        foreach (var l in probLimits)
        {
            if (UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo)
            {
                limit = l;
                break;
            }
        }
        string prob = "";
        if (limit != null)
        {
            switch (rarity)
            {
                case TurretRarity.Common:
                    break;
                case TurretRarity.Rare:
                    break;
                case TurretRarity.Epic:
                    break;
            }
        }
        if (float.TryParse(prob, out var value))
            return value;
        return 0f;
    }
    public int GetKindMax(TurretRarity rarity)
    {
        foreach (var l in probLimits)
        {
            if (UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo)
            {
                break;
            }
        }
        return 0;
    }
}

/// <summary>
/// A guaranteed hero drop whose quantity comes from a RandomInt.
/// </summary>
[Serializable]
public class ChestFixedHero
{
    [LabelText("英雄类型")]
    public HeroType type;

    [LabelText("数量"), InlineProperty]
    public RandomInt amount;
}

[Serializable]
public class ChestFixedHeroLimit : ChestContentStageLimitBase
{
    [LabelText("英雄列表")]
    public List<ChestFixedHero> fixedHeroes = new List<ChestFixedHero>();
}

/// <summary>
/// Per-stage RandomInt ranges for how many heroes and how many distinct kinds a chest gives.
/// </summary>
[Serializable]
public class ChestHeroAmountLimit : ChestContentStageLimitBase
{
    [LabelText("数量"), LabelWidth(54f)]
    [InlineProperty]
    public RandomInt amount;

    [LabelText("种类"), LabelWidth(54f)]
    [InlineProperty]
    public RandomInt kind;

}

[Serializable]
public class ChestHeroProbLimit : ChestContentStageLimitBase
{
    [LabelText("概率"), LabelWidth(54f)]
    [InlineProperty]
    public StringValue prob;

}


/// <summary>
/// Hero settings in stage-gated lists for fixed heroes, amount and chance, plus newHeroProbs, a
/// plain list not tied to any stage range.
/// </summary>
[Serializable]
public class ChestHeroConfig
{
    [LabelText("关卡固定产出")]
    public List<ChestFixedHeroLimit> heroLimits = new List<ChestFixedHeroLimit>();
    [LabelText("数量")]
    public List<ChestHeroAmountLimit> amountLimits = new List<ChestHeroAmountLimit>();
    [LabelText("概率")]
    public List<ChestHeroProbLimit> probLimits = new List<ChestHeroProbLimit>();
    [LabelText("获取新英雄概率")]
    public List<float> newHeroProbs = new List<float>();

    /// <summary>
    /// Same rule as ChestTurretConfig.FixedTurrets: returns the stored list itself, or null when no
    /// range matches.
    /// </summary>
    public List<ChestFixedHero> FixedHeroes
    {
        get
        {
            ChestFixedHeroLimit limit = null;
            foreach (var l in heroLimits)
            {
                if (UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo)
                {
                    limit = l;
                    break;
                }
            }
            if (limit == null)
                return null;
            return limit.fixedHeroes;
        }
    }

    /// <summary>
    /// Returns the matching entry itself, or null; callers read amount and kind from it.
    /// </summary>
    public ChestHeroAmountLimit AmountLimit
    {
        get
        {
            foreach (var l in amountLimits)
            {
                if (UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo)
                {
                    return l;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Unlike the other getters, a matching entry whose text does not parse as a float is skipped
    /// and the scan goes on. A later overlapping entry can then still supply the chance; if none
    /// does, the result is 0.
    /// </summary>
    public float Prob
    {
        get
        {
            foreach (var l in probLimits)
            {
                if (UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo)
                {
                    if (float.TryParse(l.prob.GetValue(UserDataManager.BestStage), out var prob))
                        return prob;
                }
            }
            return 0;
        }
    }
}


/// <summary>
/// A rune drop: the TechItem plus a RandomInt level and a RandomInt amount.
/// </summary>
[Serializable]
public class ChestTech
{
    public TechItem item;
    [LabelText("等级")]
    public RandomInt lv;
    [LabelText("数量")]
    public RandomInt amount;
}

[Serializable]
public class ChestTechFixed : ChestContentStageLimitBase
{
    [LabelText("符文列表")]
    public List<ChestTech> techs = new List<ChestTech>();
}

[Serializable]
public class ChestTechAmountLimit : ChestContentStageLimitBase
{
    [LabelText("数量"), LabelWidth(54f)]
    [InlineProperty]
    public RandomInt amount;

    [LabelText("种类"), LabelWidth(54f)]
    [InlineProperty]
    public RandomInt kind;
}

[Serializable]
public class ChestTechProbLimit : ChestContentStageLimitBase
{
    [LabelText("概率"), LabelWidth(54f)]
    [InlineProperty]
    public StringValue prob;
}

[Serializable]
public class ChestTechGroupProb
{
    [LabelWidth(54f), HideLabel, HorizontalGroup(0)]
    public TechGroup group;

    [HideLabel, InlineProperty, HorizontalGroup(0)]
    public StringValue prob;
}

[Serializable]
public class ChestTechGroupLimit : ChestContentStageLimitBase
{
    [LabelText("概率")]
    public List<ChestTechGroupProb> probs = new List<ChestTechGroupProb>();
}

[Serializable]
public class ChestTechLvProb
{
    [LabelWidth(54f), HideLabel, HorizontalGroup(0)]
    public int lv;

    [HideLabel, InlineProperty, HorizontalGroup(0)]
    public StringValue prob;
}

[Serializable]
public class ChestTechLvLimit : ChestContentStageLimitBase
{
    [LabelText("概率")]
    public List<ChestTechLvProb> probs = new List<ChestTechLvProb>();
}

/// <summary>
/// Rune settings in five stage-gated lists; each getter picks its own entry by BestStage.
/// </summary>
[Serializable]
public class ChestTechConfig
{
    [LabelText("关卡固定产出")]
    public List<ChestTechFixed> fixedLimits = new List<ChestTechFixed>();
    [LabelText("产出概率")]
    public List<ChestTechProbLimit> probLimits = new List<ChestTechProbLimit>();
    [LabelText("数量")]
    public List<ChestTechAmountLimit> amountLimits = new List<ChestTechAmountLimit>();
    [LabelText("种类权重")]
    public List<ChestTechGroupLimit> groupLimits = new List<ChestTechGroupLimit>();
    [LabelText("等级权重")]
    public List<ChestTechLvLimit> lvLimits = new List<ChestTechLvLimit>();

    /// <summary>
    /// Returns the first matching entry's list directly, or null when no range contains BestStage.
    /// </summary>
    public List<ChestTech> FixedTechs
    {
        get
        {
            foreach (var l in fixedLimits)
            {
                if (UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo)
                    return l.techs;
            }
            return null;
        }
    }

    /// <summary>
    /// Same scan as ChestHeroConfig.Prob: entries that do not parse are skipped, and the result is
    /// 0 if none parses.
    /// </summary>
    public float Prob
    {
        get
        {
            foreach (var l in probLimits)
            {
                if (UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo)
                {
                    if (float.TryParse(l.prob.GetValue(UserDataManager.BestStage), out var prob))
                        return prob;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// List.Find returns the first match or null, the same first-match rule as the loops above.
    /// </summary>
    public ChestTechAmountLimit AmountLimit
    {
        get
        {
            return amountLimits.Find(l =>
            {
                return UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo;
            });
        }
    }

    /// <summary>
    /// Find-based lookup as in AmountLimit; the result is null when no group-weight range contains
    /// BestStage.
    /// </summary>
    public ChestTechGroupLimit GroupLimit
    {
        get
        {
            return groupLimits.Find(l =>
            {
                return UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo;
            });
        }
    }

    /// <summary>
    /// Find-based lookup as in AmountLimit; the result is null when no level-weight range contains
    /// BestStage.
    /// </summary>
    public ChestTechLvLimit LvLimit
    {
        get
        {
            return lvLimits.Find(l =>
            {
                return UserDataManager.BestStage >= l.stageFrom && UserDataManager.BestStage <= l.stageTo;
            });
        }
    }
}
