using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A turret prefab, named after its item ("Turrets/Type_1_Common"): the Turret with its collider on
/// the root, a turning "body" with the animator (its "attack" clip sends OnShootEvent) and the
/// shoot point, and the level label.
/// </summary>
public abstract class TurretBuilder : PrefabBuilder
{
    /// <summary>Not Default: a turret drag casts its ray on Default, to find the plate under it.</summary>
    public const int Layer = 8;

    public static readonly AnimatorController Controller = new AnimatorController()
        .Trigger("Attack").Trigger("Stand").Trigger("Idle").Float("ShootSpeed", 1f)
        .State("idle", 1f, loop: true)
        .State("stand", 0.5f)
        .State("attack", 0.5f, speedParameter: "ShootSpeed").Event(0.25f, "OnShootEvent")
        .Transition(AnimatorController.AnyState, "attack", AnimatorCondition.If("Attack"))
        .Transition(AnimatorController.AnyState, "stand", AnimatorCondition.If("Stand"))
        .Transition(AnimatorController.AnyState, "idle", AnimatorCondition.If("Idle"))
        .Transition("stand", "idle")
        .Transition("attack", "idle");

    protected abstract BulletType Bullet { get; }

    /// <summary>Whether each shot also deals its damage at once (the bullet only follows the target).</summary>
    protected virtual bool ContinuousAttack => false;

    /// <summary>The status a hit puts on an enemy (burning, poison or slow) and the death effect it gives.</summary>
    protected virtual BulletBuffType Buff => BulletBuffType.None;

    public override GameObject Build()
    {
        var root = new GameObject("Turret", typeof(BoxCollider), typeof(Turret)) { layer = Layer };
        var collider = root.GetComponent<BoxCollider>();
        collider.center = new Vector3(0f, 0.5f, 0f);
        collider.size = new Vector3(1.6f, 1f, 1.6f);

        var turret = root.GetComponent<Turret>();
        turret.bulletType = Bullet;
        turret.continuousAttack = ContinuousAttack;
        turret.buffType = Buff;
        turret.rotateOffset = Vector3.zero;
        turret.body = ViewKit.Child(root.transform, "body", new Vector3(0f, 0.3f, 0f)).transform;
        turret.animator = turret.body.gameObject.AddComponent<Animator>();
        turret.animator.runtimeAnimatorController = Controller;
        turret.shootPoint = ViewKit.Child(turret.body, "shootPoint", new Vector3(0f, 0.4f, 0.6f)).transform;
        turret.lvBg = ViewKit.Ui(root.transform, "lvBg", typeof(Image));
        turret.lvBg.transform.localPosition = new Vector3(0f, 1.2f, 0f);
        turret.lvText = ViewKit.Label(turret.lvBg.transform, "lvText", "1");
        return root;
    }
}
