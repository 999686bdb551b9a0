using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A chapter's map scene (its name is the chapter's map): the camera looking down on the board,
/// the GameManager with the merge plates, the battle slots, the recycle plate and the enemies' way,
/// the hero plate and the bullet pool. The maps differ only in their way.
/// </summary>
public abstract class MapBuilder : SceneBuilder
{
    private static readonly AnimatorController WarningController = new AnimatorController()
        .Trigger("Play")
        .State("idle", 1f, loop: true)
        .State("play", 0.5f)
        .Transition(AnimatorController.AnyState, "play", AnimatorCondition.If("Play"))
        .Transition("play", "idle");

    /// <summary>The enemies' way: the spawn point first, the end (with the key) last.</summary>
    protected abstract Vector3[] WayPoints { get; }

    /// <summary>The hero plate of the scene last built, where a mode's heroes stand.</summary>
    protected Transform heroPlate;

    public override void Build()
    {
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        camera.transform.position = new Vector3(0f, 20f, 0f);
        camera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        camera.GetComponent<Camera>().orthographicSize = 10f;

        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.platesContainer = Plates();
        gm.slotsContainer = Slots();
        gm.recyclePlate = RecyclePlate();
        gm.flyPath = new GameObject("flyPath").AddComponent<DOTweenPath>();
        gm.flyPath.wps = new List<Vector3> { new Vector3(-5f, 3f, -9f), new Vector3(-5f, 3f, 9f), new Vector3(5f, 3f, 9f), new Vector3(5f, 3f, -9f) };
        gm.ways = new[] { Way("way0") };

        heroPlate = new GameObject("heroPlate") { tag = "HeroPlate" }.transform;
        heroPlate.position = new Vector3(-4f, 0f, -8.8f);
        new GameObject("EnemyRoot");

        BulletPool pool = new GameObject("BulletPool").AddComponent<BulletPool>();
        foreach (BulletType t in new[] { BulletType.Gatling, BulletType.BiochemicalBomb, BulletType.Stone, BulletType.AirBomb })
        {
            pool.bullets[t] = Resources.Load<GameObject>("Bullets/" + t);
        }
        foreach (BulletBuffType t in new[] { BulletBuffType.Burn, BulletBuffType.Poison, BulletBuffType.Slow })
        {
            pool.bulletBuffs[t] = Resources.Load<GameObject>("Effect/" + t);
            pool.deadEffects[t] = pool.bulletBuffs[t];
        }
    }

    /// <summary>Twelve merge plates, four a row; with the Location tool at level 1 the last row is locked.</summary>
    private static TurretContainer Plates()
    {
        var container = new GameObject("platesContainer").AddComponent<TurretContainer>();
        container.plates = new TurretPlate[12];
        for (int i = 0; i < container.plates.Length; i++)
        {
            var pos = new Vector3(-3.9f + i % 4 * 2.6f, 0f, -1.5f - i / 4 * 2.5f);
            var plate = Plate<TurretMergePlate>(container.transform, "Plate" + i, pos);
            plate.plate = ViewKit.Child(plate.transform, "plate", Vector3.zero);
            plate.lockedPlate = ViewKit.Child(plate.transform, "lockedPlate", Vector3.zero);
            plate.openText = ViewKit.Label(plate.transform, "openText", "观看视频解锁").gameObject;
            plate.enableMergeEffect = ViewKit.Child(plate.transform, "enableMergeEffect", Vector3.zero);
            plate.enableMergeEffect.SetActive(false);
            plate.maxWarningAnimator = ViewKit.Child(plate.transform, "maxWarningAnimator", Vector3.zero, typeof(Animator)).GetComponent<Animator>();
            plate.maxWarningAnimator.runtimeAnimatorController = WarningController;
            container.plates[i] = plate;
        }
        return container;
    }

    /// <summary>Five battle slots between the rows of the way; only the first is open on a new save.</summary>
    private static TurretContainer Slots()
    {
        var container = new GameObject("slotsContainer").AddComponent<TurretContainer>();
        Vector3[] positions = { new Vector3(-3f, 0f, 6.5f), new Vector3(0f, 0f, 6.5f), new Vector3(3f, 0f, 6.5f), new Vector3(-1.5f, 0f, 3.5f), new Vector3(1.5f, 0f, 3.5f) };
        container.plates = new TurretPlate[positions.Length];
        for (int i = 0; i < positions.Length; i++)
        {
            var slot = Plate<TurretSlot>(container.transform, "Slot" + i, positions[i]);
            slot.detectCircle = ViewKit.Child(slot.transform, "detectCircle", Vector3.zero).transform;
            slot.lockedTag = ViewKit.Child(slot.transform, "lockedTag", Vector3.zero);
            slot.arrow = ViewKit.Child(slot.transform, "arrow", Vector3.zero);
            container.plates[i] = slot;
        }
        return container;
    }

    /// <summary>A plate that a dragged turret's ray finds: a collider on the Default layer, tagged TurretPlate.</summary>
    private static T Plate<T>(Transform parent, string name, Vector3 position) where T : TurretPlate
    {
        GameObject go = ViewKit.Child(parent, name, position, typeof(BoxCollider));
        go.tag = "TurretPlate";
        go.GetComponent<BoxCollider>().size = new Vector3(2.2f, 0.2f, 2.2f);
        return go.AddComponent<T>();
    }

    private static RecyclePlate RecyclePlate()
    {
        var go = new GameObject("recyclePlate", typeof(BoxCollider)) { tag = "RecyclePlate" };
        go.transform.position = new Vector3(0f, 0f, -8.8f);
        go.GetComponent<BoxCollider>().size = new Vector3(2.2f, 0.2f, 1.6f);
        var recycle = go.AddComponent<RecyclePlate>();
        recycle.effect1 = ViewKit.Child(go.transform, "effect1", Vector3.zero);
        recycle.effect1.SetActive(false);
        recycle.effect2 = ViewKit.Child(go.transform, "effect2", Vector3.zero);
        recycle.effect2.SetActive(false);
        return recycle;
    }

    /// <summary>The way, its spawn point facing the first stretch.</summary>
    private Way Way(string name)
    {
        var way = new GameObject(name).AddComponent<Way>();
        Vector3[] points = WayPoints;
        way.wayPoints = new Transform[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            way.wayPoints[i] = ViewKit.Child(way.transform, "wayPoint" + i, points[i]).transform;
        }
        way.wayPoints[0].rotation = Quaternion.LookRotation(points[1] - points[0]);
        return way;
    }
}
