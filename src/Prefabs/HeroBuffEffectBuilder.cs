using UnityEngine;

/// <summary>The aura a hero's buff shows on a slot turret ("Effect/HeroBuff", each turret type's buffEffect).</summary>
public class HeroBuffEffectBuilder : PrefabBuilder
{
    public override string Name => "Effect/HeroBuff";

    public override GameObject Build()
    {
        return new GameObject("HeroBuff");
    }
}
