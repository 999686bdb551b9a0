using UnityEngine;

/// <summary>
/// The hero ZhaoYun ("Heroes/ZhaoYun"): two skins, each with the hero animator (Attack1 for the
/// active skill, Attack2 for the passive, both ending in an OnAnimEvent carrying their name) and an
/// AnimEvent that hands the event to the hero; the shadow, and the skill effect it places.
/// </summary>
public class ZhaoYunBuilder : PrefabBuilder
{
    public static readonly AnimatorController Controller = new AnimatorController()
        .Trigger("Attack1").Trigger("Attack2")
        .State("idle", 1f, loop: true)
        .State("attack1", 1f).Event(0.5f, "OnAnimEvent", "Attack1")
        .State("attack2", 1f).Event(0.5f, "OnAnimEvent", "Attack2")
        .Transition(AnimatorController.AnyState, "attack1", AnimatorCondition.If("Attack1"))
        .Transition(AnimatorController.AnyState, "attack2", AnimatorCondition.If("Attack2"))
        .Transition("attack1", "idle")
        .Transition("attack2", "idle");

    public override string Name => "Heroes/ZhaoYun";

    public override GameObject Build()
    {
        var root = new GameObject("ZhaoYun");
        var hero = root.AddComponent<ZhaoYun>();
        hero.type = HeroType.Type_1;
        hero.skinParent = ViewKit.Child(root.transform, "skinParent", Vector3.zero);
        foreach (string skin in new[] { "skin1", "skin2" })
        {
            GameObject go = ViewKit.Child(hero.skinParent.transform, skin, Vector3.zero);
            go.AddComponent<Animator>().runtimeAnimatorController = Controller;
            go.AddComponent<AnimEvent>().animEvent = new AnimEvent.OnStringEvent();
            go.GetComponent<AnimEvent>().animEvent.AddListener(hero.OnAnimEvent);
            hero.skins.Add(go);
        }
        hero.shadowTransform = ViewKit.Child(root.transform, "shadowTransform", Vector3.zero).transform;
        hero.effectPrefab = ViewKit.Child(root.transform, "effectPrefab", Vector3.zero);
        hero.effectPrefab.SetActive(false);
        return root;
    }
}
