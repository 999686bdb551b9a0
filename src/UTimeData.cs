using System;
using System.Collections.Generic;

/// <summary>
/// Saved named timestamps (today, the offline start, the start and end of timed boosts) and
/// today's online seconds.
/// </summary>
[Serializable]
public class UTimeData
{
    public float onlineTime;
    public List<UTimeKeyPair> keyPairs = new List<UTimeKeyPair>();

    /// <summary>
    /// An absent key reads as default(DateTime). Setting a key adds it or replaces its value.
    /// </summary>
    public DateTime this[string key]
    {
        get
        {
            var pair = keyPairs.Find(x => x.key == key);
            return pair != null ? pair.value : default;
        }
        set
        {
            var pair = keyPairs.Find(x => x.key == key);
            if (pair != null)
            {
                pair.value = value;
            }
            else
            {
                keyPairs.Add(new UTimeKeyPair { key = key, value = value });
            }
        }
    }
}
