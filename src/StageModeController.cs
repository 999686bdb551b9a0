/*
 * Runs the stage loop: it spawns enemies from two timed waves, wins when no enemies remain, loses
 * when one reaches its path's end, and moves the stage number forward or back. It also buys
 * turrets for coins, auto-buys and auto-merges them while timed boosts last, swaps the hero and
 * grants offline income. Start loads the UI and hero and calls StartGame; Update then drives
 * everything each frame, with enemy logic gated by IsStart. Static events and GameManager's shared
 * enemy list link it to turrets, enemies and UI, and OnEnable and OnDisable keep those
 * subscriptions paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;


public class StageModeController : MonoBehaviour
{
    public static StageModeController inst;
    private Chapter _chapter;
    private LevelData _levelData;
    /// <summary>
    /// Each wave has its own countdown and spawn count. ResetStage zeroes all four, so the first
    /// enemy of each wave appears on the first spawning frame.
    /// </summary>
    private float _spawnEnemyTimer1;
    private float _spawnEnemyTimer2;
    private int _spawned1;
    private int _spawned2;
    private float _autoMergeTimer;
    private float _autoBuyTimer;
    private int _failedTimes;
    private Hero _hero;
    private GameObject _heroPlate;
    /// <summary>
    /// Defeat counts keyed by the stage number at the moment of defeat, kept for this object's
    /// lifetime. They limit the failed dialog to a stage's first two defeats.
    /// </summary>
    private Dictionary<int, int> _failureTimes = new Dictionary<int, int>();
    /// <summary>
    /// Each of these dialogs shows at most once until ResetStage clears its flag.
    /// </summary>
    private bool _isShowUnlockPlate;
    private bool _isShowFreeDialog;
    /// <summary>
    /// Counts purchases since the higher-turret dialog last appeared. The dialog sets it to -1, so
    /// the next purchase brings it back to 0.
    /// </summary>
    private int _buyTurretCounter;
    public static Action BuyTurretEvent = () => { };
    /// <summary>
    /// Time.time at level start; Victory and Defeat report the elapsed whole seconds.
    /// </summary>
    private float _gameTime;
    public static Action FailedEvent = () => { };

    public List<Enemy> SpawnedEnemies
    {
        get
        {
            return GameManager.inst.spawnedEnemies;
        }
    }

    public int RemainingEnemies
    {
        // Alive enemies plus those not yet spawned. Example: EnemyAmount 20 with 12 spawned and 3
        // still listed gives 3 + 8 = 11.
        get { return SpawnedEnemies.Count + (_levelData.EnemyAmount - _spawned1 - _spawned2); }
    }

    public bool IsStart { get; private set; }

    void Awake()
    {
        inst = this;
    }

    void OnEnable()
    {
        SelectedTurrets.SelectTurretEvent += OnSelectTurretEvent;
        HeroManager.SelectHeroEvent += OnSelectHeroEvent;
        Turret.RecycleEvent += OnTurretRecycle;
        Enemy.DeadEvent += OnEnemyDead;
        Enemy.MoveEndEvent += OnEnemyMoveEnd;
    }

    /// <summary>
    /// Removes the same handlers, so the static events stop calling this controller once it is
    /// disabled or destroyed.
    /// </summary>
    void OnDisable()
    {
        SelectedTurrets.SelectTurretEvent -= OnSelectTurretEvent;
        HeroManager.SelectHeroEvent -= OnSelectHeroEvent;
        Turret.RecycleEvent -= OnTurretRecycle;
        Enemy.DeadEvent -= OnEnemyDead;
        Enemy.MoveEndEvent -= OnEnemyMoveEnd;
    }

    /// <summary>
    /// Rebuilds every turret of type t on plates and slots at its current level. The plate's Target
    /// is cleared before CreateTurretOnPlate fills it again.
    /// </summary>
    private void OnSelectTurretEvent(TurretType t)
    {
        foreach (var plate in GetAllPlates())
        {
            if (plate.Target != null && plate.Target.Type == t)
            {
                var lv = plate.Target.Lv;
                Destroy(plate.Target.gameObject);
                plate.Target = null;
                GameManager.CreateTurretOnPlate(plate,t,lv);
            }
        }
    }
    
    /// <summary>
    /// Creates a hero when none exists; otherwise replaces it only when the type differs. InitHero
    /// reads HeroManager.SelectedHero, not t.
    /// </summary>
    private void OnSelectHeroEvent(HeroType t)
    {
        if (_hero == null)
        {
            InitHero();
            return;
        }
        if (t != _hero.type)
        {
            Destroy(_hero.gameObject);
            InitHero();
        }
    }

    void OnTurretRecycle(Turret t)
    {
        // Refund is the buy cost times 2 raised to the turret's level minus the builder's level,
        // times 0.7, truncated. A turret one level above the builder returns about 1.4 times the
        // buy cost.
        ItemManager.Coins += (int) (StageManager.BuyTurretCosts * Math.Pow(2, t.Lv - ItemManager.Builder.Lv) * 0.7f);
    }

    void OnEnemyDead(Enemy e)
    {
        ItemManager.Coins += e.Data.award * GameManager.IncomeMultiple;
    }

    /// <summary>
    /// An enemy reaching the end of its path ends the level unless CanTeleport allows the no-escape
    /// dialog instead.
    /// </summary>
    private void OnEnemyMoveEnd(Enemy e)
    {
        if (CanTeleport())
        {
            DialogManager.Inst.ShowNoEscapeDialog();
        }
        else
        {
            Defeat();
        }
    }

    void Start()
    {
        SoundManager.share.PlayBgm();
        TrackingManager.GetInstance();
		// The hero plate must be found before InitHero, which needs it to place the hero.
		_heroPlate = GameObject.FindWithTag("HeroPlate");
        Instantiate(Resources.Load("UI"), new Vector3(0f, 0f, -100f), Quaternion.identity);
        InitHero();
        StartGame();
        // Offline income is checked two seconds after start, and OnApplicationPause checks it
        // again on each resume.
        Invoke("CheckIncome",2f);
    }

    public void Update()
    {
        // Auto merge, auto buy and the stage update run every frame, even before a level starts or
        // between levels.
        AutoMerge();
        AutoBuy();
        GameManager.inst.StageUpdate();
        if(!IsStart)
            return;
        // Victory calls NextLevel, whose ResetStage clears IsStart, so victory is not triggered
        // again on the next frame.
        if (RemainingEnemies == 0)
            Victory();
        else
        {
            for (var i = 0; i < SpawnedEnemies.Count; i++)
            {
                SpawnedEnemies[i].EnemyUpdate();
            }
            SpawnEnemy();
            GameManager.GameUpdate();
        }
    }

    private void SpawnEnemy()
    {
        // Spawning stops once the two wave counters together reach the level's enemy total.
        if (!IsStart || _spawned1 + _spawned2 == _levelData.EnemyAmount)
            return;
        // MoveTowards clamps at zero, so the exact comparisons with 0 below become true once a
        // timer runs out.
        _spawnEnemyTimer1 = Mathf.MoveTowards(_spawnEnemyTimer1, 0, Time.deltaTime);
        _spawnEnemyTimer2 = Mathf.MoveTowards(_spawnEnemyTimer2, 0, Time.deltaTime);
        
        if (_spawnEnemyTimer1 == 0)
        {
            // The timer is rearmed even after the wave is used up, so a finished wave just idles.
            _spawnEnemyTimer1 = _levelData.wave1.interval;
            if (_spawned1 < _levelData.wave1.EnemyAmount)
            {
                _spawned1++;
                // Enemy indices start at 1 because the counter rises first. A null entry still
                // counts as spawned, so RemainingEnemies can still reach zero.
                var enemyData = _levelData.wave1.GetEnemyData(_spawned1);
                if (enemyData != null)
                {
                    var enemy = GameManager.inst.SpawnEnemy(enemyData);
                    if (enemy)
                    {
                        enemy.IsBoss = _levelData.isBoss;
                        enemy.SetEnemyData(enemyData, GameManager.inst.ways[enemyData.wayIndex], _levelData.Diff);
                    }
                }
            }
        }

        if (_spawnEnemyTimer2 == 0)
        {
            _spawnEnemyTimer2 = _levelData.wave2.interval;
            if (_spawned2 < _levelData.wave2.EnemyAmount)
            {
                _spawned2++;
                var enemyData = _levelData.wave2.GetEnemyData(_spawned2);
                if (enemyData != null)
                {
                    var enemy = GameManager.inst.SpawnEnemy(enemyData);
                    if (enemy)
                    {
                        enemy.IsBoss = _levelData.isBoss;
                        enemy.SetEnemyData(enemyData, GameManager.inst.ways[enemyData.wayIndex], _levelData.Diff);
                    }
                }
            }
        }
    }

    public void StartGame()
    {
        GameManager.inst.SetKeyActive(true);
        // Cancels every coroutine on this component, including an earlier start routine and a
        // send-enemy routine, so only one start sequence runs.
        StopAllCoroutines();
        StartCoroutine(DoStartGameRoutine());
    }

    private System.Collections.IEnumerator DoStartGameRoutine()
    {
        yield return new WaitForSeconds(0.1f);
        UIController.share.StartLevel();
        // Level data is read only here, so _levelData keeps the previous level's data until this
        // point of a new start.
        _levelData = StageManager.CurrentLevelData;
        SoundManager.share.PlaySound(_levelData.isBoss?"BossWarning":"matchStart");
        TrackingManager.GetInstance().StartLevel(UserDataManager.CurrentStage);
        yield return new WaitForSeconds(1.2f);
        // IsStart becomes true only after 1.3 seconds of waits; until then Update skips spawning
        // and the victory check.
        IsStart = true;
        GameManager.StartGame();
        _gameTime = Time.time;
    }

    /// <summary>
    /// Needs both the hero item and the hero plate; without either, no hero is created and
    /// ReleaseHeroSkill does nothing.
    /// </summary>
    private void InitHero()
    {
        var item=ItemManager.Instance.GetHeroItem(HeroManager.SelectedHero);
        if (item && _heroPlate)
        {
            var heroObj=Instantiate(item.prefab, _heroPlate.transform);
            heroObj.transform.localPosition = Vector3.zero;
            heroObj.transform.localScale = Vector3.one;
            heroObj.transform.localRotation = Quaternion.identity;
            _hero = heroObj.GetComponent<Hero>();
            _hero.InFight = true;
        }
    }

    public void ReleaseHeroSkill()
    {
        if(_hero)
            _hero.ReleaseActiveSkill();
    }

    public void BuyTurret(bool auto = false)
    {
        // The purchase is refused when coins are short or, on stages 1 to 3, before the level has
        // started.
        if (StageManager.BuyTurretCosts > ItemManager.Coins||(!IsStart&&UserDataManager.CurrentStage<=3))
        {
            // The free-coins dialog appears only for manual buys on late enough stages, once per
            // stage.
            if (UserDataManager.CurrentStage >= GameConfig.Instance.freeCoinsDialogStage&&!auto && !_isShowFreeDialog)
            {
                _isShowFreeDialog = true;
                DialogManager.Inst.ShowFreeCoinsDialog();
            }
            return;
        }

        
        var plate = GetEmptyPlate();
        // With no free plate, a manual buy flashes a warning on every unlocked merge plate and may
        // offer plate unlocking once. An auto buy falls through, and CreateTurret then finds no
        // plate and does nothing.
        if (plate == null && !auto)
        {
            foreach (TurretMergePlate mergePlate in GameManager.inst.platesContainer.plates)
            {
                if (!mergePlate.IsLocked)
                    mergePlate.MaxWarning();
            }
            if (!_isShowUnlockPlate && GameManager.inst.IsCanUnlockPlate())
            {
                _isShowUnlockPlate = true;
                DialogManager.Inst.ShowUnlockLocationDialog();
            }

            return;
        }
        if (plate != null && UserDataManager.CurrentStage >= GameConfig.Instance.higherTurretDialogStage)
        {
            // The dialog threshold is 10 purchases for manual buys and 30 for auto buys. Past it,
            // each purchase has a 50% chance to show the dialog instead of buying.
            var count = auto ? 30 : 10;
            if (_buyTurretCounter >= count)
            {
                var roll = UnityEngine.Random.Range(0f, 1);
                const float dialogChance = 0.5f;
                if (roll <= dialogChance)
                {
                    _buyTurretCounter = -1;
                    DialogManager.Inst.ShowHigherTurretDialog();
                    return;
                }
            }
        }
        CreateTurret();
    }

    public TurretPlate GetEmptyPlate()
    {
        foreach (var emptyPlate in GameManager.inst.platesContainer.plates)
        {
            if (emptyPlate.Target == null && !emptyPlate.IsLocked)
                return emptyPlate;
        }
        return null;
    }

    /// <summary>
    /// Places a turret on the first free unlocked plate and then subtracts the cost; it does not
    /// check coins itself.
    /// </summary>
    public void CreateTurret()
    {
        var plate = GetEmptyPlate();
        if (plate)
        {
            _buyTurretCounter++;
            
            // The tech value acts as a probability: with 0.25, about one purchase in four gets a
            // turret one level above the builder.
            var turretHigher = TechManager.inst.GetPropertyValue(TechPropertyType.TurretHigher);
            var lv = ItemManager.Builder.Lv;
            var roll = UnityEngine.Random.Range(0f, 1);
            if (roll <= turretHigher)
                lv++;
            GameManager.CreateTurretOnPlate(plate,GameManager.inst.GetRandomSelectedTurret(),lv);
            ItemManager.Coins -= StageManager.BuyTurretCosts;
            BuyTurretEvent?.Invoke();
        }
    }

    public List<TurretPlate> GetAllPlates()
    {
        List<TurretPlate> plates = GameManager.inst.platesContainer.plates.ToList();
        plates.AddRange(GameManager.inst.slotsContainer.plates.ToList());
        return plates;
    }

    /// <summary>
    /// Stops the level and clears spawn state and once-per-stage dialog flags; the stage number is
    /// left to the caller.
    /// </summary>
    public void ResetStage()
    {
        IsStart = false;
        _isShowUnlockPlate = false;
        _isShowFreeDialog = false;
        _spawned1 = 0;
        _spawned2 = 0;
        _spawnEnemyTimer1 = 0;
        _spawnEnemyTimer2 = 0;
        GameManager.inst.ClearEnemy();
    }

    /// <summary>
    /// While the auto-merge boost lasts, it scans once per second. Merge plates are walked from
    /// last to first, and each turret looks for an equal partner first in the slots, then in
    /// lower-index plates.
    /// </summary>
    private void AutoMerge()
    {
        if (TimeManager.Inst.tsAutoMerge.RemainingTime > 0)
        {
            _autoMergeTimer = Mathf.MoveTowards(_autoMergeTimer, 0, Time.deltaTime);
            if (_autoMergeTimer == 0)
            {
                _autoMergeTimer = 1;
                for (int i = GameManager.inst.platesContainer.plates.Length - 1; i >= 0; i--)
                {
                    var from = GameManager.inst.platesContainer.plates[i].Target;
                    // Turrets that are not ready, being dragged or already in a merge are skipped.
                    // This keeps a turret from being paired twice while a jump is in progress.
                    if (from == null || !from.IsReady||from.IsDragging||from.AutoMerging)
                        continue;
                    Turret to = null;
                    foreach (var plate in GameManager.inst.slotsContainer.plates)
                    {
                        if (from.Equal(plate.Target) && plate.Target.IsReady && !plate.Target.IsDragging && !plate.Target.AutoMerging)
                        {
                            to = plate.Target;
                            break;
                        }
                    }

                    if (to == null)
                    {
                        for (int j = i - 1; j >= 0; j--)
                        {
                            var plate = GameManager.inst.platesContainer.plates[j];
                            if (from.Equal(plate.Target) && plate.Target.IsReady && !plate.Target.IsDragging&& !plate.Target.AutoMerging)
                            {
                                to = plate.Target;
                                break;
                            }
                        }
                    }

                    // Both turrets are marked before the tween starts, so later iterations and
                    // later scans leave them alone until the jump completes.
                    if (from.Equal(to))
                    {
                        from.AutoMerging = true;
                        to.AutoMerging = true;
                        // With SetSpeedBased, DOTween treats 0.3 as a speed rather than a
                        // duration.
                        from.transform.DOJump(to.transform.position + new Vector3(0, 0.2f, 0), 1, 1, 0.3f)
                            .SetSpeedBased().SetEase(Ease.OutCirc)
                            .OnComplete(() =>
                            {
                                // On landing, the moving turret is destroyed, its plate is cleared
                                // and the target performs the merge.
                                Destroy(from.gameObject);
                                from.ParentPlate.Target = null;
                                to.TowerMerge();
                                to.AutoMerging = false;
                            }).SetAutoKill();
                    }
                }
            }
        }
    }

    private void AutoBuy()
    {
        // Every 0.33 seconds of active auto-buy, a silent purchase is attempted.
        _autoBuyTimer = Mathf.MoveTowards(_autoBuyTimer, 0, Time.deltaTime);
        if (_autoBuyTimer == 0&&TimeManager.Inst.tsAutoBuy.RemainingTime>0)
        {
            _autoBuyTimer = 0.33f;
            BuyTurret(true);
        }
    }

    public void NextLevel()
    {
        ResetStage();
        UserDataManager.CurrentStage++;
    }

    public void PreLevel()
    {
        ResetStage();
        UserDataManager.CurrentStage--;
    }

    /// <summary>
    /// Ignores ids outside 1 to the number of stage entries.
    /// </summary>
    public void GoStage(int id)
    {
        if (id < 1 || id > StageManager.Instance.stageDatas.Count)
            return;
        ResetStage();
        UserDataManager.CurrentStage = id;
        // _levelData here is still the data loaded by the last StartGame, not the data for id.
        if (_levelData.IsLastLevel)
        {
            LoadingScene.LoadStage(UIController.PanelType.Main);
        }
        else
        {
            StartGame();
        }
    }

    /// <summary>
    /// NextLevel advances the stage before the victory routine runs, while _levelData still
    /// describes the level just won.
    /// </summary>
    public void Victory()
    {
        SoundManager.share.PlaySound("Victory");
        TrackingManager.GetInstance().LevelSuccess(UserDataManager.CurrentStage, (int)(Time.time - _gameTime));
        UIController.share.LevelOver(true);
        NextLevel();
        StartCoroutine(DoVictoryRoutine());
        _failedTimes = 0;
    }

    private System.Collections.IEnumerator DoVictoryRoutine()
    {
        List<ChestContentDetail> chestContent =null;
        // Chest contents are decided immediately but shown after two seconds; a last level grants
        // the purple chest.
        if (_levelData.isBoss)
        {
            var type = _levelData.IsLastLevel ? ChestType.PurpleChest : ChestType.CommonChest;
            chestContent = ChestManager.inst.OpenChest(type);
        }
        yield return new WaitForSeconds(2f);
        if (_levelData.isBoss)
        {
            var type = _levelData.IsLastLevel ? ChestType.PurpleChest : ChestType.CommonChest;
            DialogManager.Inst.OpenChest(type, chestContent);
        }
        
        if (_levelData.unlockNewSlot)
        {
            yield return new WaitForSeconds(0.2f);
            // Unlocks the slot that this cleared level names.
            GameManager.inst.slotsContainer.plates[_levelData.unlockSlotIndex].IsLocked = false;
        }
        
        yield return new WaitForSeconds(0.1f);
        // After a last level it opens the chapter map if it is still closed, then loads the main
        // panel instead of starting another level.
        if (_levelData.IsLastLevel)
        {
            if(!StageManager.IsMapOpened(StageManager.GetCurrentChapter().map))
            {
                UIController.share.OpenMap();
                yield return new WaitForSeconds(0.1f);
            }
            LoadingScene.LoadStage(UIController.PanelType.Main);
        }
        else
        {
            StartGame();
        }
    }

    public void Defeat()
    {
        SoundManager.share.PlaySound("Defeat");
        // The fail count is stored on the level data itself, not in _failureTimes.
        _levelData.FailTimes++;
        TrackingManager.GetInstance().LevelFailed(UserDataManager.CurrentStage,(int)(Time.time-_gameTime));
        GameManager.inst.SetKeyActive(false);
        UIController.share.LevelOver(false);
        StartCoroutine(DoDefeatRoutine());
    }

    private System.Collections.IEnumerator DoDefeatRoutine()
    {
        ResetStage();
        var curStage = UserDataManager.CurrentStage;
        // The stage steps back one unless the previous stage is a boss stage. curStage keeps the
        // number before that step.
        if (!StageManager.IsBoss(curStage-1))
        {
            UserDataManager.CurrentStage--;
            UIController.share.StageBack();
        }
        // While the DamageX2 guide is unfinished, FailedEvent fires instead of the failed dialog.
        if (!GuideManager.inst.GetGuide(GuideType.DamageX2).Finished)
            FailedEvent?.Invoke();
        
        else if (UserDataManager.CurrentStage>GameConfig.Instance.failedDialogUnlockStage)
        {
            if (_failureTimes.ContainsKey(curStage))
            {
                _failureTimes[curStage] += 1;
            }
            else
            {
                _failureTimes.Add(curStage,1);
            }
            // The failed dialog appears only on a stage's first two defeats in this session.
            if (_failureTimes[curStage] <= 2)
            {
                DialogManager.Inst.ShowFailedDialog();
            }
        }
        yield return new WaitForSeconds(2f);
        StartGame();
        yield return 0;
    }

    public void FightBoss()
    {
        NextLevel();
        StartGame();
    }

    /// <summary>
    /// True when the remaining enemy HP is at most 10% of the level's total and the stage has
    /// reached the configured no-escape stage.
    /// </summary>
    public bool CanTeleport()
    {
        return GameManager.inst.GetEnemyHp()/_levelData.TotalHp <= 0.1f
               &&UserDataManager.CurrentStage >= GameConfig.Instance.noEscapeStage;
    }

    /// <summary>
    /// Hides every living enemy at once, then the coroutine returns them to the start one per
    /// second.
    /// </summary>
    public void SendEnemyToStartPoint()
    {
        var list = new List<Enemy>();
        foreach (var enemy in SpawnedEnemies)
        {
            if (!enemy.dead)
            {
                enemy.gameObject.SetActive(false);
                list.Add(enemy);
            }
        }
        StartCoroutine(DoSendEnemyRoutine(list));
    }

    private System.Collections.IEnumerator DoSendEnemyRoutine(List<Enemy> enemies)
    {
        foreach (var enemy in enemies)
        {
            enemy.SendStartPoint();
            yield return new WaitForSeconds(1f);
        }
        yield return 0;
    }

    /// <summary>
    /// Grants income for time away from the game, capped at 300 minutes and given only after at
    /// least 5 minutes. Minutes inside the double-income window add again. Example: stage 20, 60
    /// minutes away, 30 of them doubled: 20 × 90 / 10 = 180, raised to the level's Earning if that
    /// is higher, then increased by the OfflineEarning tech fraction.
    /// </summary>
    public void CheckIncome()
    {
        var offlineTimeSpan = DateTime.Now - TimeManager.OfflineStart;
        double doubleOffTime = 0;
        var doubleTimeSpan = TimeManager.Inst.tsDoubleIncome.EndTime- TimeManager.Inst.tsDoubleIncome.StartTime;
        // Double time counts only when the boost started before the player left and ended after.
        // It is the overlap, limited to the whole offline span.
        if (doubleTimeSpan.TotalSeconds > 0
            && TimeManager.Inst.tsDoubleIncome.StartTime < TimeManager.OfflineStart
            && TimeManager.Inst.tsDoubleIncome.EndTime>TimeManager.OfflineStart)
        {
            var doubleOffSpan = TimeManager.Inst.tsDoubleIncome.EndTime - TimeManager.OfflineStart;
            doubleOffTime = doubleOffSpan.TotalSeconds > offlineTimeSpan.TotalSeconds
                ? offlineTimeSpan.TotalSeconds
                : doubleOffSpan.TotalSeconds;
        }
        print(string.Format("离线时间:{0}秒，双倍时间:{1}秒",(int)offlineTimeSpan.TotalSeconds,(int)doubleOffTime));
        double min = offlineTimeSpan.TotalSeconds / 60;
        int maxValue = 300;
        min = min < maxValue ? min : maxValue;
        
        int minOffMins = 5;
        if (min >= minOffMins)
        {
            var income = UserDataManager.CurrentStage * (min+(doubleOffTime / 60)) / 10;
            if (income < StageManager.CurrentLevelData.Earning)
                income = StageManager.CurrentLevelData.Earning;
            income += income * TechManager.inst.GetPropertyValue(TechPropertyType.OfflineEarning);
            
            
            if(income>0)
                DialogManager.Inst.ShowOfflineDialog((int)income);
        }
        
        // The offline start is cleared whether or not income was granted.
        TimeManager.RemoveOfflineTime();
    }
    
    private void OnApplicationPause(bool paused)
    {
        if(!paused)
            CheckIncome();
    }
}
