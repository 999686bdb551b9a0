/*
 * Implements the RenZhe hero. The active skill only triggers an animation; its animation event
 * starts a coroutine that visits each target in turn. The passive animation event hands off to the
 * base passive. Targets come from GetAttackEnemies, using the active skill's Damage clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RenZhe : Hero
{
    public GameObject attackPrefab;

    public override void ReleaseActiveSkill()
    {
        if (attacking)
        {
            return;
        }
        attacking = true;
        animator.SetTrigger(m_HashAttack1);
        SoundManager.PlayAudioClip("Hero_skill_renzhe1");

    }

    public override void ReleasePassiveSkill()
    {
        animator.SetTrigger(m_HashAttack2);
    }

    public void OnAnimEvent(string data)
    {
        if (data.Equals(attack2))
        {
            base.ReleasePassiveSkill();
        }
        else
        {
            // Any event other than attack2 is treated as the active skill's hit.
            StartCoroutine(DoActiveSkillRoutine());
        }
    }

    IEnumerator DoActiveSkillRoutine()
    {
        // The skin stays hidden for the whole sequence; it is shown again and attacking is cleared
        // at the end.
        skinParent.SetActive(false);
        HeroSkillClips skillClip = item.activeSkill.clipsList.Find(x => x.type == HeroSkillClipsType.Damage);
        List<Enemy> enemies = GetAttackEnemies(skillClip);
        foreach (Enemy enemy in enemies)
        {
            // Each target takes 0.4 s (0.1 s before its effect plus a 0.3 s hold), so five targets
            // take about 2 s.
            yield return new WaitForSeconds(0.1f);
            if (enemy != null)
            {
                SoundManager.PlayAudioClip("Hero_skill_renzhe2");
                GameObject go = Instantiate(attackPrefab);
                go.transform.localPosition = enemy.hitPoint.position;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                // The enemy's SlowDownRate is set to 1 for the hold, and the saved value is put
                // back just before damage is applied.
                float originRate = enemy.SlowDownRate;
                enemy.SlowDownRate = 1;
                yield return new WaitForSeconds(0.3f);
                // A target destroyed during the hold is skipped too.
                if (enemy == null)
                {
                    continue;
                }
                enemy.SlowDownRate = originRate;
                AttackEnemy(enemy, skillClip);
            }
        }
        skinParent.SetActive(true);
        attacking = false;
        yield return 0;
    }
}
