/*
 * Implements the ZhaoYun hero. Activation goes through the base hero class. The active animation
 * event clears attacking, places a reused effect on the first spawned enemy (or the world origin
 * if there is none), and applies damage.
 */
using UnityEngine;

public class ZhaoYun : Hero
{
    public GameObject effectPrefab;
    private GameObject _effect;

    public override void ReleasePassiveSkill()
    {
        animator.SetTrigger(m_HashAttack2);
    }

    public override void ReleaseActiveSkill()
    {
        base.ReleaseActiveSkill();
        SoundManager.PlayAudioClip("Hero_skill_zhaoyun");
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
        // Created on first use only, then moved and re-enabled on each cast.
        if (_effect == null) {
            _effect = Instantiate(effectPrefab);
            _effect.transform.localScale = Vector3.one;
            _effect.transform.rotation = Quaternion.identity;
        }
        var list = GameManager.inst.spawnedEnemies;
        _effect.transform.position = list.Count > 0 ? list[0].transform.position : Vector3.zero;
        _effect.SetActive(true);
        ActiveSkillAttack();
    }
}
