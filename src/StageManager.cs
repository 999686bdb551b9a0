/*
 * Level design asset loaded lazily from Resources, with static helpers that turn the player's
 * current and best stage numbers from UserDataManager into chapters, level data and costs.
 */
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "StageManager", menuName = "AssetData/Stage Manager")]
public class StageManager : ScriptableObject
{
    private static StageManager _inst;
    public static StageManager Instance {
        get {
            if (_inst == null)
            {
                _inst = Resources.Load<StageManager>("DataAssets/StageManager");
            }
            return _inst;
        }
    }
    public List<Chapter> chapters;
    public List<LevelData> stageDatas;

    public static LevelData CurrentLevelData {
        get {
            return GetLevelData(UserDataManager.CurrentStage);
        }
    }

    public static bool CanFightBoss {
        get {
            // True only when the best stage is a boss level and the current stage is the one just
            // before it, for example a boss at best stage 10 with current stage 9.
            return GetLevelData(UserDataManager.BestStage).isBoss && UserDataManager.CurrentStage == UserDataManager.BestStage - 1;
        }
    }

    public static int BuyTurretCosts {
        get {
            // Integer division raises the cost once every ten stages: stage 25 gives 5 + 2*4 = 13,
            // and stage 120 gives 5 + 12*5 = 65.
            return 5 + UserDataManager.CurrentStage / 10 * (UserDataManager.CurrentStage < 100 ? 4 : 5);
        }
    }

    public static Chapter GetChapter(int id)
    {
        return Instance.chapters.Find(x => x.id == id);
    }

    public static Chapter GetChapter(string map)
    {
        return Instance.chapters.Find(x => x.map == map);
    }

    public static Chapter GetCurrentChapter()
    {
        return GetChapterWithLevelId(UserDataManager.CurrentStage);
    }

    public static Chapter GetChapterWithLevelId(int level)
    {
        // Chapter ranges include both ends. The first chapter in list order that contains the
        // level wins, and null means none does.
        foreach (var item in Instance.chapters)
        {
            if (level >= item.from && level <= item.to)
            {
                return item;
            }
        }

        return null;
    }

    public static LevelData GetLevelData(int id)
    {
        // Stage ids start at 1, so id 1 reads element 0; an id outside 1..Count makes the list
        // indexer throw, while IsBoss returns false instead.
        return Instance.stageDatas[id - 1];
    }

    public static bool IsMapOpened(string mapName)
    {
        return UserDataManager.GameData.stage.GetSceneData(mapName).isOpen;
    }

    public static bool IsBoss(int stageId)
    {
        int index = stageId - 1;
        if (index < 0 || index >= Instance.stageDatas.Count)
        {
            return false;
        }

        return Instance.stageDatas[index].isBoss;
    }
}
