/*
 * Implements the WangZhaoJun hero. The active skill plays its animation and places one reused
 * effect on the first spawned enemy. The animation event then clears attacking and applies the
 * damage.
 */
using UnityEngine;

public class WangZhaoJun : Hero
{
    public GameObject effectPrefab;
    private GameObject _effect;

    public override void ReleaseActiveSkill()
    {
        if (attacking)
        {
            return;
        }
        SoundManager.PlayAudioClip("Hero_skill_WZJ");
        attacking = true;
        animator.SetTrigger(m_HashAttack1);
        // The effect is created on the first cast and reused on later ones.
        if (_effect == null)
        {
            _effect = Instantiate(effectPrefab);
            _effect.transform.localScale = Vector3.one;
            _effect.transform.rotation = Quaternion.identity;
        }
        var list = GameManager.inst.spawnedEnemies;
        // With no enemies spawned, the effect goes to the world origin.
        _effect.transform.position = list.Count > 0 ? list[0].transform.position : Vector3.zero;
        _effect.SetActive(true);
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
            ReleaseSkill();
        }
    }
    private void ReleaseSkill()
    {
        attacking = false;
        ActiveSkillAttack();
    }
}
