/*
 * Controls one hero in battle or in a preview. Start finds the hero's item by type and shows its
 * saved skin. While the hero is enabled, static events for skin changes, turret shots and game
 * updates drive it. Each update adds time toward the passive skill's cooldown and raises its buff
 * through BuffStartEvent. ActiveSkillAttack filters the spawned enemies for each skill clip,
 * damages or freezes them, and then starts the active skill's buffs.
 */
using System;
using System.Linq;
using System.Timers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hero : MonoBehaviour
{
    public HeroType type;
    public List<GameObject> skins = new List<GameObject>();
    public GameObject skinParent;
    public Transform shadowTransform;
    /// <summary>
    /// Preview copies set this to false. That stops cooldown timing and turret buffs, and makes the
    /// animator use unscaled time.
    /// </summary>
    [HideInInspector] public bool InFight = true;

    public int Lv => item.Lv;
    public bool Unlocked => item.Unlocked;
    public HeroItem Data => item;

    protected HeroItem item;

    protected const string attack1 = "Attack1";
    protected const string attack2 = "Attack2";
    protected readonly int m_HashAttack1 = Animator.StringToHash(attack1);
    protected readonly int m_HashAttack2 = Animator.StringToHash(attack2);

    protected Animator animator;
    protected bool attacking;
    private float _timer;

    public static Action<Hero, HeroSkillBuff> BuffStartEvent = (a, d) => { };

    protected void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means a disabled hero, such as a hidden
        // preview copy, ignores skin, shot and update events.
        HeroManager.HeroChangeSkinEvent += SetSkin;
        Turret.ShootEvent += OnTurretShoot;
        GameManager.GameUpdateEvent += OnGameUpdate;
    }

    protected void OnDisable()
    {
        HeroManager.HeroChangeSkinEvent -= SetSkin;
        Turret.ShootEvent -= OnTurretShoot;
        GameManager.GameUpdateEvent -= OnGameUpdate;
    }

    protected void Start()
    {
        item = ItemManager.Instance.Heroes.Find(x => x.type == type);
        // Applies the saved skin once item is known; SetSkin does nothing while item is still
        // null.
        SetSkin(item.type, item.SkinIdx);
    }

    protected void Update()
    {
        // Sets the shadow to (0, -y, 0), using the hero's local height y; a local y of 2 puts it
        // at (0, -2, 0).
        shadowTransform.localPosition = Vector3.down * transform.localPosition.y;
    }

    public void OnGameUpdate()
    {
        if (item && InFight)
        {
            _timer += Time.deltaTime;
            var cdSkill = item.passiveSkill.GetCdSkill();
            // The timer keeps counting while an attack plays, so the passive skill fires on the
            // first update after the attack once the cooldown has passed. With a 5-second cooldown
            // it fires about every 5 seconds, and the timer then resets to 0.
            if (cdSkill != null && _timer >= cdSkill.cd.GetValue(item.Lv) && !attacking)
            {
                _timer = 0;
                ReleasePassiveSkill();
            }
        }
    }

    public void SetSkin(HeroType t, int idx)
    {
        if (item == null || t != item.type)
        {
            return;
        }

        for (int i = 0; i < skins.Count; i++)
        {
            var skin = skins[i].gameObject;
            // Only the skin at idx stays active. An idx outside the list hides every skin and
            // leaves animator unchanged.
            skin.SetActive(i == idx);
            if (skin.activeSelf)
            {
                animator = skin.GetComponent<Animator>();
                // Preview heroes use unscaled time so they keep animating while the game is
                // paused.
                animator.updateMode = InFight ? AnimatorUpdateMode.Normal : AnimatorUpdateMode.UnscaledTime;
            }
        }
    }

    public virtual void ReleaseActiveSkill()
    {
        if (attacking)
        {
            return;
        }

        attacking = true;
        // attacking blocks a second trigger and holds back the passive skill until it is cleared.
        animator.SetTrigger(m_HashAttack1);
    }

    public virtual void ReleasePassiveSkill()
    {
        var cdSkill = item.passiveSkill.GetCdSkill();
        StartBuff(cdSkill);
        SoundManager.PlayAudioClip("Hero_skill2");
    }

    public void StartBuff(HeroSkillBuff skill)
    {
        BuffStartEvent.Invoke(this, skill);
    }

    public void ActiveSkillAttack()
    {
        if (item)
        {
            // Works on a copy of the spawned enemies. Each clip filters what the previous clip
            // left, so a Ground clip followed by a Random clip picks only among ground enemies.
            var enemies = new List<Enemy>(GameManager.inst.spawnedEnemies);
            foreach (var skillClip in item.activeSkill.clipsList)
            {
                switch (skillClip.scope)
                {
                    case HeroSkillClipsEnemyScope.Ground:
                        enemies = enemies.Where(x => !x.isFlight).ToList();
                        break;
                    case HeroSkillClipsEnemyScope.Flight:
                        enemies = enemies.Where(x => x.isFlight).ToList();
                        break;
                    case HeroSkillClipsEnemyScope.Random:
                        var randomEnemies = new List<Enemy>();
                        var randomNum = skillClip.randomNum.GetValue(item.Lv);
                        // Picks are not removed from enemies, so the count check only guards
                        // against an empty list, and up to randomNum picks are made.
                        for (int i = 0; i < randomNum && enemies.Count > 0; i++)
                        {
                            var randomEnemy = enemies.GetRandom();
                            randomEnemies.Add(randomEnemy);
                        }

                        enemies = randomEnemies;
                        break;
                }

                for (int i = 0; i < enemies.Count; i++)
                {
                    switch (skillClip.type)
                    {
                        case HeroSkillClipsType.Kill:
                            break;
                        case HeroSkillClipsType.Damage:
                            AttackEnemy(enemies[i], skillClip);
                            break;
                        case HeroSkillClipsType.Frozen:
                            StartCoroutine(FrozenEnemy(enemies[i], skillClip));
                            break;
                    }
                }
            }

            foreach (var buff in item.activeSkill.buffs)
            {
                StartBuff(buff);
            }
        }
    }

    /// <summary>
    /// Uses the same scope filter as one clip of ActiveSkillAttack, but always starts from all
    /// spawned enemies. A null clip returns an empty list.
    /// </summary>
    public List<Enemy> GetAttackEnemies(HeroSkillClips skillClip)
    {
        if (skillClip != null)
        {
            var enemies = new List<Enemy>(GameManager.inst.spawnedEnemies);
            switch (skillClip.scope)
            {
                case HeroSkillClipsEnemyScope.Ground:
                    enemies = enemies.Where(x => !x.isFlight).ToList();
                    break;
                case HeroSkillClipsEnemyScope.Flight:
                    enemies = enemies.Where(x => x.isFlight).ToList();
                    break;
                case HeroSkillClipsEnemyScope.Random:
                    var randomEnemies = new List<Enemy>();
                    var randomNum = skillClip.randomNum.GetValue(item.Lv);
                    for (int i = 0; i < randomNum && enemies.Count > 0; i++)
                    {
                        var randomEnemy = enemies.GetRandom();
                        randomEnemies.Add(randomEnemy);
                    }

                    enemies = randomEnemies;
                    break;
            }

            return enemies;
        }

        return new List<Enemy>();
    }

    public void AttackEnemy(Enemy enemy, HeroSkillClips skillClip)
    {
        double dmg = 0;
        var skillClipDmg = skillClip.damageValue.GetValue(item.Lv);
        switch (skillClip.damageValueType)
        {
            case HeroDamageValueType.Fixed:
                dmg = skillClipDmg;
                break;
            case HeroDamageValueType.MaxHpPercent:
                // Percent types multiply by the clip value, so a value of 0.1 against a max HP of
                // 500 deals 50.
                dmg = enemy.hpBar.maxValue * skillClipDmg;
                break;
            case HeroDamageValueType.CurrentHpPercent:
                dmg = enemy.currentHp * skillClipDmg;
                break;
        }

        // Bosses take a third of the damage, so 60 becomes 20.
        enemy.HeroAttack(enemy.IsBoss ? dmg / 3 : dmg, this);
    }

    IEnumerator FrozenEnemy(Enemy enemy, HeroSkillClips skillClips)
    {
        var time = skillClips.frozenDuration.GetValue(item.Lv);
        // Stores the rate before freezing. A freeze that starts on a frozen enemy leaves the rate
        // to the earlier one, so overlapping freezes never restore the frozen value of 1.
        var originRate = enemy.SlowDownRate;
        enemy.SlowDownRate = 1;
        yield return new WaitForSeconds(time);
        if (originRate < 1)
        {
            enemy.SlowDownRate = originRate;
        }
        yield return 0;
    }

    private void OnTurretShoot(Turret turret)
    {
        if (InFight)
        {
            // Only the first passive skill triggered by shot count is used; a scope of
            // TurretType.None matches every turret.
            var buffSkill = item.passiveSkill.skills.Find(x => x.startMethod == HeroBuffStartMethod.ShootCnt);
            if (buffSkill != null)
            {
                if (buffSkill.scope == TurretType.None || buffSkill.scope == turret.Type)
                {
                    if (turret.ShootCnt >= buffSkill.shootCntStart.GetValue(item.Lv))
                    {
                        turret.StartHeroBuff(this, buffSkill);
                    }
                }
            }
        }
    }
}
