/*
 * A tower that stands on a plate and, while that plate is a slot, counts down a shot timer,
 * targets the first live enemy within half its DetectRange, turns its body toward it and fires by
 * triggering the attack animation. The bullet itself is placed in OnShootEvent, which
 * TurretAnimEvents calls from an animation event, or which Shoot calls at once for lightning,
 * laser and nuclear bullets. Mouse handlers let the player drag it onto another plate to move,
 * swap or merge with an equal turret, or onto the recycle plate to remove it. Its stats live in a
 * TurretProperty built by InitWithItem, which must run before any handler reads Property.
 */
using System;
using System.Collections;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

/// <summary>
/// The collider is what lets Unity deliver the OnMouseDown, OnMouseDrag and OnMouseUp calls below.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class Turret : MonoBehaviour
{
    /// <summary>
    /// Shared by all turrets. OnMouseDown sets it and both mouse-down and mouse-up clear it, so at
    /// most one turret is held at a time; TurretMergePlate reads it to decide on its merge
    /// highlight.
    /// </summary>
    public static Turret currentDragging;

    [HideInInspector] public GameObject turretStar;

    /// <summary>
    /// The plate under the pointer during a drag. It gets OnTurretDragIn on each drag frame it
    /// stays under the pointer, and OnTurretDragOut when the pointer leaves it or the turret is
    /// released.
    /// </summary>
    private TurretPlate _tempPlate;
    /// <summary>
    /// Seconds left until the next shot. TurretUpdate lowers it to 0 and Attacking sets it back to
    /// 10 / ShootSpeed.
    /// </summary>
    private float       _timer;
    /// <summary>
    /// True while the drag raycast hits an object tagged RecyclePlate.
    /// </summary>
    private bool        _recycle;
    /// <summary>
    /// Becomes the enemy's transform once a target is found, and null when a target is lost while
    /// aiming anywhere but the spawn point.
    /// </summary>
    private Transform   _towards; // Towards Spawn point default
    /// <summary>
    /// Created on the first hero buff and reused by later ones.
    /// </summary>
    private GameObject  _buffEffect;
    private int         _star;
    private int         _lv;
    /// <summary>
    /// How many running hero buffs have set the final damage factor; the factor goes back to 1 only
    /// when this drops to 0.
    /// </summary>
    private int         _finalFactorBuffs;
    
    /// <summary>
    /// Hashed once, so trigger and float calls don't hash the string on every use.
    /// </summary>
    private readonly int m_HashAttack    = Animator.StringToHash("Attack");
    private readonly int m_HashStand     = Animator.StringToHash("Stand");
    private readonly int m_HashIdle      = Animator.StringToHash("Idle");
    private readonly int m_HashShootSpeed= Animator.StringToHash("ShootSpeed");

    public GameObject lvBg;
    public Text       lvText;
    public Animator   animator;
    public Transform  body;
    public Transform  shootPoint;
    public GameObject attackEffect;
    public BulletType bulletType;

    public bool continuousAttack;

    [LabelText("Buff类型")] public BulletBuffType buffType;

    [HideInInspector] public Enemy      targetEnemy;
    [HideInInspector] public BulletBase bullet;

    public int Star
    {
        // In STAGE mode the stored value is ignored and the item's level is used; in other modes
        // _star is returned, which InitWithItem fills in PVE mode.
        get => GameManager.mode == GameMode.STAGE ? TurretData.Lv : _star;
        set => _star = value;
    }

    public int Lv
    {
        get => _lv;
        // In STAGE mode the level is also written to the parent plate's save data, so ParentPlate
        // must be set before Lv is assigned there.
        set
        {
            _lv = value;
            if (lvText != null)
            {
                lvText.text = Lv.ToString();
            }

            if (GameManager.mode == GameMode.STAGE)
                ParentPlate.SaveData.lv = _lv;
        }
    }

    public TurretItem TurretData { get; private set; }

    /// <summary>
    /// Incremented by every OnShootEvent; a hero buff that ends on a shot count sets it back to 0.
    /// </summary>
    public int                 ShootCnt       { get; private set; }
    /// <summary>
    /// Searches test against half this value, so it acts as a diameter: a ShootDistance of 10
    /// reaches enemies less than 5 units away horizontally.
    /// </summary>
    public float               DetectRange    => Property.ShootDistance;
    /// <summary>
    /// False while animator layer 0 is in the "stand" state; TurretUpdate neither aims nor fires
    /// until that state is left.
    /// </summary>
    public bool                IsReady        => !animator.GetCurrentAnimatorStateInfo(0).IsName("stand");
    public bool                IsDragging     { get; set; }
    public bool                AutoMerging    { get; set; }
    public bool                IsAttacking    { get; set; }
    public TurretProperty      Property       { get; private set; }
    public TurretType          Type           => TurretData.type;
    public TurretPlate         ParentPlate    { get; set; }
    /// <summary>
    /// Applied after the look rotation in TurretUpdate; the default turns the body -90 degrees
    /// about X.
    /// </summary>
    public Vector3             rotateOffset   = new Vector3(-90, 0, 0);
    /// <summary>
    /// These events are static, so one subscription hears every turret; each starts as an empty
    /// delegate.
    /// </summary>
    public static Action       MergeEvent          = () => { };
    public static Action<bool> ChangeLocationEvent = a => { };
    public static Action<Turret> RecycleEvent = a => { };
    public static Action<Turret> ShootEvent = a => { };

    private void OnEnable()
    {
        // Subscribed on enable and removed on disable, so inactive or destroyed turrets no longer
        // get these static events.
        GameManager.StartEvent                += OnStartEvent;
        TechManager.PageDataUpdateEvent       += OnTechChange;
        PVEModeController.BuffSelectEvent     += OnPveSelectBuff;
        Hero.BuffStartEvent                   += OnHeroBuffStart;
    }

    private void OnDisable()
    {
        GameManager.StartEvent                -= OnStartEvent;
        TechManager.PageDataUpdateEvent       -= OnTechChange;
        PVEModeController.BuffSelectEvent     -= OnPveSelectBuff;
        Hero.BuffStartEvent                   -= OnHeroBuffStart;
    }

    private void OnStartEvent()
    {
        _towards = GameManager.inst.SpawnPoint;
        Property.Reset();
    }

    private void OnTechChange()
    {
        Property.Reset();
    }

    /// <summary>
    /// Each entry adds its value to the matching property addition, and kinds not listed are
    /// skipped; nothing here takes an addition away again.
    /// </summary>
    private void OnPveSelectBuff(PVEBuff buff)
    {
        foreach(var propertyValue in buff.propertyValues)
        {
            switch (propertyValue.property)
            {
                case PVEBuffProperty.TurretShootSpeed:
                    Property.AddAddition(TurretPropertyType.ShootSpeed, propertyValue.value);
                    break;
                case PVEBuffProperty.TurretDamage:
                    Property.AddAddition(TurretPropertyType.Damage, propertyValue.value);
                    break;
                case PVEBuffProperty.TurretDamageForGroundUnit:
                    Property.AddAddition(TurretPropertyType.DamageForGround, propertyValue.value);
                    break;
                case PVEBuffProperty.TurretDamageForPlaneUnit:
                    Property.AddAddition(TurretPropertyType.DamageForFlight, propertyValue.value);
                    break;
                default:
                    break;
            }
        }

    }
    
    private void OnHeroBuffStart(Hero hero, HeroSkillBuff buff)
    {
        // Hero buffs reach only turrets on a slot plate, and only when the buff's scope is None
        // (any type) or this turret's type.
        if (ParentPlate.IsSlot)
        {
            if (buff.scope == TurretType.None || buff.scope == Type)
            {
                StartHeroBuff(hero, buff);
            }
        }
    }

    private void Start()
    {
        _towards    = GameManager.inst.SpawnPoint;
        // The turret must already be a child of a TurretPlate when Start runs, because the parent
        // plate is read from the transform parent here.
        ParentPlate = transform.parent.GetComponent<TurretPlate>();

        if (animator != null)
        {
            animator.updateMode   = AnimatorUpdateMode.UnscaledTime;
            animator.cullingMode  = AnimatorCullingMode.CullUpdateTransforms;
            // Adds the relay that forwards the animation event named OnShootEvent from the
            // animator's object back to this turret.
            animator.gameObject.AddComponent<TurretAnimEvents>().SetListener(this);
            animator.SetTrigger(m_HashStand);
        }

    }

    /// <summary>
    /// In PVE mode the star level comes from the controller's TurretStars entry with the item's
    /// rarity. PVE run bonuses are then added as flat additions on top of the new TurretProperty.
    /// </summary>
    public void InitWithItem(TurretItem item)
    {
        TurretData = item;
        if (GameManager.mode == GameMode.PVE)
        {
            Star = PVEModeController.inst.TurretStars
                .Find(x => x.rarity == item.rarity).lv;
        }

        Property = new TurretProperty(this);
        if (GameManager.mode == GameMode.PVE && PVEModeController.inst)
        {
            Property.AddAddition(TurretPropertyType.ShootSpeed  , PVEModeController.inst.pv.tSpeed);
            Property.AddAddition(TurretPropertyType.Damage      , PVEModeController.inst.pv.tDamage);
            Property.AddAddition(TurretPropertyType.DamageForGround, PVEModeController.inst.pv.tGroundDamage);
            Property.AddAddition(TurretPropertyType.DamageForFlight, PVEModeController.inst.pv.tPlaneDamage);
        }
    }

    public bool Equal(Turret t)
    {
        // Two turrets can merge only when both type and level match; Star is not compared, and
        // null never matches.
        return t != null && Lv == t.Lv && Type == t.Type;
    }

    /// <summary>
    /// Not a Unity message: it runs only when other code calls it, and does nothing without an
    /// animator.
    /// </summary>
    public void TurretUpdate()
    {
        if (animator == null) return;

        // While a STAGE guide runs, the animator plays on unscaled time so it does not depend on
        // Time.timeScale.
        animator.updateMode = GameManager.mode == GameMode.STAGE && GuideManager.inst.Guiding ?
            AnimatorUpdateMode.UnscaledTime :
            AnimatorUpdateMode.Normal;

        var animatorState = animator.GetCurrentAnimatorStateInfo(0);
        
        // A target lost in the middle of an attack sends the animator back to idle.
        if (targetEnemy == null && animatorState.IsName("attack"))
        {
            animator.SetTrigger(m_HashIdle);
        }
        
        if (ParentPlate != null && ParentPlate.IsSlot && IsReady && !IsDragging)
        {
            // The shot timer runs on scaled time and only while the turret is ready, on a slot and
            // not dragged.
            _timer = Mathf.MoveTowards(_timer, 0, Time.deltaTime);
            // Y is flattened to the turret's height, so only the horizontal distance counts. A new
            // search runs when the target is missing, dead, inactive or beyond half the range.
            if (targetEnemy == null || targetEnemy.dead || Vector3.Distance(transform.position,
                        new Vector3(targetEnemy.transform.position.x, transform.position.y,
                            targetEnemy.transform.position.z)) > DetectRange / 2 ||
                !targetEnemy.gameObject.activeInHierarchy)
            {
                SearchTarget();
            }

            if (body && _towards)
            {
                var direction = _towards.position;
                direction.y = body.position.y;
                direction -= body.position; // Vector direction
                // Turn speed in degrees per second: 200 while aiming at the spawn point, 1000
                // while aiming at anything else.
                var speed = _towards == GameManager.inst.SpawnPoint ? 200 : 1000;
                var q = Quaternion.LookRotation(direction) * Quaternion.Euler(rotateOffset);
                body.rotation = Quaternion.RotateTowards(body.rotation, q, Time.deltaTime * speed);
                // A shot is taken only once the body is within 1 degree of the aim rotation. At
                // 1000 degrees per second and 60 frames it turns about 16.7 degrees per frame, so
                // a 90 degree turn takes about 6 frames.
                if (Mathf.Abs(Quaternion.Angle(q, body.rotation)) < 1f)
                {
                    Attacking();
                }
            }
            else
            {
                // With no body or no aim point the turret fires without turning; Attacking still
                // returns at once when there is no target.
                Attacking();
            }
        }
    }

    private void OnMouseDown()
    {
        // A turret that is being auto-merged can't be picked up.
        if (AutoMerging) return;

        currentDragging = null;
        // While a dialog is open, the click snaps the turret back and starts no drag.
        if (DialogManager.Inst.Showing)
        {
            transform.localPosition = Vector3.zero;
            return;
        }

        currentDragging = this;

        IsDragging   = true;
        // The target is dropped so the turret stops aiming while it is held.
        targetEnemy = null;
        SoundManager.PlayAudioClip("turretPull");
    }

    private void OnMouseUp()
    {
        currentDragging = null;
        if (DialogManager.Inst.Showing)
        {
            // A dialog opened during the drag: the drag ends here, with no move, so the turret
            // fires again and the plate under it loses its highlight.
            IsDragging = false;
            if (_tempPlate != null)
            {
                _tempPlate.OnTurretDragOut(this);
                _tempPlate = null;
            }
            transform.localPosition = Vector3.zero;
            return;
        }

        IsDragging = false;
        // Any release clears the highlight on the plate under the pointer, even if the drop is
        // refused below.
        if (_tempPlate != null)
        {
            _tempPlate.OnTurretDragOut(this);
        }

        // A drop counts only on a different plate that is not locked: an empty plate takes the
        // turret, an equal turret merges with it, and any other turret swaps places with it.
        if (_tempPlate != null && _tempPlate != ParentPlate && !_tempPlate.IsLocked)
        {
            SoundManager.PlayAudioClip("turretPut");
            if (_tempPlate.Target == null)
            {
                SetPlate(_tempPlate);
            }
            else
            {
                if (Equal(_tempPlate.Target))
                {
                    // The dropped turret is removed and the one on the plate levels up. Destroy
                    // takes effect at the end of the frame, so the following line still runs.
                    ParentPlate.Target = null;
                    Destroy(gameObject);
                    _tempPlate.Target.TowerMerge();
                }
                else
                {
                    // Swap: the other turret moves first. With isExchange set, neither call clears
                    // the plate the other has just taken. If the other one is refused (the guide
                    // keeps it out of a slot), this one snaps back instead.
                    _tempPlate.Target.SetPlate(ParentPlate, true);
                    if (ParentPlate.Target != this)
                    {
                        SetPlate(_tempPlate, true);
                    }
                    else
                    {
                        transform.localPosition = Vector3.zero;
                    }
                }
            }

            _tempPlate = null;
        }
        else
        {
            // Dropped off any valid plate: it is recycled when over the recycle plate, and
            // otherwise snapped back to its own plate.
            if (_recycle)
            {
                Recycle();
                _recycle = false;
                GameManager.inst.recyclePlate.effect1.SetActive(_recycle);
            }
            else
            {
                transform.localPosition = Vector3.zero;
            }
        }
    }

    private void OnMouseDrag()
    {
        if (DialogManager.Inst.Showing)
        {
            transform.localPosition = Vector3.zero;
            return;
        }
        
        if (!IsDragging) return;
        // Casts against layer mask 1, which is the Default layer only, up to 1000 units, and lifts
        // the turret 0.1 above the hit point. When the ray misses, the last plate and recycle
        // state are kept.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, 1000, 1))
        {
            transform.position = hit.point + new Vector3(0, 0.1f, 0);
            if (hit.transform.gameObject.CompareTag("TurretPlate"))
            {
                var plate = hit.transform.GetComponent<TurretPlate>();
                // Drag-out is sent only when the pointer moves to a different plate; drag-in is
                // sent on every frame over a plate.
                if (plate != _tempPlate)
                {
                    if (_tempPlate != null)
                    {
                        _tempPlate.OnTurretDragOut(this);
                    }

                    _tempPlate = plate;
                }

                if (_tempPlate != null)
                {
                    _tempPlate.OnTurretDragIn(this);
                }
            }
            else
            {
                if (_tempPlate != null)
                {
                    _tempPlate.OnTurretDragOut(this);
                }

                _tempPlate = null;
            }

            // Set from the tag of the object hit on each frame, and the recycle plate is told so
            // it can show its state.
            _recycle = hit.transform.gameObject.CompareTag("RecyclePlate");
            GameManager.inst.recyclePlate.DragIn(_recycle);
        }
    }

    // Merge this and matched target tower
    public void TowerMerge()
    {
        // Runs on the turret that stays: it gains one level, plays stand only when it sits on a
        // non-slot plate, and then raises MergeEvent and the plate's merge effect.
        SoundManager.PlayAudioClip("turretMerge");
        Lv++;
        if (!ParentPlate.IsSlot && animator != null)
        {
            animator.SetTrigger(m_HashStand);
        }

        MergeEvent?.Invoke();
        ParentPlate.ShowMergeEffect();
    }

    private void Recycle()
    {
        // In STAGE mode recycling is not allowed before recyclePlateStage, and the turret returns
        // to its plate.
        if (GameManager.mode == GameMode.STAGE &&
            UserDataManager.CurrentStage < GameConfig.Instance.recyclePlateStage)
        {
            transform.localPosition = Vector3.zero;
            return;
        }

        // The plate is freed at once, but the object is only destroyed after the 0.1 s shrink
        // ends; RecycleEvent fires while the turret still exists.
        ParentPlate.Target = null;
        transform.DOScale(0, 0.1f).OnComplete(() => { Destroy(gameObject); }).SetAutoKill(true);
        RecycleEvent?.Invoke(this);
        GameManager.inst.recyclePlate.effect2.SetActive(true);
        SoundManager.PlayAudioClip("DelTurretFinish");
    }

    public void SetPlate(TurretPlate plate, bool isExchange = false)
    {
        targetEnemy = null;
        // During the Merge1 guide, before step 8, no turret may be moved onto a slot plate; it
        // snaps back and a tip is shown.
        if (GameManager.mode == GameMode.STAGE && plate.IsSlot && GuideManager.inst.GuideType == GuideType.Merge1 &&
            GuideManager.inst.GuideStep < 8)
        {
            transform.localPosition = Vector3.zero;
            TipManager.GetInst().ShowTip("请跟随引导操作！");
            return;
        }

        // Dropping onto the plate it already sits on just snaps the turret back.
        if (ParentPlate == plate || (GameManager.mode == GameMode.STAGE && plate.IsSlot &&
                                     GuideManager.inst.GuideType == GuideType.Merge1 && GuideManager.inst.GuideStep < 8))
        {
            transform.localPosition = Vector3.zero;
            return;
        }

        // During a swap the old plate is left alone, because the partner turret has already taken
        // it.
        if (!isExchange)
        {
            ParentPlate.Target = null;
        }

        ParentPlate = plate;

        plate.Target = this;
        transform.SetParent(plate.transform);
        transform.localPosition = Vector3.zero;
        // On a non-slot plate the body's rotation is set back to zero.
        if (!plate.IsSlot && body != null)
        {
            body.localEulerAngles = Vector3.zero;
        }

        if (animator != null)
        {
            animator.SetTrigger(m_HashStand);
        }

        // Listeners learn whether the turret now sits on a slot plate.
        ChangeLocationEvent?.Invoke(plate.IsSlot);
    }

    /// <summary>
    /// Takes the first enemy in spawn-list order that is alive, active and within half the range,
    /// not the nearest one.
    /// </summary>
    private void SearchTarget()
    {
        targetEnemy = null;
        foreach (var enemy in GameManager.inst.spawnedEnemies)
        {
            var enemyPosition = new Vector3(enemy.transform.position.x, transform.position.y, enemy.transform.position.z);

            if (!enemy.dead && Vector3.Distance(transform.position, enemyPosition) < DetectRange / 2 &&
                enemy.gameObject.activeInHierarchy)
            {
                targetEnemy = enemy;
                _towards    = targetEnemy.transform;
                break;
            }
        }

        if (targetEnemy == null)
        {
            // With no target the turret keeps facing the spawn point if it already was; otherwise
            // _towards is cleared and the body stops turning.
            if (_towards != GameManager.inst.SpawnPoint)
            {
                _towards = null;
            }
        }
    }

    /// <summary>
    /// Returns the length in seconds of the first clip named "attack" in the animator's controller,
    /// or 0 when there is no animator, no controller or no such clip.
    /// </summary>
    private float GetAttackLength()
    {
        string name = "attack";
        if (null == animator || string.IsNullOrEmpty(name) || null == animator.runtimeAnimatorController)
        {
            return 0;
        }

        var clips = animator.runtimeAnimatorController.animationClips;
        if (clips == null || clips.Length == 0)
        {
            return 0;
        }

        for (int i = 0, il = clips.Length; i < il; i++)
        {
            AnimationClip clip = clips[i];
            if (null != clip && clip.name == name)
            {
                return clip.length;
            }
        }

        return 0;
    }

    /// <summary>
    /// Takes the larger of the clip's own rate (1 / length) and the shot rate (ShootSpeed / 10) and
    /// returns its inverse. A 0.5 s clip gives rate 2; with ShootSpeed 10 (rate 1) the result is
    /// 0.5 s, and with ShootSpeed 40 (rate 4) it is 0.25 s. A clip length of 0 makes the rate
    /// infinite and the result 0.
    /// </summary>
    public float GetAttackDuration()
    {
        float skillLength =  1.0f / GetAttackLength();
        float skillSpeed = (this.Property.ShootSpeed / 10);
        float skillSpeedNormal = skillSpeed < skillLength ? 
            skillLength : skillSpeed;

        return 1.0f / skillSpeedNormal;
    }

    private void Attacking()
    {
        if (targetEnemy == null) return;
        // MoveTowards stops the timer at exactly 0, so this test is reached. With ShootSpeed 20
        // the next shot comes 0.5 s later.
        if (_timer == 0)
        {
            _timer = 10 / Property.ShootSpeed;
            Shoot();
        }
    }

    private void Shoot()
    {
        IsAttacking = true;
        float skillLength =  1.0f / GetAttackLength();
        float skillSpeed = (this.Property.ShootSpeed / 10);
        float skillSpeedNormal = skillSpeed < skillLength ? 
            skillLength : skillSpeed;

        // The animation speed is length × rate, which makes the clip last one shot interval when
        // shots are fast. With a 0.5 s clip and ShootSpeed 40, the rate is 4, the speed is 2 and
        // the clip plays in 0.25 s, matching the 10 / 40 timer; slower shots keep a speed of 1.
        animator.SetFloat(m_HashShootSpeed, GetAttackLength() * skillSpeedNormal);
        animator.SetTrigger(m_HashAttack);
        
        if (attackEffect != null)
        {
            attackEffect.SetActive(true);
        }

        // These bullet types are placed at once, without waiting for the animation event.
        if (bulletType == BulletType.Lightning || bulletType == BulletType.Lase || bulletType == BulletType.NuclearBomb)
        {
            OnShootEvent();
        }
    }

    public void OnShootEvent()
    {
        if (targetEnemy && !targetEnemy.dead)
        {
            // && binds before ||: a new bullet comes from the pool when none is cached, or when
            // the cached one is active and now belongs to another turret. An inactive cached
            // bullet is used again.
            if (bullet == null || bullet.gameObject.activeInHierarchy &&
                bullet.turret !=
                this)
            {
                bullet = BulletPool.share.GetBullet(bulletType);
            }

            if (bullet != null)
            {
                bullet.turret                = this;
                bullet.target                = targetEnemy;
                bullet.transform.position    = shootPoint.position;
                bullet.gameObject.SetActive(true);

                // With continuousAttack the bullet deals its damage as soon as it is placed.
                if (continuousAttack)
                {
                    bullet.MakeDamage();
                }
            }
        }

        // The shot is counted and ShootEvent is raised even when there was no live target to hit.
        ShootCnt++;
        ShootEvent?.Invoke(this);
        IsAttacking = false;
    }

    public void StartHeroBuff(Hero hero, HeroSkillBuff buff)
    {
        // The buff runs as a coroutine on this turret, so its end and removal happen in later
        // frames.
        StartCoroutine(DoStartBuffRoutine(hero, buff));
    }

    private IEnumerator DoStartBuffRoutine(Hero hero, HeroSkillBuff buff)
    {
        if (_buffEffect)
        {
            _buffEffect.SetActive(true);
        }
        else
        {
            // The effect prefab comes from the TurretManager type data for this turret's type and
            // is attached as a child.
            _buffEffect = Instantiate(TurretManager.Instance.typeDatas.Find(x => x.type == Type).buffEffect,
                transform);
            _buffEffect.transform.localPosition = Vector3.zero;
            _buffEffect.transform.localScale    = Vector3.one;
            _buffEffect.transform.localRotation = Quaternion.identity;
        }

        foreach (var buffValue in buff.buffs)
        {
            if (buffValue.type != TurretPropertyType.FinalDamageFactor)
            {
                // Values are read at the hero's level and added as additions; the same amounts are
                // subtracted when the buff ends.
                Property.AddAddition(buffValue.type, buffValue.value.GetValue(hero.Lv));
            }
            else
            {
                // The final damage factor is overwritten, not added to, and is set back to 1 when
                // the last running buff with it ends, so buffs that overlap do not stack it.
                Property.finalDamageFactor = buffValue.value.GetValue(hero.Lv);
                _finalFactorBuffs++;
            }
        }


        // Duration buffs wait for their time and shot-count buffs wait for their count; any other
        // end method removes the buff in the same frame.
        if (buff.endMethod == HeroBuffEndMethod.Duration)
        {
            yield return new WaitForSeconds(buff.duration.GetValue(hero.Lv));
        }

        if (buff.endMethod == HeroBuffEndMethod.ShootCnt)
        {
            ShootCnt = 0;
            // The counter is checked every frame against the exact count for the hero's level,
            // then cleared again once the wait ends.
            yield return new WaitUntil(() => buff.shootCntEnd.GetValue(hero.Lv) == ShootCnt);
            ShootCnt = 0;
        }

        if (_buffEffect)
        {
            _buffEffect.SetActive(false);
        }

        foreach (var buffValue in buff.buffs)
        {
            if (buffValue.type != TurretPropertyType.FinalDamageFactor)
            {
                Property.AddAddition(buffValue.type, -buffValue.value.GetValue(hero.Lv));
            }
            else if (--_finalFactorBuffs == 0)
            {
                Property.finalDamageFactor = 1;
            }
        }

        yield return 0;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        
        // Draws a green editor line from a turret on a slot to its target's hit point.
        if ( targetEnemy != null && ParentPlate.IsSlot)
        {
            Gizmos.DrawLine(transform.position, targetEnemy.hitPoint.position);
        }
    }
}
