/*
 * Defines a technology item whose per-level counts live in a save record, found by id and created
 * on first access. Amount is the sum of the counts for levels 1 through maxLv. The indexer is
 * 1-based over that record, and writes through it call Refresh. Per-level configuration rows are
 * found by their lv field.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using System;
public class TechItem : GameItem
{
    #region lv
    [LabelText("分组")]
    [BoxGroup("General Settings/Expand", false)]
    public TechGroup group;

    [LabelText("属性")]
    [BoxGroup("General Settings/Expand", true)]
    public TechPropertyType property;
    [LabelText("最高等级")]
    [BoxGroup("General Settings/Expand", true)]
    public int maxLv;

    [NonSerialized]
    private UTechData _data;
    /// <summary>
    /// Maps level lv to nums[lv - 1], so level 1 is index 0; lv must lie between 1 and the length
    /// of nums.
    /// </summary>
    public int this[int lv]
    {
        get
        {
            return Data.nums[lv-1];
        }
        set
        {
            Data.nums[lv - 1] = value;
            Refresh();
        }
    }
    #endregion
    public override int Amount
    {
        get
        {
            int sum = 0;
            // Adds up levels 1 to maxLv; for example, maxLv 3 with counts 2, 0 and 5 gives 7, and
            // maxLv 0 gives 0.
            for (int i = 1; i <= maxLv; ++i)
            {
                sum += this[i];
            }
            return sum;
        }
    }

    public UTechData Data
    {
        get
        {
            // Caches the record after the first lookup, so later accesses skip the inventory
            // search.
            if (_data == null)
            {
                _data = (UTechData)UserDataManager.Inventory.tech.GetData(id);
                if (_data == null)
                {
                    _data = new UTechData();
                    _data.id = id;
                    // A new record starts with the default amount at level 1 only.
                    _data.nums[0] = defaultAmount;
                    UserDataManager.Inventory.tech.datas.Add(_data);
                }
            }
            return _data;
        }
    }

    public TechItem()
    {
        itemType = ItemType.Technology;
    }

    [ListDrawerSettings(ShowIndexLabels = false)]
    [LabelText("等级信息")]
    [BoxGroup("Upgrade Settings", true)]
    public List<TechLvData> lvDatas = new List<TechLvData>();

    /// <summary>
    /// Matches on the lv field rather than list position and returns null when no row matches.
    /// </summary>
    public TechLvData GetLvData(int lv)
    {
        foreach (TechLvData lvData in lvDatas)
        {
            if (lv == lvData.lv)
                return lvData;
        }
        return null;
    }
}

[Serializable]
public class TechLvData
{
    [LabelText("等级")]
    public int lv;
    [LabelText("属性值")]
    public float propertyValue;
    [LabelText("升级所需碎片")]
    public int upgradeFrag;
    [LabelText("分解获得碎片")]
    public int breakFrag;
}
