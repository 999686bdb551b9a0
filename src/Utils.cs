/*
 * Static helpers: number abbreviation with unit suffixes, a random pick from a collection,
 * component lookup up the parent chain, integer power, and a first-match list search. The suffix
 * table is built once when the class initializes, and ConvertToSymbol indexes it by powers of
 * 1000.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Utils 
{
    public static string[] numberSymbols = GetCombineSymbols();

    // 原始单位
    // K,M,B,T
    // 从A-Z 双结合 676
    //这个基本够用 15000亿次方


    public static string[] GetCombineSymbols() {
        // The table holds the 5 base entries plus 26 × 26 = 676 letter pairs, 681 in all. The
        // pairs run AA, AB through ZZ after T.
        string[] symbols = new string[] { "", "K", "M", "B", "T" };
        List<string> letterPairs = new List<string>();
        for (char first = 'A'; first <= 'Z'; first++) {
            for (char second = 'A'; second <= 'Z'; second++) {
                letterPairs.Add(first.ToString()+second.ToString());
            }
        }
        symbols = symbols.Concat(letterPairs).ToArray();
        return symbols;
    }

    public static string ConvertToSymbol(double data,int decimalPlaces = 2)
    {
        int unitBase = 1000;
        if (System.Math.Abs(data) < unitBase)
        {
            decimalPlaces = 0;   //整数不保留小数
        }
        int index =1;
        while (true)
        {
            // Finds the smallest power of 1000 above the absolute value. For 1234567 it stops at
            // index 3, divides by 1000^2 and returns "1.23M". For 12.7 it stops at index 1 and
            // returns "13".
            if(System.Math.Abs(data) < System.Math.Pow(unitBase,index))
            {
                return System.Math.Round((data / System.Math.Pow(unitBase, index- 1)), decimalPlaces) + numberSymbols[index - 1];
            }
            index++;
        }
    }

    public static T GetRandom<T>(this ICollection<T> collection)
    {
        if (collection == null) return default(T);
        // The int overload excludes its maximum, so index runs from 0 to Count - 1. An empty
        // collection skips the loop and returns default.
        int index = Random.Range(0, collection.Count);

        foreach (T item in collection)
        {
            if (index == 0) return item;
            index--;
        }
        return default(T);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return default(T);

        var comp = go.GetComponent<T>();

        if (comp != null) return comp;

        Transform parent = go.transform.parent;
        // Checks ancestors from the nearest outward and returns the first component found, or null
        // after passing the root.
        while (parent != null && comp == null)
        {
            comp = parent.gameObject.GetComponent<T>();
            parent = parent.parent;
        }
        return comp;
    }

    /// <summary>
    /// Integer power by repeated multiplication; an exponent of 0 or less gives 1.
    /// </summary>
    public static double Pow(double value, int exponent)
    {
        double result = 1;
        // Pow(2, 3) multiplies 1 by 2 three times to give 8.
        for (int i = 0; i < exponent; i++)
        {
            result *= value;
        }
        return result;
    }
    public static T GFind<T>(this List<T> list,System.Predicate<T> match)
    {
        int count = list.Count;
        for(int i = 0; i < count; i++)
        {
            // Returns the first match in index order. A miss also returns default(T), so a matched
            // item equal to default cannot be told apart from no match.
            if (match(list[i]))
            {
                return list[i];
            }
        }
        return default(T);
    }
}
