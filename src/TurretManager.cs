/*
 * A ScriptableObject loaded from Resources that holds data for each turret type: display name,
 * buff effect prefab and fire support tiers. The fire support bonus for a property adds every tier
 * whose star threshold is met by the type's star count, which is the sum of the levels of its
 * unlocked items. It also reports whether the turret feature is open and whether anything can be
 * upgraded.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[CreateAssetMenu(fileName = "TurretManager", menuName = "AssetData/Turret Manager")]
public class TurretManager : ScriptableObject
{
    private static TurretManager _inst;

    /// <summary>
    /// Open only when the asset loads and the best stage has reached turretStage.
    /// </summary>
    public static bool IsOpened => Instance != null && UserDataManager.BestStage >= GameConfig.Instance.turretStage;

    public static TurretManager Instance
    {
        get
        {
            // Loaded once and cached; if the load fails the value stays null and the load is tried
            // again on the next access.
            if (_inst == null)
            {
                _inst = Resources.Load<TurretManager>("DataAssets/TurretManager");
            }

            return _inst;
        }
    }

    [ListDrawerSettings(Expanded = true)]
    [LabelText("类型设定")]
    public List<TurretTypeData> typeDatas = new List<TurretTypeData>();

    public bool CanUpgrade()
    {
        // True when the builder or the location can upgrade, or when any selected turret of a real
        // type can; None and All are skipped.
        if (ItemManager.Builder.CanUpgrade || ItemManager.Location.CanUpgrade) return true;

        foreach (TurretType t in Enum.GetValues(typeof(TurretType)))
        {
            if (t != TurretType.None && t != TurretType.All)
            {
                var item = ItemManager.selectedTurrets[t];
                if (item != null && item.CanUpgrade) return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tiers add up rather than replace one another. With a star count of 7 and Damage tiers at 3
    /// (+5), 6 (+10) and 9 (+20), Damage returns 15. The type needs an entry in typeDatas.
    /// </summary>
    public float GetFireSupportProperty(TurretType turretType, TurretPropertyType propertyType)
    {
        float value = 0;
        var star = GetStarCount(turretType);
        var typeData = GetTypeData(turretType);
        foreach (var support in typeData.fireSupports)
        {
            if (star >= support.star && propertyType == support.property) value += support.value;
        }

        return value;
    }

    /// <summary>
    /// Returns the first entry with that type, or null when there is none.
    /// </summary>
    public TurretTypeData GetTypeData(TurretType t)
    {
        foreach (var typeData in typeDatas)
        {
            if (typeData.type == t) return typeData;
        }

        return null;
    }

    /// <summary>
    /// Adds the levels of the unlocked items of a type; unlocked levels 2 and 3 plus a locked item
    /// at level 5 give 5.
    /// </summary>
    public static int GetStarCount(TurretType t)
    {
        int sum = 0;
        var items = ItemManager.Instance.Turrets[t];
        foreach (var item in items)
        {
            if (item.Unlocked) sum += item.Lv;
        }

        return sum;
    }
}

[Serializable]
public class TurretTypeData
{
    [LabelText("类型")]
    public TurretType type;

    [LabelText("展示名")]
    public string displayName;

    [LabelText("特效")]
    public GameObject buffEffect;

    [LabelText("火力支援")]
    public List<TurretFireSupport> fireSupports;
}

[Serializable]
public class TurretFireSupport
{
    [HorizontalGroup]
    [HideLabel]
    [SuffixLabel("总阶数", true)]
    public int star;

    [HorizontalGroup]
    [HideLabel]
    public TurretPropertyType property;

    [HorizontalGroup]
    [HideLabel]
    [SuffixLabel("Value", true)]
    public float value;
}
