/*
 * Keeps shared hero state in static members. The selected hero and hero energy are stored in user
 * data. Setting the selected hero raises SelectHeroEvent. Setting energy to 100 or more in stage
 * mode plays a sound and raises HeroSkillActiveEvent. While enabled, the instance gains energy
 * from enemy deaths and sums the permanent turret bonuses of unlocked heroes.
 */
using System;
using UnityEngine;

public class HeroManager : MonoBehaviour
{
    public static HeroManager inst;

    /// <summary>
    /// Heroes open once an instance exists and the best stage reached is at least the configured
    /// hero stage.
    /// </summary>
    public static bool IsOpened => inst != null && UserDataManager.BestStage >= GameConfig.Instance.heroStage;

    public static Action<HeroType> SelectHeroEvent = (a) => { };
    public static Action<HeroType, int> HeroChangeSkinEvent = (a, d) => { };
    public static Action HeroSkillActiveEvent = () => { };

    public static HeroType SelectedHero
    {
        get => UserDataManager.SelectedHero;
        set
        {
            UserDataManager.SelectedHero = value;
            SelectHeroEvent?.Invoke(value);
        }
    }

    public static float Mp
    {
        get => UserDataManager.HeroMp;
        set
        {
            // Setting the same energy again returns early and raises no event, but any change that
            // stays at or above 100 raises it again.
            if (value == UserDataManager.HeroMp)
            {
                return;
            }

            UserDataManager.HeroMp = value;
            if (UserDataManager.HeroMp >= 100 && GameManager.mode == GameMode.STAGE)
            {
                SoundManager.PlayAudioClip("Hero_skill_ready");
                HeroSkillActiveEvent();
            }
        }
    }

    private void Awake()
    {
        // Whichever instance wakes last becomes inst.
        inst = this;
    }

    void OnEnable()
    {
        Enemy.DeadEvent += OnEnemyDie;
    }

    private void OnDisable()
    {
        Enemy.DeadEvent -= OnEnemyDie;
    }

    private void OnEnemyDie(Enemy enemy)
    {
        if (GameManager.mode == GameMode.STAGE)
        {
            if (SelectedHero != HeroType.None)
            {
                // Energy is gained only in stage mode with a hero selected. A boss kill gives
                // 10 and a normal kill gives 1, with no upper cap applied here.
                Mp += enemy.IsBoss ? 10 : 1;
            }
        }
    }

    public void ChangeSkin(HeroType t, int idx)
    {
        HeroChangeSkinEvent?.Invoke(t, idx);
    }

    /// <summary>
    /// In stage mode only the selected hero's continued buff counts, and the first match is
    /// returned directly. In PVE mode the buffs of all unlocked heroes add up. Other modes give 0.
    /// </summary>
    public float GetFixedPropertyAddition(TurretType turretType, TurretPropertyType propertyType)
    {
        float sum = 0;
        foreach (var targetHero in ItemManager.Instance.Heroes)
        {
            if (targetHero.Unlocked)
            {
                // Only each hero's first continued passive skill is checked, and within it only
                // the first buff of the property type.
                var skillBuff = targetHero.passiveSkill.skills.Find(x => x.startMethod == HeroBuffStartMethod.Continued);
                var propertyValue = skillBuff?.buffs.Find(x => x.type == propertyType);
                if (propertyValue != null)
                {
                    if (skillBuff.scope == TurretType.None || turretType == skillBuff.scope)
                    {
                        var val = propertyValue.value.GetValue(targetHero.Lv);
                        // In PVE, two unlocked heroes giving 5 and 3 to the same property return
                        // 8.
                        if (GameManager.mode == GameMode.STAGE)
                        {
                            if (targetHero.type == SelectedHero)
                            {
                                return val;
                            }
                        }
                        else if (GameManager.mode == GameMode.PVE)
                        {
                            sum += val;
                        }
                    }
                }
            }
        }

        return sum;
    }

    public bool CanUpgrade()
    {
        foreach (var targetHero in ItemManager.Instance.Heroes)
        {
            // Returns true as soon as any hero item can upgrade; an empty hero list returns false.
            if (targetHero.CanUpgrade)
            {
                return true;
            }
        }

        return false;
    }
}
