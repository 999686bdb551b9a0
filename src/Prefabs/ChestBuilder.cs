using Spine.Unity;
using UnityEngine;

/// <summary>The chest that the chest-opening panel shows and opens (every chest item names it).</summary>
public class ChestBuilder : PrefabBuilder
{
    public override string Name => "Chests/Chest";

    public override GameObject Build()
    {
        GameObject root = ViewKit.Ui(null, "Chest", typeof(SkeletonGraphic));
        Chest chest = root.AddComponent<Chest>();
        chest.openAnimationName = "open";
        return root;
    }
}
