/*
 * Saved tutorial progress, with one UGuideData per guide id; GetData returns the first entry with
 * that id, or null when none exists.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class UGuideData
{
    public int guideId = 0;
    public int textIndex = 0;
    public bool finished = false;
    public int step = 1;
}

[Serializable]
public class UGuide
{
    public List<UGuideData> datas = new List<UGuideData>();
    
    public UGuideData GetData(int id)
    {
        return datas.Find(x => x.guideId == id);
    }
}
