/*
 * Describes designer-set numbers that may vary with a level. GameValue chooses one of three
 * sources through getMethod: a fixed value, a text expression evaluated with the level, or a table
 * of level/value pairs. The inspector attributes show only the fields of the chosen source.
 * GameIntValue, GameFloatValue and GameDoubleValue add the typed pair list and GetValue, and RInt
 * wraps GameIntValue fields to return either one value or a random value between two.
 */
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// One row of a level table: the exact level it applies to and the value at that level, drawn side
/// by side in the inspector.
/// </summary>
[Serializable]
public class GameLvValuePair<T>
{
    [HorizontalGroup]
    [HideLabel]
    [SuffixLabel("Lv")]
    public int lv;

    [HorizontalGroup]
    [HideLabel]
    [SuffixLabel("Value")]
    public T value;
}

[Serializable]
public class LvIntPair : GameLvValuePair<int>
{

}

[Serializable]
public class LvFloatPair : GameLvValuePair<float>
{

}

[Serializable]
public class LvDoublePair : GameLvValuePair<double>
{

}

/// <summary>
/// 游戏数值 类，根据等级变化的数据
/// </summary>
/// <typeparam name="T"> int float doulbe</typeparam>
[Serializable]
public class GameValue<T>
{
    [HorizontalGroup]
    [HideLabel]
    public GameValueGetMethod getMethod;
    [HorizontalGroup]
    [HideLabel]
    [ShowIf("@this.getMethod==GameValueGetMethod.Fixed")]
    public T fixedValue;

    [HorizontalGroup]
    [HideLabel]
    [ShowIf("@this.getMethod==GameValueGetMethod.Expression")]
    public string expression;

    /// <summary>
    /// Per-instance DataTable whose Compute method evaluates the expression string as arithmetic;
    /// the subclasses reach it through this protected field.
    /// </summary>
    protected System.Data.DataTable dt = new System.Data.DataTable();

}

[Serializable]
public class GameFloatValue : GameValue<float>
{

    /// <summary>
    /// Fixed returns fixedValue unchanged. Expression puts lv in place of {0} in the expression, so
    /// "10+{0}*2" with lv 3 becomes "10+3*2" and computes to 16. DependLv returns the value of the
    /// first pair whose lv equals lv exactly, with no interpolation between rows. If the computed
    /// text does not parse as a float, or no pair matches, the result is 0.
    /// </summary>
    public float GetValue(int lv = 0)
    {
        if (getMethod == GameValueGetMethod.Fixed)
        {
            return fixedValue;
        }
        
        if (getMethod == GameValueGetMethod.Expression && float.TryParse(dt.Compute(string.Format(this.expression, lv), "").ToString(), out float computed))
        {
            return computed;
        }
        // This check is reached only for DependLv or after a failed parse; for Expression it does
        // not match, so the method ends at 0.
        if (getMethod == GameValueGetMethod.DependLv)
        {
            foreach (var item in lvValuePairs)
            {
                if (item.lv == lv)
                {
                    return item.value;
                }
            }
        }
      
        return 0;

    }

    [LabelText("等级对应值")]
    [ShowIf("@this.getMethod==GameValueGetMethod.DependLv")]
    [ListDrawerSettings(OnBeginListElementGUI ="BeginListElementGUI")]
    public List<LvFloatPair> lvValuePairs = new List<LvFloatPair>();
}

[Serializable]
public class GameIntValue : GameValue<int>
{
    
    /// <summary>
    /// Works like the float version, but the computed result must print as a whole number, because
    /// int.TryParse rejects text with a decimal point and the method then returns 0.
    /// </summary>
    public int GetValue(int lv = 0)
    {
        if (getMethod == GameValueGetMethod.Fixed)
        {
            return fixedValue;
        }
        if (getMethod == GameValueGetMethod.Expression && int.TryParse(dt.Compute(string.Format(this.expression, lv), "").ToString(), out int computed))
        {
            return computed;
        }
        if (getMethod == GameValueGetMethod.DependLv)
        {
            foreach (var item in lvValuePairs)
            {
                if (item.lv == lv)
                {
                    return item.value;
                }
            }
        }
        return 0;

    }

