/*
 * Lets Unity and the Odin inspector edit key/value data through serializable lists. GDictionary
 * keeps a list of KeyValue rows and answers lookups by scanning that list. GKeyValuePair is a
 * single row whose value is created on construction. CusDictionary holds only a list of values.
 * Odin attributes place each key and value on one unlabeled row.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[HideReferenceObjectPicker]
public class GDictionary<TKey, TValue>
{
    [System.Serializable]
    [HideReferenceObjectPicker]
    public class KeyValue
    {
        [HorizontalGroup(0, LabelWidth = 0)]
        [HideLabel]
        public TKey key;

        [HorizontalGroup(0, LabelWidth = 0)]
        [HideLabel]
        [InlineProperty]
        public TValue value;
    }
    public TValue this[TKey k]
    {
        get
        {
            // Lookup is a linear scan, so its cost grows with the list. With duplicate keys the
            // first row wins, and a missing key returns default(TValue), which is null or zero,
            // instead of throwing.
            foreach(KeyValue keyValue in _keyValues)
            {
                if (keyValue.key.Equals(k))
                    return keyValue.value;
            }
            return default(TValue);
        }
    }
    [SerializeField]
    [InlineProperty]
    [ListDrawerSettings(CustomAddFunction = "CustomAdd", DraggableItems = false)]
    private List<KeyValue> _keyValues = new List<KeyValue>();
}
[System.Serializable]
public class GKeyValuePair<TKey,TValue> where TValue:new()
{
    [HorizontalGroup(0, LabelWidth = 0)]
    [HideLabel]
    public TKey Key;
    [HorizontalGroup(0, LabelWidth = 0)]
    [HideLabel]
    [InlineProperty]
    public TValue Value = new TValue();
}
[System.Serializable]
[HideReferenceObjectPicker]
public class CusDictionary<TKey, TValue>
{
    [SerializeField]
    [InlineProperty]
    [ListDrawerSettings(CustomAddFunction = "CustomAdd", DraggableItems = false)]
    public List<TValue> _keyValues = new List<TValue>();
}
