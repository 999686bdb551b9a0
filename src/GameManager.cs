/*
 * Runs one battle scene. It holds a static instance and the game mode, both set in Awake, and two
 * turret containers: board plates and slots. It spawns enemies along the configured ways and
 * tracks them in a shared list. Level updates raise placed turrets to the builder item's level.
 * Merge and unlock checks scan the containers, and random turret creation favours unlocked types
 * with fewer placed levels. Awake must run before other code reads inst or mode, and Start needs a
 * scene object tagged RecyclePlate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened GameManager.
    /// </summary>
    public static GameManager inst;
    //数值增幅
    public static int DamageMultiple
    {
        // Returns 2 only in STAGE mode while the double-damage timer has time left, otherwise 1.
        // Outside STAGE mode TimeManager is never read.
        get {
            if (mode != GameMode.STAGE)
                return 1;
            if (TimeManager.Inst.tsDoubleDamage.RemainingTime <= 0)
                return 1;
            return 2;
        }
    }

    /// <summary>
    /// Same rule as DamageMultiple, driven by the double-income timer instead.
    /// </summary>
    public static int IncomeMultiple
    {
        get {
            if (mode != GameMode.STAGE)
                return 1;
            if (TimeManager.Inst.tsDoubleIncome.RemainingTime <= 0)
                return 1;
            return 2;
        }
    }

    /// <summary>
    /// Starting with empty lambdas lets StartGame and GameUpdate invoke safely with no subscribers;
    /// the ?. still covers a handler set to null.
    /// </summary>
    public static System.Action StartEvent = () => { };
    public static System.Action GameUpdateEvent = () => { };

    /// <summary>
    /// Static, so it keeps its value across scenes until Awake copies it from
    /// LoadingScene.gameMode.
    /// </summary>
    public static GameMode mode = GameMode.STAGE;
    public TurretContainer platesContainer;
    public TurretContainer slotsContainer;
    public RecyclePlate recyclePlate;
    public DOTweenPath flyPath;
    public Way[] ways;
    private GameObject _endKey;
    private GameObject _enemyRoot;

    /// <summary>
    /// Only SpawnEnemy adds and only ClearEnemy removes, so GetEnemyHp sums every enemy spawned
    /// since the last clear.
    /// </summary>
    [HideInInspector]
    public List<Enemy> spawnedEnemies = new List<Enemy>();
    
    public Transform SpawnPoint
    {
        // Always the first way's spawn point, so ways needs at least one entry.
        get { return ways[0].SpawnPoint; }
    }

    private void Awake()
    {
        inst = this;
        mode = LoadingScene.gameMode;
    }

    void Start()
    {
        // GetComponent is called on the FindWithTag result directly, so a scene without a
        // RecyclePlate-tagged object fails here.
        recyclePlate = GameObject.FindWithTag("RecyclePlate").GetComponent<RecyclePlate>();
        _enemyRoot = GameObject.Find("EnemyRoot");
        if (_enemyRoot == null)
        {
            _enemyRoot = new GameObject("EnemyRoot");
        }
        // The stage controller exists only in STAGE mode; other modes drive play elsewhere.
        if (mode == GameMode.STAGE)
        {
            gameObject.AddComponent<StageModeController>();
        }
    }

    public static void GameUpdate()
    {
        GameUpdateEvent?.Invoke();
    }

    public static void StartGame()
    {
        StartEvent?.Invoke();
    }

    /// <summary>
    /// 关卡开始更新
    /// </summary>
    public void StageUpdate()
    {
        // The recycle plate is shown once BestStage reaches the configured stage: with
        // recyclePlateStage 5, a best of 4 hides it and 5 shows it.
        if (mode == GameMode.STAGE && recyclePlate != null)
        {
            recyclePlate.gameObject.SetActive(UserDataManager.BestStage >= GameConfig.Instance.recyclePlateStage);
        }
        // Read once, so every turret below is compared against the same builder level.
        var builderLv = ItemManager.Builder.Lv;
        foreach (var plate in slotsContainer.plates)
        {
            if (plate.Target)
            {
                // Only slot turrets get TurretUpdate; board turrets just have their level raised.
                plate.Target.TurretUpdate();
                if (plate.Target.Lv < builderLv)
                {
                    // Levels are only raised, never lowered: a turret at 7 with builder level 5
                    // stays at 7.
                    plate.Target.Lv = builderLv;
                }
            }
        }
        foreach (var plate in platesContainer.plates)
        {
            if (plate.Target && plate.Target.Lv < builderLv)
            {
                plate.Target.Lv = builderLv;
            }
        }
    }

    public void SetKeyActive(bool isActive)
    {
        if (_endKey == null)
        {
            // The key is made once at the last waypoint of the first way, 0.5 units up; later
            // calls only toggle it.
            Vector3 keyPosition = ways[0].wayPoints.Last().position;
            keyPosition.y += 0.5f;
            _endKey = Instantiate(Resources.Load("Public_yaoshi", typeof(GameObject)), keyPosition, Quaternion.identity) as GameObject;
        }
        _endKey.SetActive(isActive);
    }

    public Enemy SpawnEnemy(LevelEnemy stageEnemy)
    {
        // Returns null without spawning when no enemy config matches the id; wayIndex indexes ways
        // directly.
        var config = EnemyManager.Instance.GetEnemyData(stageEnemy.enemyId);
        if (config)
        {
            var way = ways[stageEnemy.wayIndex];
            // Spawned under EnemyRoot at the chosen way's spawn point and rotation.
            var enemyObj = Instantiate(config.prefab, way.SpawnPoint.position, way      
                .SpawnPoint.rotation,_enemyRoot.transform);
            var enemy = enemyObj.GetComponent<Enemy>();
            spawnedEnemies.Add(enemy);
            return enemy;
        }

        return null;
    }
    
    public void ClearEnemy()
    {
        foreach (var enemy in spawnedEnemies)
        {
            Destroy (enemy.gameObject);
        }
        spawnedEnemies.Clear();
    }
    
    public double GetEnemyHp()
    {
        double total = 0;
        foreach (var enemy in spawnedEnemies)
        {
            total += enemy.currentHp;
        }

        return total;
    }

    /// <summary>
    /// Board plates are checked first, then slots.
    /// </summary>
    public bool IsCanMerge()
    {
        var plates = platesContainer.plates.ToList();
        plates.AddRange(slotsContainer.plates.ToList());
        for (var i = 0; i < plates.Count; i++)
        {
            var plate = plates[i];
            if (plate.IsLocked)
                continue;
            // An unlocked empty plate counts as true, since a turret can be placed there.
            if (plate.Target == null)
                return true;
            // Matching pairs are only searched among board plates; slot turrets never pair.
            if (!plate.IsSlot)
            {
                for (var j = i + 1; j < plates.Count; j++)
                {
                    var otherPlate = plates[j];
                    if (!otherPlate.IsSlot && plate.Target.Equal(otherPlate.Target))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public List<Turret> GetTurretOnPlates()
    {
        // The Where uses Unity's object truth test, so empty plates are skipped.
        return platesContainer.plates.Where(plate => plate.Target).Select(plate => plate.Target).ToList();
    }

    /// <summary>
    /// Like the turret pass in StageUpdate, but it plays the level-up effect on each plate it
    /// raises and skips the recycle plate.
    /// </summary>
    public void TurretLevelUp()
    {
        foreach (var plate in slotsContainer.plates)
        { 
            if (plate.Target)
            {
                plate.Target.TurretUpdate();
                if (plate.Target.Lv < ItemManager.Builder.Lv)
                {
                    plate.Target.Lv = ItemManager.Builder.Lv;
                    plate.ShowLevelUpEffect();
                }
            }
        }
        foreach (var plate in platesContainer.plates)
        {
            if (plate.Target && plate.Target.Lv < ItemManager.Builder.Lv)
            {
                plate.Target.Lv = ItemManager.Builder.Lv;
                plate.ShowLevelUpEffect();
            }
        }
    }

    /// <summary>
    /// Every turret on both containers has its Property reset; only those whose data id matches the
    /// item also show a star.
    /// </summary>
    public void TurretUpgrade(TurretItem item)
    {
        var platesList = GetTurretOnPlates();
        var slots = slotsContainer.plates.Where(plate => plate.Target).Select(plate => plate.Target).ToList();
        platesList.AddRange(slots);
        foreach (var turret in platesList)
        {
            turret.Property.Reset();
            if (turret.TurretData.id == item.id)
            {
                MainCanvas.share.ShowTurretStar (turret);
            }
        }
    }

    public bool IsCanUnlockPlate()
    {
        // Each board plate is cast to TurretMergePlate; true as soon as one locked plate can be
        // unlocked by ad.
        foreach (TurretMergePlate plate in platesContainer.plates)
        {
            if (plate.IsLocked && plate.CanAdUnlock())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 获取炮塔等级总数
    /// </summary>
    /// <param name="t">炮塔类型</param>
    /// <returns></returns>
    int GetTurretLvCount(TurretType t)
    {
        // Locked plates are left out of the level total.
        int total = 0;
        foreach (var plate in platesContainer.plates)
        {
            if (!plate.IsLocked && plate.Target && plate.Target.Type == t)
            {
                total += plate.Target.Lv;
            }
        }

        foreach (var plate in slotsContainer.plates)
        {
            if (!plate.IsLocked && plate.Target && plate.Target.Type == t)
            {
                total += plate.Target.Lv;
            }
        }

        return total;
    }

    /// <summary>
    /// 获取所有炮塔总等级
    /// </summary>
    /// <returns></returns>
    int GetAllTurretLv()
    {
        int total = 0;
        foreach (var plate in platesContainer.plates)
        {
            if (!plate.IsLocked && plate.Target)
            {
                total += plate.Target.Lv;
            }
        }

        foreach (var plate in slotsContainer.plates)
        {
            if (!plate.IsLocked && plate.Target)
            {
                total += plate.Target.Lv;
            }
        }

        return total;
    }

    /// <summary>
    /// 基于炮塔类型已放置的炮塔的权重，获取随机创建的炮塔
    /// </summary>
    /// <returns></returns>
    public TurretType GetRandomSelectedTurret()
    {
        List<TurretType> selectedTurretTypes = new List<TurretType>();
        // Type values 1 to 4 are tried, and only types marked Unlocked in selectedTurrets take
        // part.
        for (int i = 1; i <= 4; i++)
        {
            var type = (TurretType) i;
            if (ItemManager.selectedTurrets[type].Unlocked)
            {
                selectedTurretTypes.Add(type);
            }
        }
        Dictionary<TurretType,float> weights = new Dictionary<TurretType, float>();
        var allLv = GetAllTurretLv();
        var count = selectedTurretTypes.Count;
        foreach (var type in selectedTurretTypes)
        {
            var lv = GetTurretLvCount(type);
            // Weight is 2/count minus this type's share of all placed levels; the shares add up to
            // 1, so the weights add up to 2 - 1 = 1. Example: two unlocked types at levels 3 and 1
            // give 1 - 0.75 = 0.25 and 1 - 0.25 = 0.75, which favours the type with fewer levels
            // on the board. When no turret is placed, allLv is 0 and every type gets an equal share.
            var weight = allLv == 0 ? 1f / count : 2f / count - 1f * lv / allLv;
            weights.Add(type,weight);
        }

        // The first unlocked type is the result whenever no band is hit, as when rdm is exactly 0.
        // With no unlocked type this index throws.
        var target = selectedTurretTypes[0];
        // Unity's float Range includes both ends, so rdm can be exactly 1, which falls in the last
        // band.
        var rdm = UnityEngine.Random.Range(0,1f);
        var sum = 0f;
        foreach (var kv in weights)
        {
            // Each type owns the band from sum (exclusive) to sum plus its weight (inclusive).
            // With weights 0.25 and 0.75 and rdm 0.6, the first band (0, 0.25] misses, sum becomes
            // 0.25, and (0.25, 1] picks the second type.
            if (rdm > sum && rdm <= sum + kv.Value)
            {
                target = kv.Key;
                break;
            }

            sum += kv.Value;
        }

        return target;
    }

    /// <summary>
    /// 手动创建炮塔, 不考虑解锁状态和锁定状态
    /// </summary>
    /// <param name="plate"></param>
    /// <param name="t"></param>
    /// <param name="lv"></param>
    public static void CreateTurretOnPlate(TurretPlate plate, TurretType t, int lv)
    {
        // Returns without doing anything on a null plate, an occupied or locked plate, or type
        // None.
        if (plate == null || plate.Target || plate.IsLocked || t == TurretType.None)
            return;
        var item = ItemManager.selectedTurrets[t];
        var go = Instantiate(item.prefab, plate.transform);
        // Resetting local scale and position puts the turret at the plate's origin whatever the
        // prefab stored.
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        var turret = go.GetComponent<Turret>();
        turret.InitWithItem(item);
        // Target is set before Lv, so the level is assigned through the plate's reference.
        plate.Target = turret;
        plate.Target.Lv = lv;
        SoundManager.PlayAudioClip("turretPut");
    }

    /// <summary>
    /// 生成弹塔 build pvemode
    /// </summary>
    /// <param name="plate">板位</param>
    /// <param name="t">炮塔类型</param>
    /// <param name="lv">等级</param>
    public static void CreatePveModeTurret(TurretPlate plate, TurretType t, int lv)
    {
        // Unlike CreateTurretOnPlate there is no null check on plate.
        if (plate.Target || plate.IsLocked || t == TurretType.None)
            return;
        // The prefab comes from the item id stored for this type in pveSelectedTurrets, not from
        // selectedTurrets.
        var item = ItemManager.Instance.GetTurretItem(UserDataManager.pveSelectedTurrets[t]);
        var go = Instantiate(item.prefab, plate.transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        var turret = go.GetComponent<Turret>();
        turret.InitWithItem(item);
        plate.Target = turret;
        plate.Target.Lv = lv;
        SoundManager.PlayAudioClip("turretPut");
    }
}
