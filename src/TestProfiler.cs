/*
 * Per-frame timing harness: Start fills a list with 0 to 99, and each Update searches it for 50 a
 * thousand times in each of four ways (List.Find, Utils.GFind, foreach and an indexed for loop),
 * discarding every result.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestProfiler : MonoBehaviour
{
    private List<int> list;
    
    void Start()
    {
        list = new List<int>();
        for (int i = 0; i < 100; i++)
        {
            list.Add(i);
        }
    }

    private void Update()
    {
        for (int i = 0; i < 1000; i++)
        {
            list.Find(x => x == 50);
        }

        for (int i = 0; i < 1000; i++)
        {
            Utils.GFind(list, x => x == 50);
        }
        
        for (int i = 0; i < 1000; i++)
        {
            Foreach(50);
        }
        
        for (int i = 0; i < 1000; i++)
        {
            For(50);
        }
    }

    int Foreach(int x)
    {
        foreach (var i in list)
        {
            if (i == x)
            {
                return i;
            }
        }

        // Returns 0 when nothing matches, the same as a match on 0.
        return 0;
    }

    int For(int x)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (x == list[i])
            {
                return list[i];
            }
        }
        
        return 0;
    }
}
