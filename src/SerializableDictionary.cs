/*
 * Lets a Dictionary survive Unity serialization by copying its pairs into two parallel lists
 * before saving and rebuilding the dictionary from them after loading.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{

    [SerializeField]
    private List<TKey> _keys = new List<TKey>();
    [SerializeField]
    private List<TValue> _values = new List<TValue>();

    //保存
    public void OnBeforeSerialize()
    {
        _keys.Clear();
        _values.Clear();

        foreach (KeyValuePair<TKey, TValue> pair in this)
        {

            _keys.Add(pair.Key);
            _values.Add(pair.Value);
        }
    }

    //加载
    public void OnAfterDeserialize()
    {
        this.Clear();

        int i = 0;
        // Lists of unequal length are cut to the shorter one, so 3 keys and 2 values load 2
        // entries. A repeated key makes Dictionary.Add throw.
        int count = Mathf.Min(_keys.Count, _values.Count);
        while (i < count)
        {
            this.Add(_keys[i], _values[i]);
            ++i;
        }
    }



}
