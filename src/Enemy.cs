/*
 * Drives one enemy along a path. SetEnemyData sets its health and speed from level data and picks
 * its first waypoint. An outside caller then runs EnemyUpdate each frame to steer it along the Way
 * and refresh its health bar. Turret hits come through Attacked, which deals direct damage and may
 * start damage-over-time and slow coroutines; these share pooled BulletBuff visuals by reference
 * count, while hero hits come through HeroAttack. On death the enemy raises DeadEvent, leaves the
 * GameManager's spawned list and destroys its GameObject, at once when a pooled death effect plays
 * or after the die animation finishes.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Both events start with an empty handler, so invoking them does nothing harmful when there
    /// are no subscribers; the dead guards make DeadEvent fire once per death.
    /// </summary>
    public static System.Action<Enemy> DeadEvent = (Enemy a) => { };
    public static System.Action<Enemy> MoveEndEvent = (Enemy a) => { };
    public bool IsBoss { get; set; }
    [HideInInspector]
    public double currentHp;
    [HideInInspector]
    public bool dead = false;
    public bool isFlight    = false;
    public LevelEnemy Data { get; private set; }

    public Animator animator;
    public HpBar hpBar;
    public Transform hitPoint;

    /// <summary>
    /// _wayPointIndex starts at 1, and SendStartPoint also lands on 1 through NextWayPoint, so
    /// wayPoints[0] is never a target and a Way needs at least two points.
    /// </summary>
    private Way _way;
    private Transform _currentWayPoint;
    private int _wayPointIndex = 1;
    /// <summary>
    /// _dataSpeed is the unslowed speed after PVE scaling; _moveSpeed is the speed that movement,
    /// turning and the animator actually use.
    /// </summary>
    private float _dataSpeed;
    private float _moveSpeed;

    private float _slowDownRate = 0;

    private readonly int m_HashDead = Animator.StringToHash("Dead");
    private readonly int m_HashSpeed = Animator.StringToHash("Speed");
    private readonly int m_HashRun = Animator.StringToHash("Run");
    private float _runTimer = 3;
    private CharacterController _controller;
    /// <summary>
    /// Active buff visuals, at most one per buffType, shared by the damage-over-time and slow
    /// coroutines.
    /// </summary>
    private List<BulletBuff> _buffs = new List<BulletBuff>();
    public float MoveSpeed
    {
        get
        {
            return _moveSpeed;
        }
        set
        {
            _moveSpeed = value;
            // Every speed change is copied to the animator's Speed float, so the walk animation
            // follows slows.
            if (animator != null)
            {
                animator.SetFloat(m_HashSpeed, _moveSpeed);
            }
        }
    }

    public float SlowDownRate
    {
        get => _slowDownRate;
        set
        {
            _slowDownRate = value;
            // Clamping keeps speed between zero and the unslowed speed; e.g. _dataSpeed 4 with
            // rate 0.25 gives MoveSpeed 3, and a rate of 1 or more stops the enemy.
            _slowDownRate = Mathf.Clamp01(_slowDownRate);
            MoveSpeed = _dataSpeed * (1 - _slowDownRate);
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public void Start()
    {
        // DOTween's From plays the scale from 0 up to the current scale over 0.2 seconds when the
        // enemy spawns.
        transform.DOScale(0, 0.2f).From();
    }

    /// <summary>
    /// Must run before EnemyUpdate or SendStartPoint, since it caches the controller and the Way
    /// that both of them use.
    /// </summary>
    public void SetEnemyData(LevelEnemy enemyData, Way way, float diff = 1)
    {
        _controller = this.GetComponent<CharacterController>();
        animator.updateMode = AnimatorUpdateMode.AnimatePhysics;
        Data        = enemyData;
        _dataSpeed  = Data.speed;
        // Health is base hp cut by the tech percentage, then scaled by diff; e.g. hp 100, tech
        // value 0.1 and diff 1.5 give 135, and a PVE eBlood of 0.2 then subtracts 20 of base hp,
        // leaving 115.
        currentHp = Data.hp * (1 - TechManager.inst.GetPropertyValue(IsBoss ? TechPropertyType.BossBlood : TechPropertyType.EnemyBlood)) * diff;
        if (GameManager.mode == GameMode.PVE)
        {
            currentHp -= enemyData.hp * PVEModeController.inst.pv.eBlood;
            _dataSpeed *= (1 + PVEModeController.inst.pv.eSpeed);
        }
        if (hpBar != null)
        {
            // The bar's maximum is the scaled starting health, so the fill starts full.
            hpBar.maxValue = currentHp;
            hpBar.Value = currentHp;
        }
        MoveSpeed   = _dataSpeed;
        _way        = way;
        _currentWayPoint = _way.wayPoints[_wayPointIndex];
    }

    private void UpdateHpBar()
    {
        if (hpBar == null)
        {
            return;
        }
        // Projecting to the screen with z 0 and back gives a point at the camera, so the bar's
        // parent is turned to face straight away from it and reads flat to the view.
        Vector3 screenPos   = Camera.main.WorldToScreenPoint(hpBar.transform.position);
        screenPos.z         = 0;
        var nearPoint       = Camera.main.ScreenToWorldPoint(screenPos);
        hpBar.transform.parent.rotation = Quaternion.LookRotation(hpBar.transform.position - nearPoint);
        hpBar.Value         = currentHp;
    }

    /// <summary>
    /// Called from outside each frame rather than from Update; dead or inactive enemies only
    /// refresh their bar.
    /// </summary>
    public void EnemyUpdate()
    {
        if (dead || !gameObject.activeInHierarchy)
        {
            UpdateHpBar();
            return;
        }

        var direction = _currentWayPoint.position - transform.position;
        direction.y = 0;
        var q = Quaternion.LookRotation(direction, transform.up);
        if (transform.rotation != q)
        {
            // Turn rate is 200 degrees per second per unit of speed, so slowed enemies also turn
            // slower and a fully stopped one does not turn.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, q, Time.deltaTime * 200f * MoveSpeed);
        }

        if (isFlight)
        {
            // Flying enemies use Move, which takes a per-frame distance and applies no gravity;
            // ground enemies use SimpleMove, which takes a per-second speed and applies gravity.
            _controller.Move(transform.forward * MoveSpeed * Time.deltaTime);
        }
        else
        {
            _controller.SimpleMove(transform.forward * MoveSpeed);
        }

        Vector3 position = transform.position;
        // Arrival is tested on the horizontal plane only, within 0.2 units, so height differences
        // do not block reaching a waypoint.
        position.y = 0;
        Vector3 wayPointPosition = _currentWayPoint.position;
        wayPointPosition.y = 0;
        if (Vector3.Distance(position, wayPointPosition) < 0.2f)
        {
            if (_way.wayPoints.Length - 1 > _wayPointIndex)
            {
                NextWayPoint();
            }
            else
            {
                // At the final waypoint the index no longer advances, so this fires on every
                // update while the enemy stays within range of that point.
                MoveEndEvent?.Invoke(this);
            }
        }
        UpdateHpBar();
    }

    private void NextWayPoint()
    {
        _wayPointIndex++;
        _currentWayPoint = _way.wayPoints[_wayPointIndex];
    }

    void Deactivating()
    {
        // Removes only the first matching entry and stops as soon as it is found.
        var count = GameManager.inst.spawnedEnemies.Count;
        for (int i = 0; i < count; i++)
        {
            if (GameManager.inst.spawnedEnemies[i] == this)
            {
                GameManager.inst.spawnedEnemies.RemoveAt(i);
                return;
            }
        }
    }

    public void SendStartPoint()
    {
        // Index 0 plus NextWayPoint makes wayPoints[1] the first target again, and speed goes back
        // to the unslowed value.
        transform.position = _way.SpawnPoint.position;
        _wayPointIndex = 0;
        NextWayPoint();
        gameObject.SetActive(true);
        MoveSpeed = _dataSpeed;
    }

    public void HeroAttack(double damage, Hero hero)
    {
        if (dead)
        {
            return;
        }
        if (UserDataManager.ShowDamage && MainCanvas.share != null)
        {
            // Hero damage always shows as a non-crit hit with TurretType.None.
            MainCanvas.share.GetDamageText().ShowDamage(hitPoint, damage, false, TurretType.None);
        }
        currentHp -= damage;
        if (currentHp <= 0)
        {
            if (hpBar != null)
            {
                hpBar.gameObject.SetActive(false);
            }
            if (animator != null)
            {
                animator.SetBool(m_HashDead, true);
            }
            dead = true;
            DeadEvent?.Invoke(this);
            Deactivating();
            // Stopping coroutines before the death wait ends any damage-over-time or slow still
            // running on this enemy.
            StopAllCoroutines();
            StartCoroutine(CheckDieAnimationOver());
        }
    }

    public void Attacked(double damage, bool isCrit, Turret turret)
    {
        if (dead)
        {
            return;
        }
        GetDamage(damage, isCrit, turret);
        
        // Each hit with sustained damage starts its own coroutine, so several can run at once and
        // share one buff.
        if (turret.Property.susDamage > 0)
        {
            StartCoroutine(MakeSusDamage(turret));
        }

        var rate = turret.Property.SlowDownRate;
        // The rate is clamped to 0..1, and a zero rate starts no slow.
        rate = Mathf.Clamp(rate, 0, 1);
        if (rate > 0)
        {
            var dt = turret.Property.SlowDownDt;
            MakeSlowDown(rate, dt, turret);
        }
    }

    private void GetDamage(double damage, bool isCrit, Turret turret)
    {
        if (dead)
        {
            return;
        }
        if (UserDataManager.ShowDamage && MainCanvas.share != null)
        {
            MainCanvas.share.GetDamageText().ShowDamage(hitPoint, damage, isCrit, turret.Type);
        }
        currentHp -= damage;
        if (currentHp <= 0)
        {
            if (hpBar != null)
            {
                hpBar.gameObject.SetActive(false);
            }
            if (animator != null)
            {
                animator.SetBool(m_HashDead, true);
            }
            dead = true;
            DeadEvent?.Invoke(this);
            Deactivating();
            // A pooled death effect for the turret's buff type replaces the die animation and
            // destroys the enemy at once; otherwise destruction waits for the animation.
            var deadEffect = BulletPool.share.GetDeadEffect(turret.buffType);
            if (deadEffect)
            {
                deadEffect.Play(hitPoint.position);
                OnAnimationEventDie();
                return;
            }
            StartCoroutine(CheckDieAnimationOver());
        }
    }

    private IEnumerator MakeSusDamage(Turret turret)
    {
        // One BulletBuff per buffType is reused; refCnt counts the coroutines holding it, and the
        // buff returns to the pool when the last one lets go.
        var buff = _buffs.Find(x => x.type == turret.buffType);
        if (buff == null)
        {
            var go = BulletPool.share.GetBulletBuff(turret.buffType);
            if (go)
            {
                buff = go.GetComponent<BulletBuff>();
                _buffs.Add(buff);
            }
        }
        if (buff)
        {
            buff.refCnt++;
            buff.target = hitPoint;
            buff.gameObject.SetActive(true);
        }

        // Ticks once per interval until the duration runs out or the enemy dies; e.g. duration 3
        // and interval 1 tick three times, at 1, 2 and 3 seconds, each tick rolling its own crit.
        float timer = turret.Property.susDamageDt;
        var wait = new WaitForSeconds(turret.Property.susDamageInterval);
        while (!dead && timer > 0)
        {
            yield return wait;

            timer -= turret.Property.susDamageInterval;
            var isCrit = Random.Range(0f, 1f) <= turret.Property.CritRate;
            var dmg = turret.Property.GetSusDamage(this, isCrit) * GameManager.DamageMultiple;
            GetDamage(dmg, isCrit, turret);
        }
        if (buff != null)
        {
            buff.refCnt--;
            if (buff.refCnt == 0)
            {
                _buffs.Remove(buff);
                BulletPool.share.RecycleBulletBuff(buff);
            }
        }
        yield return 0;
    }

    public void MakeSlowDown(float rate, float dt, Turret turret)
    {
        StartCoroutine(SlowDown(rate, dt, turret));
    }

    private IEnumerator SlowDown(float rate, float dt, Turret turret)
    {
        var buff = _buffs.Find(x => turret != null && x.type == turret.buffType);
        if (buff == null)
        {
            var go = BulletPool.share.GetBulletBuff(turret.buffType);
            if (go)
            {
                buff = go.GetComponent<BulletBuff>();
                _buffs.Add(buff);
            }
        }
        if (buff)
        {
            buff.refCnt++;
            buff.target = hitPoint;
            buff.gameObject.SetActive(true);
        }

        // Only a stronger slow takes effect; a weaker or equal one leaves speed unchanged and
        // releases its buff reference in the same frame.
        if (rate > SlowDownRate)
        {
            // originRate is the rate in force before this slow, and this coroutine puts it back
            // when it ends.
            var originRate  = SlowDownRate;
            SlowDownRate    = rate;
            yield return new WaitForSeconds(dt);
            // A stronger slow that replaced this one puts this rate back when it ends, so the
            // earlier rate is restored only once this rate is in force again.
            yield return new WaitUntil(() => SlowDownRate == rate);
            SlowDownRate = originRate;
        }

        if (buff != null)
        {
            buff.refCnt--;
            if (buff.refCnt == 0)
            {
                _buffs.Remove(buff);
                BulletPool.share.RecycleBulletBuff(buff);
            }
        }
        yield return 0;
    }

    private IEnumerator CheckDieAnimationOver()
    {
        // Polls at the end of each frame until layer 0 is in the state named die and has played
        // once through (normalizedTime of at least 1).
        AnimatorStateInfo info;
        do
        {
            yield return new WaitForEndOfFrame();
            info = animator.GetCurrentAnimatorStateInfo(0);
        } while (!info.IsName("die") || info.normalizedTime < 1);
        
        OnAnimationEventDie();
        yield return 0;
    }

    void OnAnimationEventDie()
    {
        Destroy(gameObject);
    }
}
