using System;
using UnityEngine;

/// <summary>
/// A bullet prefab, "Bullets/" + the bullet class, whose BulletType has the same name. It is saved
/// inactive: the pool makes copies, and the turret sets their target before it shows them.
/// </summary>
public abstract class BulletBuilder<T> : PrefabBuilder where T : BulletBase
{
    public override string Name => "Bullets/" + typeof(T).Name;

    /// <summary>Units a second for a homing bomb; shots a second for a stone (its flight lasts 1/speed).</summary>
    protected abstract float Speed { get; }

    public override GameObject Build()
    {
        var root = new GameObject(typeof(T).Name);
        T bullet = root.AddComponent<T>();
        bullet.type = Enum.Parse<BulletType>(typeof(T).Name);
        bullet.speed = Speed;
        root.SetActive(false);
        return root;
    }
}
