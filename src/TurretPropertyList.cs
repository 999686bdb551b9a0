/*
 * Serializable list of typed property values, edited in the Odin inspector as a unique dropdown
 * list. Lookup by type returns the stored entry when present. When no entry exists, it returns a
 * new zero-valued entry that is not added to the list. Setting by type replaces a matching entry
 * in place or appends a copy.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TurretPropertyList
{
    [ValueDropdown("CustomAddStatsButton", IsUniqueList = true, DrawDropdownForListElements = false, DropdownTitle = "Modify Properties")]
    [ListDrawerSettings(DraggableItems = false, Expanded = false)]
    public List<TurretPropertyValue> _properties = new List<TurretPropertyValue>();

    public TurretPropertyValue this[int index]
    {
        get
        {
            // Indexes at or past Count return null, but a negative index reaches the list and
            // throws.
            if (index < Count)
                return _properties[index];
            return null;
        }
        set { _properties[index] = value; }
    }

    public int Count
    {
        get { return _properties.Count; }
    }

    public TurretPropertyValue this[TurretPropertyType type]
    {
        get
        {
            for (int i = 0; i < _properties.Count; i++)
            {
                if (_properties[i].type == type)
                    return _properties[i];
            }
            // The default object is detached from the list, so changing it does not change the
            // list.
            return new TurretPropertyValue(type);
        }
        set
        {
            for (int i = 0; i < _properties.Count; i++)
            {
                if (_properties[i].type == type)
                {
                    // A match stores the given object itself, while the append path stores a copy,
                    // so later edits to the argument only show up in the first case.
                    _properties[i] = value;
                    return;
                }
            }
            _properties.Add(new TurretPropertyValue(value));
        }
    }

    public bool ContainType(TurretPropertyType t)
    {
        foreach (TurretPropertyValue value in _properties)
        {
            if (value.type == t)
            {
                return true;
            }
        }
        return false;
    }

    public TurretPropertyValue Find(TurretPropertyType t)
    {
        // List.Find returns null when no entry has that type.
        return _properties.Find(x => x.type == t);
    }

    public void Remove(int index)
    {
        _properties.RemoveAt(index);
    }
}

[System.Serializable]
public class TurretPropertyValue : System.IEquatable<TurretPropertyValue>
{
    [HideInInspector]
    public TurretPropertyType type;

    [HorizontalGroup("Split")]
    [LabelText("@TurretItem.GetPropertyName(this.type)"), LabelWidth(50)]
    [MinValue(0), MaxValue("maxValue"), DelayedProperty]
    public float value;

    [HorizontalGroup("Split")]
    [LabelText("最大值"), LabelWidth(50)]
    [MinValue(0), DelayedProperty]
    public float maxValue;

    [HorizontalGroup("Split")]
    [LabelText("是否展示"), LabelWidth(50)]
    public bool isDisplay = false;

    [HideInInspector]
    public bool enableMax = true;

    public bool Equals(TurretPropertyValue other)
    {
        // Equality compares only type and value; maxValue and the display flags are ignored.
        return type == other.type && value == other.value;
    }

    /// <summary>
    /// Leaves maxValue at 0, unlike the typed constructors, which set 100.
    /// </summary>
    public TurretPropertyValue()
    {
    }
    public TurretPropertyValue(TurretPropertyType type, float value)
    {
        this.type = type;
        this.value = value;
        this.maxValue = 100f;
    }
    public TurretPropertyValue(TurretPropertyType type)
    {
        this.type = type;
        this.value = 0;
        this.maxValue = 100f;
    }
    /// <summary>
    /// Copies type, value and maxValue; isDisplay and enableMax keep their field defaults.
    /// </summary>
    public TurretPropertyValue(TurretPropertyValue other)
    {
        this.type = other.type;
        this.value = other.value;
        this.maxValue = other.maxValue;
    }
}
