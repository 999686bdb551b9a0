using UnityEngine;

/// <summary>A one-second particle effect that a plate plays over its turret.</summary>
public abstract class TurretEffectBuilder : PrefabBuilder
{
    public override GameObject Build()
    {
        var root = new GameObject(Name.Substring(Name.LastIndexOf('/') + 1));
        root.AddComponent<ParticleSystem>().duration = 1f;
        return root;
    }
}
