using UnityEngine;

/// <summary>The key model shown above the end of the enemies' first way (a label stands in for the model).</summary>
public class PublicYaoshiBuilder : PrefabBuilder
{
    public override string Name => "Public_yaoshi";

    public override GameObject Build()
    {
        var key = new GameObject("Public_yaoshi");
        ViewKit.Label(key.transform, "keyText", "钥匙");
        return key;
    }
}
