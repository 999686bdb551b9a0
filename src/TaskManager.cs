/*
 * Holds the chaser task state: a saved kill counter that grows on enemy deaths once the best stage
 * reaches the configured stage, and a saved open flag. ChaserTask objects are made on demand and
 * cached by id. Each task finds or creates its own saved record the first time its claim flag is
 * read.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskManager : MonoBehaviour {
    public static TaskManager inst;

    public int KilledEnemies {
        get => UserDataManager.GameData.task.achievement.killedCnt;
        set => UserDataManager.GameData.task.achievement.killedCnt = value;
    }

    public bool IsOpenChaserTask {
        get => UserDataManager.GameData.task.chaserTask.isOpen;
        set => UserDataManager.GameData.task.chaserTask.isOpen = value;
    }

    private List<ChaserTask> _tasks = new List<ChaserTask>();

    private void Awake() {
        inst = this;
    }

    private void OnEnable() {
        Enemy.DeadEvent += OnEnemyDead;
    }

    private void OnDisable() {
        Enemy.DeadEvent -= OnEnemyDead;
    }

    void OnEnemyDead(Enemy enemy) {
        // Kills made before the player reaches chaserTaskStage are not counted.
        if (UserDataManager.BestStage >= GameConfig.Instance.chaserTaskStage) {
            KilledEnemies++;
        }
    }

    public ChaserTask GetChaserTask(int id) {
        foreach (var t in _tasks) {
            if (t.id == id)
                return t;
        }

        var task = new ChaserTask();
        task.id = id;
        // The goal grows quadratically: id 1 needs 150 kills, id 2 needs 300 + 25 = 325, and id 3
        // needs 450 + 100 = 550.
        task.condition = 150 * id + (int) Mathf.Pow(id - 1, 2) * 25;
        // Integer division pairs the ids: id 1 gives 50 gems, ids 2 and 3 give 55, and id 4 gives
        // 60.
        task.bonus = 50 + (id / 2) * 5;
        _tasks.Add(task);
        return task;
    }

    public ChaserTask GetNewestChaserTask() {
        // Returns the lowest id not yet claimed; the loop has no upper bound on ids.
        for (var i = 1; true; i++) {
            var task = GetChaserTask(i);
            if (!task.IsGetBonus)
                return task;
        }
    }
}

public class ChaserTask {
    public int id;
    public int bonus;
    public int condition;

    private UChaserTaskData _data;

    public bool IsGetBonus {
        get => Data.isGetBonus;
        set => Data.isGetBonus = value;
    }

    private UChaserTaskData Data {
        get {
            if (_data != null)
                return _data;
            // The record is looked up once and cached, so later reads and writes reach the same
            // saved record.
            _data = UserDataManager.GameData.task.chaserTask.datas.Find(x => x.id == id);
            if (_data == null) {
                _data = new UChaserTaskData {id = id};
                UserDataManager.GameData.task.chaserTask.datas.Add(_data);
            }

            return _data;
        }
    }
}
