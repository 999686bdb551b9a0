/*
 * Serializable level design data: chapters are inclusive level ranges tied to a map, and each
 * level has two enemy waves whose groups give count, hit points, speed and reward per enemy.
 * LevelData derives totals from both waves and scales total hit points down after repeated
 * failures. It reads and writes the fail count in the player's stage records held by
 * UserDataManager.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public class Chapter
{
    [HorizontalGroup]
    [HideLabel]
    [SuffixLabel("id")]
    public int id;

    [HorizontalGroup]
    [HideLabel]
    [SuffixLabel("from")]
    public int from;

    [HorizontalGroup]
    [HideLabel]
    [SuffixLabel("to")]
    public int to;

    [HorizontalGroup]
    [HideLabel]
    [SuffixLabel("map")]
    public string map;

}

[Serializable]
public class LevelData
{
    public int levelId;
    public EnemyWave wave1 = new EnemyWave();
    public EnemyWave wave2 = new EnemyWave();
    public bool isBoss;
    public bool unlockNewSlot;

    [ShowIf("@this.unlockNewSlot")]
    public int unlockSlotIndex;

    public int EnemyAmount {
        get {
            int itemAmount = 0;
            foreach (var item in wave1.enemies)
            {
                itemAmount += item.enemyAmount;
            }
            foreach (var item in wave2.enemies)
            {
                itemAmount += item.enemyAmount;
            }
            return itemAmount;
        }
    }

    /// <summary>
    /// idx counts enemies from 1 across the wave's groups in list order. With groups of 3 and 2,
    /// idx 1 to 3 return the first group, 4 and 5 return the second, and 0 or 6 return null. The
    /// wave comes from the argument, not from wave1 or wave2.
    /// </summary>
    public LevelEnemy GetEnemyData(EnemyWave wave ,int idx)
    {
        int itemAmount = 0;
        foreach (var item in wave.enemies)
        {
            if (idx > itemAmount && idx <= itemAmount + item.enemyAmount)
            {
                return item;
            }
            itemAmount += item.enemyAmount;
        }
        return null;
    }

    public bool IsLastLevel {
        get {
            // Requires a chapter whose range contains levelId, because the lookup result is used
            // without a null check.
            return StageManager.GetChapterWithLevelId(levelId).to == levelId;
        }
    }

    public int Earning {
        get {
            int earning = 0;
            foreach (var item in wave1.enemies)
            {
                earning += item.enemyAmount * item.award;
            }
            foreach (var item in wave2.enemies)
            {
                earning += item.enemyAmount * item.award;
            }
            return earning;
        }
    }

    public double TotalHp {
        get {
            double hp = 0.0;
            foreach (var item in wave1.enemies)
            {
                hp += item.enemyAmount * item.hp;
            }
            foreach (var item in wave2.enemies)
            {
                hp += item.enemyAmount * item.hp;
            }
            // Sums amount times hp over both waves, then multiplies by Diff, so repeated failures
            // lower the total.
            return hp * Diff;
        }
    }

    /// <summary>
    /// Both the getter and the setter go through Data, so even reading the count adds an empty
    /// record for this level if none exists.
    /// </summary>
    public int FailTimes {
        get {
            return Data.failCnt;
        }
        set {
            Data.failCnt = value;
        }
    }

    public float Diff {
        get {
            if (FailTimes >= 3)
            {
                // Difficulty drops from the third failure: 3 gives 0.85, 4 about 0.72, 5 about
                // 0.61 and 6 about 0.52, while 7 or more hit the 0.5 floor. The 1.0 ceiling never
                // applies, because the power is below 1.
                return Mathf.Clamp(Mathf.Pow(0.85f, FailTimes - 2), 0.5f, 1.0f);
            }
            return 1.0f;
        }
    }

    private UStageData Data {
        get {
            // The record is looked up by levelId. When it is missing, a new one is made and
            // appended.
            UStageData data = UserDataManager.GameData.stage.stageDatas.Find(x => x.id == levelId);

            if (data == null)
            {
                data = new UStageData();
                data.id = levelId;
                UserDataManager.GameData.stage.stageDatas.Add(data);
            }
            return data;
        }
    }

}

[Serializable]
public class LevelEnemy
{
      
    [ValueDropdown("GetEnemyIDs", AppendNextDrawer = true)]
    [LabelText("敌兵id")]
    public string enemyId;
    [LabelText("线路id")]
    public int wayIndex;
    [LabelText("敌兵数量")]
    public int enemyAmount;
    [LabelText("血量")]
    public double hp;
    [LabelText("移速")]
    public float speed;
    [LabelText("收益")]
    public int award;
}

[Serializable]
public class EnemyWave
{

    [LabelText("生成间隔")]
    [SuffixLabel("seconds")]
    public float interval;

    [LabelText("敌兵数据")]
    public List<LevelEnemy> enemies = new List<LevelEnemy>();

    public int EnemyAmount {
        get {
            int itemAmount = 0;
            foreach (var item in enemies)
            {
                itemAmount += item.enemyAmount;
            }
            return itemAmount;
        }
    }

    public LevelEnemy GetEnemyData(int idx)
    {
        int itemAmount = 0;
        foreach (var item in enemies)
        {
            if (idx > itemAmount && idx <= itemAmount + item.enemyAmount)
            {
                return item;
            }
            itemAmount += item.enemyAmount;
        }
        return null;
    }
}
