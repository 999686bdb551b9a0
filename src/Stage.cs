/*
 * Saved stage progress and rune page layout. Tech pages hold levelled slots keyed by group and
 * index. UStage tracks the current and best stage, turret placements, slot locks, story flags and
 * which scenes are open.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class UTechPageData
{
    public int id;
    public string name;
    public bool unlocked;
    public List<UTechSlotData> techSlotDatas = new List<UTechSlotData>();

    public int TotalLv()
    {
        int result = 0;
        // Sums the levels of all slots, so an empty page gives 0; slot levels 2, 3 and 1 give 6.
        foreach (var slot in techSlotDatas) result += slot.techLv;
        return result;
    }

    public UTechSlotData GetSlotData(TechGroup group, int idx)
    {
        foreach (var slot in techSlotDatas)
        {
            // A slot is identified by its group and index pair; the first match wins, and null is
            // returned when none matches.
            if (slot.group == group && slot.index == idx)
            {
                return slot;
            }
        }

        return null;
    }
}

[Serializable]
public class UTechSlotData
{
    public TechGroup group;
    public int index;
    public int techLv;
    public string techId = "";
}

[Serializable]
public class UTechSlotSettingData
{
    public TechGroup group;
    public int index;
    public bool unlocked;
}

[Serializable]
public class UTechPage
{
    [LabelText("当前符文页")]
    public int currentTechPage;
    public List<UTechPageData> datas = new List<UTechPageData>();
    public List<UTechSlotSettingData> settingDatas = new List<UTechSlotSettingData>();
}


[Serializable]
public class UStoryData
{
    public int id;
    public bool isDisplayed;
}
[Serializable]
public class UTurretPlateData
{
    public int id;
    public int lv;
    /// <summary>
    /// Defaults to None until a turret type is set.
    /// </summary>
    public TurretType type = TurretType.None;
}

[Serializable]
public class UTurretSlotData
{
    public int id;
    /// <summary>
    /// New slot entries start locked and flagged as new.
    /// </summary>
    public bool isLocked = true;
    public bool isNew = true;
}

[Serializable]
public class UStageData
{
    public int id;
    public int failCnt;
}

[Serializable]
public class USceneData
{
    public string id;
    public bool isOpen;
}

[Serializable]
public class UStage
{
    public USceneData GetSceneData(string id)
    {
        var sceneData = sceneDatas.Find(x => x.id == id);
        // A missing id gets a new closed entry added to the list, so this never returns null, and
        // later calls with the same id reuse that entry.
        if (sceneData == null)
        {
            sceneData = new USceneData();
            sceneData.id = id;
            sceneDatas.Add(sceneData);
        }
        return sceneData;
    }
    
    [LabelText("当前关卡")]
    public int currentStage = 1;
    [LabelText("最高关卡")]
    public int bestStage = 1;
    [LabelText("关卡数据")]
    public List<UStageData> stageDatas = new List<UStageData>();
    [LabelText("合成区炮塔")]
    public List<UTurretPlateData> plateSaves = new List<UTurretPlateData>();
    [LabelText("战斗区炮塔")]
    public List<UTurretPlateData> slotSaves = new List<UTurretPlateData>();
    [LabelText("炮塔槽数据")]
    public List<UTurretSlotData> slotDatas = new List<UTurretSlotData>();
    [LabelText("剧情")]
    public List<UStoryData> storyDatas = new List<UStoryData>();
    [LabelText("场景数据")]
    public List<USceneData> sceneDatas = new List<USceneData>();
}
