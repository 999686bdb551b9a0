using UnityEngine;

/// <summary>The key model shown above the end of the enemies' first way.</summary>
public class PublicYaoshiBuilder : PrefabBuilder
{
    public override string Name => "Public_yaoshi";

    public override GameObject Build()
    {
        return new GameObject("Public_yaoshi");
    }
}
