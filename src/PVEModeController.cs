/*
 * Runs one PVE session: a ten-second countdown and a buff offer come first, then stages are played
 * in order. During play it spawns each wave's enemies, ticks turrets and the clock, and pays
 * coins, score and hero energy on each kill. A stage is won when no enemies remain alive or
 * unspawned, and lost when an enemy finishes its path. Wins advance CurrentStage; losses replay
 * the stage until FailCnt reaches the configured maximum. The run ends on the last win, at that
 * maximum, when LeftTime runs out or on a forced quit, after which bonus score, daily best and an
 * optional chest are settled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using Random = UnityEngine.Random;

public class PVEModeController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other objects can reach this controller through it from their own
    /// Start onward.
    /// </summary>
    public static PVEModeController inst;

    /// <summary>
    /// A copy of the configured pool made in Start. Picking a unique buff removes it from this copy
    /// only, leaving the config list untouched.
    /// </summary>
    [ShowInInspector]
    public List<PVEBuff> Buffs { get; private set; }
    public List<PVETurretStartLv> TurretStars { get; private set; }

    public PVEView uiView;
    /// <summary>
    /// Accumulated buff modifiers. All start at zero or false, and ActiveBuff only adds to them.
    /// </summary>
    public BuffPropertyValue pv = new BuffPropertyValue();
    public List<Hero> heroes = new List<Hero>();

    private int _builderLv;
    private float _heroMp;
    private bool _start;
    private float _autoMergeTimer;
    private List<PVEStageData> _stageDatas;
    private PVELeague _playerLeague;
    private int _enemyAmount;

    public PVEStageData StageData { get; private set; }
    public int Coins { get; private set; }
    public float BuilderUpgradeProcess { get; private set; }
    public int Score { get; private set; }
    public int ExtraScore { get; private set; }
    public int CurrentStage { get; private set; }
    public float LeftTime { get; private set; }
    /// <summary>
    /// Starts at 30 at builder level 9 and rises 15 per level: level 10 costs 45, level 12 costs
    /// 75.
    /// </summary>
    public int BuyTurretCost => (BuilderLv - 9) * 15 + 30;
    public int FailCnt { get; private set; }
    public bool IsBest { get; private set; }

    public int BuilderLv
    {
        get => _builderLv;
        // The upgrade event fires only on an increase and before the new value is stored, so
        // handlers reading BuilderLv still see the old level.
        private set
        {
            if (value > _builderLv)
            {
                BuilderUpgradeEvent();
            }

            _builderLv = value;
        }
    }

    public float HeroMp
    {
        get => _heroMp;
        // OnEnemyDead clamps energy at 100, so once full, further kills assign the same value and
        // return early, and the ready cue plays once per fill.
        private set
        {
            if (value == _heroMp)
            {
                return;
            }

            _heroMp = value;

            if (_heroMp >= 100f)
            {
                SoundManager.PlayAudioClip("Hero_skill_ready");
            }
        }
    }

    private List<Enemy> SpawnedEnemies => GameManager.inst.spawnedEnemies;

    /// <summary>
    /// Live enemies plus those not yet spawned. With 20 in the stage, 15 spawned and 3 still alive,
    /// this gives 3 + 5 = 8.
    /// </summary>
    private int RemainingEnemies => SpawnedEnemies.Count + (_enemyAmount - SpawnedAmount());

    /// <summary>
    /// Stages are looked up by stageId equal to CurrentStage, so the last stage is the one whose id
    /// equals the entry count.
    /// </summary>
    private bool IsLastStage => _stageDatas.Count == CurrentStage;

    private void Awake()
    {
        inst = this;
    }

    private void OnEnable()
    {
        Turret.RecycleEvent += OnTurretRecycle;
        Enemy.DeadEvent += OnEnemyDead;
        Enemy.MoveEndEvent += OnEnemyMoveEnd;
    }

    private void OnDisable()
    {
        Turret.RecycleEvent -= OnTurretRecycle;
        Enemy.DeadEvent -= OnEnemyDead;
        Enemy.MoveEndEvent -= OnEnemyMoveEnd;
    }

    private void OnTurretRecycle(Turret turret)
    {
        // Refund is 70% of the current cost, doubled per level above the builder level and
        // truncated. At builder level 10 (cost 45), a level 11 turret returns 63 and a level 10
        // turret returns 31.
        Coins += (int) (BuyTurretCost * Math.Pow(2, turret.Lv - BuilderLv) * 0.7f);
    }

    private void OnEnemyDead(Enemy enemy)
    {
        var data = (PVEEnemy) enemy.Data;
        Score += data.score;
        // Enemy award scaled by the eAward buff total and truncated to whole coins.
        Coins += (int) (enemy.Data.award * (1 + pv.eAward));
        var upgradeScore = PVEConfig.Instance.builderUpgradeScore;
        // Progress is the fraction toward the next threshold. With builderUpgradeScore 100 and
        // Score 250, progress is 0.5 and BuilderLv is the start level plus 2.
        BuilderUpgradeProcess = 1f * (Score % upgradeScore) / upgradeScore;
        BuilderLv = PVEConfig.Instance.builderStartLv + Score / upgradeScore;
        // A kill gives 3 energy, or 35 from a boss stage enemy, scaled by 1 + hMpSpeed. With
        // hMpSpeed 0.5, a boss kill gives 52.5; the total is capped at 100.
        HeroMp = Mathf.Min(HeroMp + (enemy.IsBoss ? 35 : 3) * (1f + pv.hMpSpeed), 100f);
    }

    private void OnEnemyMoveEnd(Enemy enemy)
    {
        // Any single enemy completing its path fails the stage.
        Defeat();
    }

    private void OnDestroy()
    {
        // GameSpeed buffs raise the global time scale, so it is restored when the controller goes
        // away.
        Time.timeScale = 1f;
    }

    private void Start()
    {
        SoundManager.share.PlayPveBgm();
        CurrentStage = 1;
        Buffs = new List<PVEBuff>(PVEConfig.Instance.buffs);
        TurretStars = PVEConfig.Instance.turretStartLvs;
        Coins = PVEConfig.Instance.defaultCoins;
        LeftTime = PVEConfig.Instance.totalTime;
        // Writes the backing field directly so the starting level does not raise the upgrade
        // event.
        _builderLv = PVEConfig.Instance.builderStartLv;
        _playerLeague = UserDataManager.GameData.pveData.rank.playerLeague;
        // Takes the stage configuration for the player's league, then one of its stage groups at
        // random.
        _stageDatas = Utils.GetRandom(PVEConfig.Instance.stageConfigs.Find(x => x.league == _playerLeague).stageGroups).datas;
        heroes.ForEach(x =>
        {
            var heroItem = ItemManager.Instance.GetHeroItem(x.type);
            x.gameObject.SetActive(heroItem.Unlocked);
        });
        // One remaining play is consumed as soon as the session starts.
        UserDataManager.GameData.pveData.leftTimes -= 1;
        StartCoroutine(DoCountDownRoutine());
    }

    private IEnumerator DoCountDownRoutine()
    {
        var seconds = 10;
        var wait = new WaitForSeconds(1f);
        // Counts 10 down to 1, one scaled second per step, then shows 0.
        while (seconds > 0)
        {
            SoundManager.PlayAudioClip("PVP_countDown_9to1");
            uiView.SetCountDownText(seconds--);
            yield return wait;
        }


        SoundManager.PlayAudioClip("PVP_countDown_0");
        uiView.SetCountDownText(0);

        TipManager.GetInst().ShowTip("尽可能多的捕获犯人吧！");
        yield return new WaitForSeconds(2.5f);
        // StartGame is called right after the buff selection is shown, without waiting here for a
        // pick.
        uiView.ShowBuffSelect();

        StartGame();
        yield return null;
    }

    private void Update()
    {
        // UI refresh, turret ticking and auto merge run every frame even before _start, so turrets
        // keep levelling and merging during countdowns and between stages.
        uiView.UpdateView();
        TurretsUpdate();
        if (pv.autoMerge)
        {
            AutoMerge();
        }

        if (!_start)
        {
            return;
        }

        // The clock uses unscaled time, so GameSpeed buffs don't drain it faster, and it stops
        // while the time scale is zero.
        if (Time.timeScale > 0)
        {
            LeftTime -= Time.unscaledDeltaTime;
        }

        if (LeftTime <= 0)
        {
            GameOver();
            return;
        }

        // Checked after the clock, so running out of time takes priority over clearing the stage
        // in the same frame.
        if (RemainingEnemies == 0)
        {
            Victory();
            return;
        }

        for (var i = 0; i < SpawnedEnemies.Count; i++)
        {
            SpawnedEnemies[i].EnemyUpdate();
        }

        SpawnEnemy();
        GameManager.GameUpdate();
    }

    /// <summary>
    /// Only turrets in the slots container get TurretUpdate each frame. Turrets in both containers
    /// below the builder level are raised to it with an effect.
    /// </summary>
    private void TurretsUpdate()
    {
        foreach (var plate in GameManager.inst.slotsContainer.plates)
        {
            if (plate.Target)
            {
                plate.Target.TurretUpdate();
                if (plate.Target.Lv < BuilderLv)
                {
                    plate.Target.Lv = BuilderLv;
                    plate.ShowLevelUpEffect();
                }
            }
        }

        foreach (var plate in GameManager.inst.platesContainer.plates)
        {
            if (!plate.Target || plate.Target.Lv >= BuilderLv)
            {
                continue;
            }

            plate.Target.Lv = BuilderLv;
            plate.ShowLevelUpEffect();
        }
    }

    private void StartGame()
    {
        GameManager.inst.SetKeyActive(true);
        StartCoroutine(DoStartGameRoutine());
    }

    private IEnumerator DoStartGameRoutine()
    {
        // The short delay lets the previous stage's ResetStage settle before the next stage's data
        // is loaded.
        yield return new WaitForSeconds(0.1f);
        StageData = _stageDatas.Find(x => x.stageId == CurrentStage);
        // Reset runs before EnemyAmount is read, so the total and the wave counters come from the
        // same state.
        StageData.Reset();
        _enemyAmount = StageData.EnemyAmount;
        SoundManager.share.PlaySound(StageData.isBoss ? "BossWarning" : "matchStart");
        uiView.ShowStageStart();
        yield return new WaitForSeconds(1.2f);
        _start = true;
        GameManager.StartGame();
        // Start time for the durations sent to tracking on stage success or failure.
        _gameTime = Time.time;
    }

    private int SpawnedAmount()
    {
        var amount = 0;
        foreach (var wave in StageData.waves)
        {
            amount += wave.SpawnedCnt;
        }

        return amount;
    }

    private void SpawnEnemy()
    {
        // Stops once the per-wave spawn counts add up to the stage's total.
        if (!_start || _enemyAmount == SpawnedAmount())
        {
            return;
        }

        foreach (var wave in StageData.waves)
        {
            // Each wave has its own countdown on scaled time, so GameSpeed buffs also speed up
            // spawning.
            wave.SpawnTimer = Mathf.MoveTowards(wave.SpawnTimer, 0, Time.deltaTime);
            if (wave.SpawnTimer > 0)
            {
                continue;
            }

            // The timer restarts even for a finished wave, which then just skips.
            wave.SpawnTimer = wave.interval;
            if (wave.SpawnedCnt >= wave.EnemyAmount)
            {
                continue;
            }

            // The count rises before the data lookup, so GetEnemyData receives a 1-based index. A
            // null entry or a failed spawn still counts toward the total.
            wave.SpawnedCnt++;
            var enemyData = wave.GetEnemyData(wave.SpawnedCnt);

            if (enemyData == null)
            {
                continue;
            }

            var enemy = GameManager.inst.SpawnEnemy(enemyData);
            if (!enemy)
            {
                continue;
            }

            enemy.IsBoss = StageData.isBoss;
            enemy.SetEnemyData(enemyData, GameManager.inst.ways[enemyData.wayIndex]);
        }
    }

    private void ResetStage()
    {
        _start = false;
        // Stopping _start halts the clock, spawning and victory checks in Update until the next
        // stage begins.
        GameManager.inst.ClearEnemy();
    }

    public void GameOver(bool forceQuit = false)
    {
        ResetStage();
        StartCoroutine(DoGameOverRoutine(forceQuit));
    }

    private float _gameTime;

    /// <summary>
    /// Waits in real time because the time scale may have been changed by buffs.
    /// </summary>
    private IEnumerator DoGameOverRoutine(bool forceQuit)
    {
        uiView.GameOver();
        yield return new WaitForSecondsRealtime(2);

        if (!forceQuit)
        {
            // Each unused failure is worth 3 points: with failCountMax 3 and FailCnt 1 the bonus
            // is 6. A forced quit skips this.
            ExtraScore = 3 * (PVEConfig.Instance.failCountMax - FailCnt);
        }

        if (_isPassAll)
        {
            // Clearing every stage adds 2 points per whole remaining second, so 45.8 seconds left
            // gives 90.
            ExtraScore += 2 * (int) LeftTime;
        }

        var data = UserDataManager.GameData.pveData.score;
        var total = Score + ExtraScore;
        // The all-time best and today's best are tracked separately; IsBest reports only a new
        // daily best.
        if (total > data.best)
        {
            data.best = total;
        }

        if (total > data[DateTime.Today])
        {
            data[DateTime.Today] = total;
            IsBest = true;
        }
        else
        {
            IsBest = false;
        }

        // A chest is opened only from stage getChestMin onward, and the end view is shown after
        // its dialog.
        if (CurrentStage >= PVEConfig.Instance.getChestMin)
        {
            var result = ChestManager.inst.OpenPveChest(CurrentStage);
            DialogManager.Inst.OpenChest(ChestType.PVE, result, uiView.ShowEnd);
        }
        else
        {
            uiView.ShowEnd();
        }
    }

    private void Victory()
    {
        SoundManager.share.PlaySound("Victory");
        // Duration is measured in scaled time since the stage started.
        TrackingManager.GetInstance().PveStageSuccess(CurrentStage, (int) (Time.time - _gameTime));
        uiView.ShowStageEnd(true);
        ResetStage();
        StartCoroutine(DoVictoryRoutine());
    }

    private bool _isPassAll;

    private IEnumerator DoVictoryRoutine()
    {
        yield return new WaitForSeconds(2f);
        
        if (IsLastStage)
        {
            // Marks a full clear so the game-over routine adds the time bonus.
            _isPassAll = true;
            GameOver();
        }
        else
        {
            // A boss stage is followed by another buff offer before the next stage starts.
            if (StageData.isBoss)
            {
                uiView.ShowBuffSelect();
            }

            // 不得改动
            yield return new WaitForSeconds(0.1f);

            CurrentStage++;
            StartGame();
        }
    }

    private void Defeat()
    {
        SoundManager.share.PlaySound("Defeat");
        TrackingManager.GetInstance().PveStageFailed(CurrentStage, (int) (Time.time - _gameTime));
        GameManager.inst.SetKeyActive(false);
        uiView.ShowStageEnd(false);
        ResetStage();
        // A failed stage is replayed from its start unless this count reaches failCountMax.
        FailCnt++;
        StartCoroutine(DoDefeatRoutine());
    }

    private IEnumerator DoDefeatRoutine()
    {
        yield return new WaitForSeconds(2f);
        
        if (FailCnt >= PVEConfig.Instance.failCountMax)
        {
            GameOver();
        }
        else
        {
            StartGame();
        }
    }

    public void BuyTurret()
    {
        // Costs more than the coins on hand: the click does nothing.
        if (BuyTurretCost > Coins)
        {
            return;
        }

        // With no empty plate the purchase only shows the full warning and spends nothing.
        if (GetEmptyPlate() == null)
        {
            // Every unlocked plate shows the full warning.
            foreach (TurretMergePlate plate in GameManager.inst.platesContainer.plates)
            {
                if (plate.IsLocked)
                {
                    continue;
                }

                plate.MaxWarning();
            }
        }
        else
        {
            Coins -= BuyTurretCost;
            CreateTurret();
        }
    }

    private TurretPlate GetEmptyPlate()
    {
        foreach (var plate in GameManager.inst.platesContainer.plates)
        {
            if (!plate.Target && !plate.IsLocked)
            {
                return plate;
            }
        }

        return null;
    }

    private void CreateTurret()
    {
        // Looks up the empty plate again, so CreateTurret never places on a taken or locked plate.
        var plate = GetEmptyPlate();
        if (!plate)
        {
            return;
        }

        // With TurretHigher at 0.2, about one purchase in five yields a turret one level above the
        // builder.
        var higherValue = TechManager.inst.GetPropertyValue(TechPropertyType.TurretHigher);
        var lv = BuilderLv;
        if (Random.Range(0f, 1f) <= higherValue)
        {
            lv++;
        }

        // The integer overload excludes the maximum, so the type index is 1 to 4.
        GameManager.CreatePveModeTurret(plate, (TurretType) Random.Range(1, 5), lv);
    }

    /// <summary>
    /// Static events start with a no-op handler so they can be invoked directly; subscribers add
    /// and remove their own handlers in OnEnable and OnDisable.
    /// </summary>
    public static Action<PVEBuff> BuffSelectEvent = a => { };

    public static Action BuilderUpgradeEvent = () => { };

    /// <summary>
    /// Holds only unique buffs, as the config entries with the picked ids; non-unique picks are
    /// applied but not recorded here.
    /// </summary>
    private List<PVEBuff> _currentBuffs = new List<PVEBuff>();

    public List<PVEBuff> GetAvailableBuffs()
    {
        var results = new List<PVEBuff>();
        if (CurrentStage == 1)
        {
            // The first offer always includes the pool entry carrying the AutoMerge property.
            results.Add(Buffs.Find(x => x.propertyValues.Find(y => y.property == PVEBuffProperty.AutoMerge) != null));
        }

        // Fills with distinct random buffs up to two in total, retrying on duplicates. A pool of
        // one or none returns fewer.
        while (Buffs.Count > 1 && results.Count < 2)
        {
            var buff = Utils.GetRandom(Buffs);
            if (results.Contains(buff))
            {
                continue;
            }

            results.Add(buff);
        }

        return results;
    }

    public void SelectBuff(PVEBuff buff)
    {
        if (buff.kind == PVEBuffKind.Unique)
        {
            _currentBuffs.Add(PVEConfig.Instance.buffs.Find(x => x.id == buff.id));
            // Removing a unique buff from the pool keeps it from being offered again.
            Buffs.Remove(buff);
        }

        ActiveBuff(buff);
        BuffSelectEvent?.Invoke(buff);
    }

    /// <summary>
    /// Applies every property value additively; a property outside the handled set throws and stops
    /// the remaining values.
    /// </summary>
    public void ActiveBuff(PVEBuff buff)
    {
        foreach (var value in buff.propertyValues)
        {
            switch (value.property)
            {
                case PVEBuffProperty.AutoMerge:
                    pv.autoMerge = true;
                    break;
                case PVEBuffProperty.GameTime:
                    LeftTime += value.value;
                    break;
                case PVEBuffProperty.TurretShootSpeed:
                    pv.tSpeed += value.value;
                    break;
                case PVEBuffProperty.TurretDamage:
                    pv.tDamage += value.value;
                    break;
                case PVEBuffProperty.TurretDamageForGroundUnit:
                    pv.tGroundDamage += value.value;
                    break;
                case PVEBuffProperty.TurretDamageForPlaneUnit:
                    pv.tPlaneDamage += value.value;
                    break;
                case PVEBuffProperty.EnemyBlood:
                    pv.eBlood += value.value;
                    break;
                case PVEBuffProperty.EnemySpeed:
                    pv.eSpeed += value.value;
                    break;
                case PVEBuffProperty.EnemyAward:
                    pv.eAward += value.value;
                    break;
                case PVEBuffProperty.CoinBonus:
                    Coins += (int) value.value;
                    break;
                case PVEBuffProperty.HeroMp:
                    pv.hMpSpeed += value.value;
                    break;
                case PVEBuffProperty.HeroActiveSkillDamage:
                    pv.hActiveSkillDamage += value.value;
                    break;
                case PVEBuffProperty.GameSpeed:
                    pv.gameSpeed += value.value;
                    // The time scale follows the running total: two picks of 0.5 give a scale of
                    // 2.
                    Time.timeScale = 1 + pv.gameSpeed;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    private void AutoMerge()
    {
        // The timer starts at zero, so the first pass runs at once, then every scaled second.
        _autoMergeTimer = Mathf.MoveTowards(_autoMergeTimer, 0, Time.deltaTime);
        if (_autoMergeTimer != 0f)
        {
            return;
        }

        _autoMergeTimer = 1f;
        // Scans merge plates from last to first, taking each idle, ready turret as the one that
        // moves.
        for (var i = GameManager.inst.platesContainer.plates.Length - 1; i >= 0; i--)
        {
            var from = GameManager.inst.platesContainer.plates[i].Target;
            if (from == null)
            {
               continue;
            }

            if (!from.IsReady)
            {
                 continue;
            }

            if (from.IsDragging)
            {
               continue;
            }

            if (from.AutoMerging)
            {
               continue;
            }

            Turret to = null;
            // A matching idle turret in the slots container is preferred as the target.
            foreach (var plate in GameManager.inst.slotsContainer.plates)
            {
                if (!from.Equal(plate.Target))
                {
                    continue;
                }

                if (!plate.Target.IsReady)
                {
                    continue;
                }

                if (plate.Target.IsDragging)
                {
                    continue;
                }

                if (plate.Target.AutoMerging)
                {
                    continue;
                }

                to = plate.Target;
                break;
            }

            if (to == null)
            {
                // Otherwise only earlier plates are searched, so each pair is found from its later
                // member.
                for (var j = i - 1; j >= 0; j--)
                {
                    var plate = GameManager.inst.platesContainer.plates[j];
                    if (!from.Equal(plate.Target))
                    {
                        continue;
                    }

                    if (!plate.Target.IsReady)
                    {
                        continue;
                    }

                    if (plate.Target.IsDragging)
                    {
                        continue;
                    }

                    if (plate.Target.AutoMerging)
                    {
                        continue;
                    }

                    to = plate.Target;
                    break;
                }
            }

            // The merge proceeds only when Equal confirms the pair.
            if (!from.Equal(to))
            {
                continue;
            }

            // Both turrets are flagged so later iterations and passes skip them while the jump
            // runs.
            from.AutoMerging = true;
            to.AutoMerging = true;
            // With SetSpeedBased, 0.3 is the speed in units per second rather than a duration.
            from.transform.DOJump(to.transform.position + new Vector3(0, .2f, 0),1, 1, 0.3f)
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    // The moving turret is destroyed and its plate cleared before the target
                    // merges and becomes available again.
                    Destroy(from.gameObject);
                    from.ParentPlate.Target = null;
                    to.TowerMerge();
                    to.AutoMerging = false;
                })
                .SetAutoKill();
        }
    }

    public List<PVEBuff> GetCurrentBuffs()
    {
        return _currentBuffs;
    }

    public void ReleaseHeroSkill(HeroType type)
    {
        var hero = heroes.Find(x => x.type == type);
        // Needs full energy and an unlocked hero of that type; on success energy drops to zero.
        if (HeroMp < 100f || !hero || !hero.Unlocked)
        {
            return;
        }

        HeroMp = 0;
        hero.ReleaseActiveSkill();
        TrackingManager.GetInstance().PveReleaseHeroSkill(hero.Data.displayName);
    }
}

/// <summary>
/// Buff totals read by other code; ActiveBuff only adds to the numbers and only turns autoMerge on.
/// </summary>
public class BuffPropertyValue
{
    public bool autoMerge;
    public float gameSpeed;
    public float tSpeed;
    public float tDamage;
    public float tGroundDamage;
    public float tPlaneDamage;
    public float eBlood;
    public float eSpeed;
    public float eAward;
    public float hMpSpeed;
    public float hActiveSkillDamage;
}
