/*
 * Saved task state: a kill counter for achievements, the chaser task's open flag, and a
 * bonus-claimed flag for each task id.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class UAchievementData
{
    [LabelText("击杀数量")]
    public int killedCnt;
}

[Serializable]
public class UChaserTaskData
{
    public int id;
    public bool isGetBonus;
}

[Serializable]
public class UChaserTask
{
    public bool isOpen;
    public List<UChaserTaskData> datas = new List<UChaserTaskData>();
}

[Serializable]
public class UTask
{
    /// <summary>
    /// Constructed inline, so a new UTask has no null section.
    /// </summary>
    [LabelText("成就")]
    public UAchievementData achievement = new UAchievementData();
    [LabelText("追击者任务")]
    public UChaserTask chaserTask = new UChaserTask();
}
