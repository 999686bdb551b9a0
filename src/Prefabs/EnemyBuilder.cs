using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An enemy prefab ("Enemies/..."): the Enemy and the CharacterController that moves it on the
/// root, the animator (float Speed, bool Dead, state "die") on its "body", the hit point, and the
/// HP bar under a holder that is turned to the camera.
/// </summary>
public abstract class EnemyBuilder : PrefabBuilder
{
    /// <summary>Not Default: a turret drag casts its ray on Default, to find the plate under it.</summary>
    public const int Layer = 9;

    public static readonly AnimatorController Controller = new AnimatorController()
        .Float("Speed").Bool("Dead")
        .State("run", 1f, loop: true)
        .State("die", 1f)
        .Transition(AnimatorController.AnyState, "die", AnimatorCondition.If("Dead"));

    /// <summary>The size of the body, which sets the collider, hit point and HP bar heights.</summary>
    protected abstract float Size { get; }

    public override GameObject Build()
    {
        var root = new GameObject(Name.Substring(Name.LastIndexOf('/') + 1), typeof(CharacterController), typeof(Enemy)) { layer = Layer };
        var controller = root.GetComponent<CharacterController>();
        controller.radius = Size / 2f;
        controller.height = Size;
        controller.center = new Vector3(0f, Size / 2f, 0f);

        var enemy = root.GetComponent<Enemy>();
        enemy.animator = ViewKit.Child(root.transform, "body", Vector3.zero, typeof(Animator)).GetComponent<Animator>();
        enemy.animator.runtimeAnimatorController = Controller;
        enemy.hitPoint = ViewKit.Child(root.transform, "hitPoint", new Vector3(0f, Size / 2f, 0f)).transform;
        GameObject holder = ViewKit.Child(root.transform, "hpBarHolder", new Vector3(0f, Size + 0.3f, 0f));
        enemy.hpBar = ViewKit.Add<HpBar>(holder.transform, "hpBar");
        enemy.hpBar.bar = ViewKit.Add<Image>(enemy.hpBar.transform, "bar");
        return root;
    }
}
