/*
 * Registers each level's data in a static dictionary keyed by level id and then destroys the
 * object that carried it. Later lookups, the boss check, the turret price and the wave income all
 * read that dictionary, and they throw KeyNotFoundException for a stage that was never registered.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

public class Level : MonoBehaviour
{
    public static Dictionary<int, LevelData> allLevel = new Dictionary<int, LevelData>();

    [HideLabel]
    public LevelData data;

    public static LevelData CurrentLevelData1 => allLevel[UserDataManager.CurrentStage];

    public static bool CanFightBoss1 =>
        GetLevelData1(UserDataManager.BestStage).isBoss &&
        UserDataManager.CurrentStage == UserDataManager.BestStage - 1;

    /// <summary>
    /// Integer division raises the price every ten stages: stage 37 gives 5 + 3 * 4 = 17, and stage
    /// 120 gives 5 + 12 * 5 = 65.
    /// </summary>
    public static int BuyTurretCosts1 =>
        5 + (UserDataManager.CurrentStage / 10) * (UserDataManager.CurrentStage < 100 ? 4 : 5);

    private void Awake()
    {
        // The first registration for an id wins, and later duplicates are ignored.
        if (!allLevel.ContainsKey(data.levelId))
        {
            allLevel.Add(data.levelId, data);
        }
        Destroy(gameObject);
    }

    public static LevelData GetLevelData1(int id)
    {
        return allLevel[id];
    }

    public static int GetCurrentLevelIncome()
    {
        var level = allLevel[UserDataManager.CurrentStage];
        int total = 0;
        foreach (var enemy in level.wave1.enemies)
        {
            total += enemy.award * enemy.enemyAmount;
        }
        
        foreach (var enemy in level.wave2.enemies)
        {
            total += enemy.award * enemy.enemyAmount;
        }

        return total;
    }
    
    
    [OnInspectorGUI]
    private void OnInspectorGUI()
    {
        data.levelId = transform.GetSiblingIndex() + 1;
        // Sibling index 4 gives levelId 5, so every fifth level becomes a boss and is named "Level
        // 5".
        data.isBoss = data.levelId % 5 == 0;
        gameObject.name = "Level " + (data.levelId);
    }
}
