/*
 * Declares serializable configuration rows for PVE chests, edited in the inspector. One row pairs
 * a league with a turret count and a list of limits. The other pairs a league with a probability,
 * an amount, a kind and a list of new-hero probabilities. The Odin attributes only control how the
 * rows are laid out and labelled in the inspector.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class PveChestTurret
{
    [HorizontalGroup]
    [LabelText("段位"), LabelWidth(54)]
    public PVELeague league;

    [HorizontalGroup]
    [HideLabel,SuffixLabel("数量")]
    public int count;

    /// <summary>
    /// The dropdown takes its options from a member named CustomAdd and hides values already in the
    /// list, which keeps the entries unique.
    /// </summary>
    [LabelText("概率")]
    [ValueDropdown("CustomAdd", IsUniqueList = true, DrawDropdownForListElements = false, ExcludeExistingValuesInList = true)]
    public List<PveChestTurretLimit> limits = new List<PveChestTurretLimit>();
}

[Serializable]
public class PveChestHero
{
    [HorizontalGroup("1")]
    [LabelText("段位"), LabelWidth(54)]
    public PVELeague league;

    [HorizontalGroup("1")]
    [HideLabel,SuffixLabel("概率")]
    public float prob;

    [HorizontalGroup("2")]
    [LabelText("数量"), LabelWidth(54)]
    [InlineProperty]
    public StringValue amount;

    [HorizontalGroup("2")]
    [HideLabel,SuffixLabel("种类")]
    public int kind = 0;

    [LabelText("新英雄概率")]
    public List<float> probList;
}
