/*
 * Defines a turret item that joins inspector-edited per-level tables (upgrade costs, base
 * properties, combat power, extra properties) with a save record for each turret. The record is
 * found by id and cached on first use. Level-based lookups turn the 1-based Lv into list indices
 * and mostly clamp at the table ends. Stat bonuses come from extra properties unlocked by level
 * plus fire support from TurretManager, and are switched off in PVE. Legendary turrets unlock or
 * fuse by pooling experience from lower-rarity turrets of the same type with their own stored
 * fusion experience.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;
using Sirenix.OdinInspector;
using System;
using System.Linq;

public class TurretItem : GameItem
{
    #region Display
    [BoxGroup("General Settings/Expand", false)]
    [TextArea(3, 3)]
    [HideLabel]
    [PropertyOrder(1)]
    [Title("Note")]
    public string notes;

    [LabelText("炮塔类型")]
    [BoxGroup("General Settings/Expand", true)]
    public TurretType type;

    [LabelText("炮塔品质")]
    [BoxGroup("General Settings/Expand", true)]
    public TurretRarity rarity;

    [LabelText("展示图片")]
    [BoxGroup("General Settings/Expand", true)]
    public Sprite displaySprite;

    [LabelText("展示动画")]
    [BoxGroup("General Settings/Expand", true)]
    public SkeletonDataAsset displayAnim;

    [MinValue(1)]
    [LabelText("最高等级")]
    [BoxGroup("General Settings/Expand", true)]
    public int lvMax;

    [NonSerialized]
    private UTurretData _data;

    public UTurretData Data
    {
        get
        {
            if (_data == null)
            {
                _data = (UTurretData)UserDataManager.Inventory.turret.GetData(id);
                if (_data == null)
                {
                    _data = new UTurretData();
                    _data.id = id;
                    // A default amount above zero means the turret starts owned, so it is also
                    // unlocked.
                    _data.amount = defaultAmount;
                    if (defaultAmount > 0)
                        _data.unlocked = true;
                    UserDataManager.Inventory.turret.datas.Add(_data);
                }
            }
            return _data;
        }
    }

    public int Lv
    {
        get
        {
            return Data.lv;
        }
        set
        {
            Data.lv = value;
            Refresh();
        }
    }

    public bool Unlocked
    {
        get
        {
            return Data.unlocked;
        }
        set
        {
            Data.unlocked = value;
        }
    }

    public override int Amount
    {
        get
        {
            return Data.amount;
        }
        set
        {
            // Skipping an unchanged value avoids a needless Refresh; any real change marks the
            // turret unlocked.
            if (value == Data.amount) return;
            if(!Unlocked)
                Unlocked = true;
            Data.amount = value;
            Refresh();
        }
    }

    public bool IsMax
    {
        get
        {
            // An lvMax of zero would mean no cap, although the inspector enforces at least 1.
            return lvMax > 0 && Lv >= lvMax;
        }
    }
    #endregion

    public TurretItem()
    {
        itemType = ItemType.Turret;
    }

    #region Synthetic
    [HideLabel, InlineProperty]
    [Title("合成")]
    [ShowIf("@this.rarity==TurretRarity.Legendary")]
    [BoxGroup("General Settings/Expand", true)]
    public TurretFusionData fusionData = new TurretFusionData();
    public bool IsOpenFusion
    {
        get
        {
            // Both the best-stage check and Legendary rarity must hold; openStage defaults to 100.
            return fusionData.openStage <= UserDataManager.BestStage && rarity == TurretRarity.Legendary;
        }
    }
    #endregion

    #region Upgrade Data
    [TabGroup("Tab/Upgrade Data", "升级消耗")]
    [VerticalGroup("Tab")]
    [TableList(ShowIndexLabels = true,ShowPaging =true, AlwaysExpanded = true)]
    [ListDrawerSettings(ShowIndexLabels = true)]
    public List<TurretUpgradeConsume> upgradeConsumes = new List<TurretUpgradeConsume>();

    public TurretUpgradeConsume UpgradeConsume
    {
        get
        {
            // Indexes the table by the current Lv, so level 3 reads entry 3. Past the table end it
            // returns a new empty consume.
            if (Lv >= upgradeConsumes.Count) return new TurretUpgradeConsume();
            return upgradeConsumes[Lv];
        }
    }

    public bool CanUpgrade
    {
        get {
            return !IsMax && Amount >= UpgradeConsume.cards && ItemManager.Units >= UpgradeConsume.units;
        }
    }
    #endregion

    #region Selected
    public bool Selected
    {
        get
        {
            // Looks up the selected turret for this type and compares by reference.
            return ItemManager.selectedTurrets[type] == this;
        }
    }
    #endregion

    #region Properties
    [TabGroup("Tab/Upgrade Data", "升级属性")]
    [ListDrawerSettings(ShowIndexLabels = true,Expanded =true,DraggableItems = false)]
    public List<TurretPropertyList> propertiesList = new List<TurretPropertyList>();

    public TurretPropertyList CurrentBaseProperties
    {
        get
        {
            return GetBaseProperties(Lv);
        }
    }
    public TurretPropertyList NextBaseProperties
    {
        get
        {
            return GetBaseProperties(Lv+1);
        }
    }
    [OnInspectorGUI]
    private void UpdatePropertiesList()
    {
        for (int i = 1; i < propertiesList.Count; ++i)
        {
            TurretPropertyList lastProperty = propertiesList[i - 1];
            TurretPropertyList nowProperty = propertiesList[i];
            for (int j=0;j<nowProperty.Count; ++j)
            {
                TurretPropertyValue value = nowProperty[j];
                if (!lastProperty.ContainType(value.type))
                {
                    nowProperty.Remove(j);
                    break;
                }
            }
        }
    }
    #endregion

    #region Extra Properties
    [TabGroup("Tab/Upgrade Data", "附加属性")]
    [TableList(ShowIndexLabels =true, AlwaysExpanded = true)]
    public List<TurretExtraProperty> extraProperties = new List<TurretExtraProperty>();

    /// <summary>
    /// Maps each property type to a display label; types with no mapping return an empty string.
    /// </summary>
    public static string GetPropertyName(TurretPropertyType propertyType)
    {
        switch (propertyType)
        {
            case TurretPropertyType.Damage:
                return "攻击伤害";
            case TurretPropertyType.SustainedDamage:
                return "持续伤害";
            case TurretPropertyType.ShootSpeed:
                return "射击速度";
            case TurretPropertyType.ShootDistance:
                return "射击距离";
            case TurretPropertyType.CritDamage:
                return "暴击伤害";
            case TurretPropertyType.DamageRange:
                return "伤害范围";
            case TurretPropertyType.CritRate:
                return "暴击率";
            case TurretPropertyType.SustainedDamageDuration:
                return "持伤时间";
            case TurretPropertyType.SustainedDamageInterval:
                return "持伤间隔";
            case TurretPropertyType.DamageRate:
                return "伤害加成";
            case TurretPropertyType.SlowDownRate:
                return "减速比例";
            case TurretPropertyType.SlowDownDuration:
                return "减速时间";
            case TurretPropertyType.DamageForGround:
                return "地面伤害";
            case TurretPropertyType.DamageForFlight:
                return "飞行伤害";
            case TurretPropertyType.DamageForHpHigher50:
                return "Hp高于50%伤害";
            case TurretPropertyType.DamageForHpLower50:
                return "Hp低于50%伤害";
        }
        return "";
    }

    /// <summary>
    /// Extra properties never apply in PVE mode; otherwise sums entries of propertyType unlocked at
    /// the current level, plus fire support for this turret type.
    /// </summary>
    public float GetPropertyAddition(TurretPropertyType propertyType)
    {
        if (GameManager.mode == GameMode.PVE) return 0;
        float add = 0;
        // For example, Damage 5 at unlockLv 1 and Damage 3 at unlockLv 4 give 5 at level 2 and 8
        // at level 4, before fire support is added.
        foreach(TurretExtraProperty p in extraProperties)
        {
            if (p.type == propertyType && Lv >= p.unlockLv)
                add += p.value;
        }
        add += TurretManager.Instance.GetFireSupportProperty(type, propertyType);
        return add;
    }
    #endregion

    #region Combat Power System
    [TabGroup("Tab/Upgrade Data", "战力")]
    [ListDrawerSettings(ShowIndexLabels = true)]
    [InlineProperty]
    public List<TurretCombatPower> combatPowers = new List<TurretCombatPower>();
    public int CombatPower
    {
        get
        {
            return GetCombatPower(Lv);
        }
    }
    public int NextCombatPower
    {
        get
        {
            return GetCombatPower(Lv + 1);
        }
    }
    public TurretPropertyList GetBaseProperties(int lv)
    {
        // Levels above the table return its last entry; lv must be at least 1 and the list must
        // not be empty.
        if(lv> propertiesList.Count)
            return propertiesList[propertiesList.Count-1];
        else
            return propertiesList[lv - 1];
    }
    public int GetCombatPower(int lv)
    {
        var index = lv - 1;
        // Clamps into the table, so level 0 reads the first entry and higher levels read the last.
        // For example, with 10 entries, level 12 reads index 9. The table must not be empty.
        index = Mathf.Clamp(index, 0, combatPowers.Count - 1);
        return combatPowers[index].totalPower;
    }
    public int GetBaseCombatPower(int lv)
    {
        var index = lv - 1;
        index = Mathf.Clamp(index, 0, combatPowers.Count - 1);
        return combatPowers[index].basePower;
    }
    #endregion

    #region Fusion Extend
    public bool IsCanFusion()
    {
        // Rarity is compared by enum order, so only rarities at or above Legendary, with their
        // stage open, go on.
        if (rarity < TurretRarity.Legendary || fusionData.openStage > UserDataManager.BestStage) return false;
        int exp = Data.fusionExp;
        // Pools experience from every lower-rarity turret of the same type, weighted by count. For
        // example, 3 Common and 2 Epic give 3 + 8 = 11 on top of the stored fusion experience.
        foreach (TurretItem item in ItemManager.Instance.Turrets[type])
        {
            if (item.rarity < TurretRarity.Legendary)
                exp += item.Amount * item.Exp;
        }
        
        // A locked turret is checked against the unlock thresholds, and an unlocked one against
        // the fusion thresholds.
        if (!Unlocked)
            return exp >= fusionData.unlockExp && ItemManager.Units >= fusionData.unlockCost;
        else
            return exp >= fusionData.fusionExp && ItemManager.Units >= fusionData.fusionCost;
    }

    public int Exp
    {
        get
        {
            // Common, Rare and Epic weigh 1, 2 and 4; every other rarity, Legendary included,
            // gives 0 and adds no experience.
            if (rarity == TurretRarity.Common)
                return 1;
            else if (rarity == TurretRarity.Rare)
                return 2;
            else if (rarity == TurretRarity.Epic)
                return 4;
            return 0;
        }
    }
    #endregion
}

[Serializable]
public class TurretBaseProperty
{
    public TurretPropertyType type;

    public float[] values;
}

[Serializable]
public class TurretExtraProperty
{
    public TurretPropertyType type;

    public float value;
    public int unlockLv;
}

[Serializable]
public class TurretUpgradeConsume : UpgradeConsume
{
}

[Serializable]
public class TurretFusionData
{
    [LabelText("解锁经验")]
    public int unlockExp;

    [LabelText("解锁消耗")]
    public int unlockCost;

    [LabelText("合成经验")]
    public int fusionExp;

    [LabelText("合成消耗")]
    public int fusionCost;

    /// <summary>
    /// Defaults to 100, so a new entry stays closed until the best stage reaches 100.
    /// </summary>
    [LabelText("开启关卡")]
    public int openStage=100;
}

[Serializable]
public class TurretCombatPower
{

    /// <summary>
    /// GetCombatPower and GetBaseCombatPower read these entries at index level minus one, clamped
    /// to the list.
    /// </summary>
    [HorizontalGroup]
    [HideLabel, SuffixLabel("Base")]
    public int basePower;

    [HorizontalGroup]
    [HideLabel, SuffixLabel("Total")]
    public int totalPower;
}