    [LabelText("等级对应值")]
    [ShowIf("@this.getMethod==GameValueGetMethod.DependLv")]
    [ListDrawerSettings(OnBeginListElementGUI = "BeginListElementGUI")]
    [HorizontalGroup]
    public List<LvIntPair> lvValuePairs = new List<LvIntPair>();
}


[Serializable]
public class GameDoubleValue : GameValue<double>
{
 
    /// <summary>
    /// Works like the float version, parsing the computed text as a double.
    /// </summary>
    public double GetValue(int lv = 0)
    {
        if (getMethod == GameValueGetMethod.Fixed)
        {
            return fixedValue;
        }
        if (getMethod == GameValueGetMethod.Expression && double.TryParse(dt.Compute(string.Format(this.expression, lv), "").ToString(), out double computed))
        {
            return computed;
        }
        if (getMethod == GameValueGetMethod.DependLv)
        {
            foreach (var item in lvValuePairs)
            {
                if (item.lv == lv)
                {
                    return item.value;
                }
            }
        }
        return 0;

    }

    [LabelText("等级对应值")]
    [ShowIf("@this.getMethod==GameValueGetMethod.DependLv")]
    [ListDrawerSettings(OnBeginListElementGUI = "BeginListElementGUI")]
    public List<LvDoublePair> lvValuePairs = new List<LvDoublePair>();
}

[Serializable]
public class RInt
{
    [HorizontalGroup(LabelWidth = 30.0f, Width = 30.0f)]
    [LabelText("随机")]
    [LabelWidth(50)]
    public bool isRandom;

    [HorizontalGroup]
    [LabelText("数值")]
    [HideIf("isRandom")]
    public GameIntValue value;

    [HorizontalGroup]
    [LabelText("最小")]
    [ShowIf("isRandom")]
    public GameIntValue min;
    [HorizontalGroup]
    [LabelText("最大")]
    [ShowIf("isRandom")]
    public GameIntValue max;

    /// <summary>
    /// Random mode evaluates min and max at the same level. Random.Range with int arguments
    /// excludes its upper bound, so the +1 makes max reachable: min 2 and max 5 give 2, 3, 4 or 5.
    /// Otherwise it returns value at lv.
    /// </summary>
    public int GetValue(int lv = 0)
    {
        if (isRandom)
        {
            return UnityEngine.Random.Range(min.GetValue(lv), max.GetValue(lv) + 1);
        }
        return value.GetValue(lv);
    }
}


/// <summary>
/// Holds the same fixed-or-random settings as RInt for float values; the inspector shows either
/// value or the min/max pair, depending on isRandom.
/// </summary>
[Serializable]
public class RFloat
{
    [HorizontalGroup(LabelWidth = 30.0f, Width = 30.0f)]
    [LabelText("随机")]
    [LabelWidth(50)]
    public bool isRandom;

    [HorizontalGroup]
    [LabelText("数值")]
    [HideIf("isRandom")]
    public GameFloatValue value;

    [HorizontalGroup]
    [LabelText("最小")]
    [ShowIf("isRandom")]
    public GameFloatValue min;
    [HorizontalGroup]
    [LabelText("最大")]
    [ShowIf("isRandom")]
    public GameFloatValue max;
}


[Serializable]
public class RDouble
{
    [HorizontalGroup(LabelWidth = 30.0f, Width = 30.0f)]
    [LabelText("随机")]
    [LabelWidth(50)]
    public bool isRandom;

    [HorizontalGroup]
    [LabelText("数值")]
    [HideIf("isRandom")]
    public GameDoubleValue value;

    [HorizontalGroup]
    [LabelText("最小")]
    [ShowIf("isRandom")]
    public GameDoubleValue min;
    [HorizontalGroup]
    [LabelText("最大")]
    [ShowIf("isRandom")]
    public GameDoubleValue max;
}
