/*
 * Sparse table of additive bonuses per property type; reading or writing a missing type first
 * inserts 0, so any type reads as 0 and += works without a prior set.
 */
using System.Collections.Generic;

public class TurretPropertyAddition
{
    private Dictionary<TurretPropertyType, float> _dic = new Dictionary<TurretPropertyType, float>();

    public float this[TurretPropertyType t]
    {
        get
        {
            if (!_dic.ContainsKey(t))
            {
                _dic.Add(t, 0);
            }
            return _dic[t];
        }
        set
        {
            if (!_dic.ContainsKey(t))
            {
                _dic.Add(t, 0);
            }
            _dic[t] = value;
        }
    }
}
