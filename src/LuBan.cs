/*
 * Implements the LuBan hero's skills with DOTween. The active skill flies the hero along the
 * level's flight path, drops copies of a prefab on the ground as it goes, and deals damage when
 * the path ends. The passive skill plays an animation whose event launches a jump effect before
 * handing off to the base passive.
 */
using DG.Tweening;
using UnityEngine;

public class LuBan : Hero
{
    public GameObject trail;
    public GameObject activeSkillPrefab;
    public GameObject effect1;
    public ParticleSystem effect2;

    public override void ReleaseActiveSkill()
    {
        // attacking blocks a second release until the path tween completes and clears it.
        if (attacking)
        {
            return;
        }
        SoundManager.PlayAudioClip("Hero_skill_luban1");
        attacking = true;
        trail.SetActive(true);
        float timer = 0;
        var routes = GameManager.inst.flyPath;
        // A two-second linear Catmull-Rom tween through the flyPath waypoints. SetOptions closes
        // the path back to its start and locks rotation on the X axis; SetLookAt turns the hero
        // toward a point just ahead on the path.
        transform.DOPath(routes.wps.ToArray(), 2f, PathType.CatmullRom, PathMode.Full3D, 5, Color.green).SetEase(
            Ease.Linear)
        .SetOptions(true, AxisConstraint.None, AxisConstraint.X)
        .SetLookAt(0.001f)
        .OnUpdate(() =>
        {
            // Unscaled time drives the spawn cadence, so a prefab is dropped at ground level (y =
            // 0) roughly every 0.2 s of real time.
            timer += Time.unscaledDeltaTime;
            if (timer < 0.2f)
            {
                return;
            }
            timer = 0;
            GameObject go = Instantiate(activeSkillPrefab);
            go.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
            go.transform.localScale = Vector3.one;
            go.transform.rotation = Quaternion.identity;
            go.SetActive(true);
            SoundManager.PlayAudioClip("Hero_skill_luban2");
       
        }).OnComplete(() =>
        {
            attacking = false;
            trail.SetActive(false);
            ActiveSkillAttack();
        }).SetAutoKill();
    }
    public override void ReleasePassiveSkill()
    {
        animator.SetTrigger(m_HashAttack2);
    }

    public void OnAnimEvent(string data)
    {
        if (data.Equals(attack2))
        {
            effect1.transform.localPosition = Vector3.zero;
            effect1.SetActive(true);
            // The effect starts from its parent's origin and DOJump carries it to the world point
            // (0, 8, 0) in one 1-second arc of power 9. On landing, effect2 is detached and played
            // there before the base passive runs.
            effect1.transform.DOJump(new Vector3(0, 8, 0), 9, 1, 1f).SetEase(Ease.Linear).OnComplete(()=>
            {
                effect1.gameObject.SetActive(false);
                effect2.transform.SetParent(null);
                effect2.transform.position = new Vector3(0, 8, 0);
                effect2.gameObject.SetActive(true);
                effect2.Play();
                base.ReleasePassiveSkill();

            });
        }
    }
}
