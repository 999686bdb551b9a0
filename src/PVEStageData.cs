/*
 * Serializable stage layout: a stage holds waves, and each wave holds enemy groups with counts.
 * Each wave also keeps a spawn timer and spawned count at runtime, which Reset sets to zero.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;

[System.Serializable]
public class PVEEnemy : LevelEnemy
{
    [LabelText("得分")]
    public int score;
}

[System.Serializable]
public class PVEWave
{
    [LabelText("生成间隔")]
    [SuffixLabel("seconds", true)]
    public float interval;

    [LabelText("敌兵数据")]
    public List<PVEEnemy> enemies = new List<PVEEnemy>();

    public int EnemyAmount
    {
        get
        {
            var amount = 0;
            enemies.ForEach(enemy => amount += enemy.enemyAmount);
            return amount;
        }
    }

    public PVEEnemy GetEnemyData(int idx)
    {
        var count = 0;
        foreach (var enemyData in enemies)
        {
            // idx counts from 1. With groups of 3 and 2 enemies, indices 1 to 3 give the first
            // group and 4 to 5 the second, while 0 or anything above 5 returns null.
            if (idx > count && idx <= count + enemyData.enemyAmount)
            {
                return enemyData;
            }

            count += enemyData.enemyAmount;
        }

        return null;
    }

    /// <summary>
    /// Unity does not serialize auto-properties, so these hold runtime state only and are cleared
    /// by PVEStageData.Reset.
    /// </summary>
    public float SpawnTimer { get; set; }
    public int SpawnedCnt { get; set; }
}

[System.Serializable]
public class PVEStageData
{
    [LabelText("关卡id")]
    public int stageId;

    public bool isBoss;

    public List<PVEWave> waves;

    public int EnemyAmount
    {
        get
        {
            var amount = 0;
            waves.ForEach(wave => amount += wave.EnemyAmount);
            return amount;
        }
    }

    public void Reset()
    {
        foreach (var wave in waves)
        {
            wave.SpawnTimer = 0;
            wave.SpawnedCnt = 0;
        }
    }
}

[System.Serializable]
public class PVEStageDataProgram
{
    [LabelText("方案id")]
    public int id;
    public List<PVEStageData> datas;
}
