/*
 * Defines inspector-edited values that are either fixed or drawn from a range. The Odin attributes
 * show min and max when isRandom is set, and value when it is not. RandomInt and RandomFloat
 * resolve these values. StringValue returns either a literal string or an arithmetic expression
 * computed with DataTable after string.Format inserts the parameters.
 */
using System;
using System.Data;
using UnityEngine;
using Sirenix.OdinInspector;

[Serializable]
public class RandomValue<T>
{
    [HorizontalGroup(LabelWidth = 30, Width = 30)]
    [HideLabel, SuffixLabel("随机", false)]
    public bool isRandom;
    [ShowIf("isRandom", true)]
    [HorizontalGroup]
    [HideLabel, SuffixLabel("min", true)]
    public T min;
    [ShowIf("isRandom", true)]
    [HorizontalGroup]
    [HideLabel, SuffixLabel("max", true)]
    public T max;
    [HideIf("isRandom", true)]
    [HorizontalGroup]
    [HideLabel, SuffixLabel("value", true)]
    public T value;
}

[Serializable]
public class RandomInt : RandomValue<int>
{
    public int GetValue()
    {
        if (!isRandom)
        {
            return value;
        }
        else
        {
            // Integer Range excludes its upper bound, so +1 makes max inclusive: min 2 and max 4
            // give 2, 3 or 4.
            return UnityEngine.Random.Range(min, max + 1);
        }
    }
}

[Serializable]
public class RandomFloat : RandomValue<float>
{
    public float GetRandomValue()
    {
        if (!isRandom)
        {
            return value;
        }
        else
        {
            // Float Range includes both ends, so no adjustment is needed.
            return UnityEngine.Random.Range(min, max);
        }
    }
}

[Serializable]
public class StringValue
{
    [HorizontalGroup]
    [HideLabel]
    public StringValueType type;
    [HorizontalGroup]
    [HideLabel]
    public string value;

    /// <summary>
    /// Returns an empty string for a null StringValue.
    /// </summary>
    public static string GetValueString(StringValue stringValue, params object[] param)
    {
        string result = "";
        if (stringValue != null)
        {
            if (stringValue.type == StringValueType.Expression)
            {
                // For example, "{0}*0.5" with parameter 10 becomes "10*0.5" and computes to 5.
                // Callers in ChestManager parse the resulting string as a float.
                result = new DataTable().Compute(string.Format(stringValue.value, param), "").ToString();
            }
            else
            {
                result = stringValue.value;
            }
        }
        return result;
    }

    /// <summary>
    /// Always treats the string as an expression; there is no literal mode and no null check.
    /// </summary>
    public static string GetValueString(string stringValue, params object[] param)
    {
        return new DataTable().Compute(string.Format(stringValue, param), "").ToString();
    }

    /// <summary>
    /// Instance form used by the chest tables; a null value gives an empty string.
    /// </summary>
    public string GetValue(params object[] param)
    {
        string result = "";
        if (value != null)
        {
            if (type == StringValueType.Expression)
            {
                result = new DataTable().Compute(string.Format(value, param), "").ToString();
            }
            else
            {
                result = value;
            }
        }
        return result;
    }
}
