using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The toast tip: TipText with its own Canvas (it is parented under the bare "TipManager"
/// object), faded as a whole through the root's CanvasGroup.
/// </summary>
public class TipTextBuilder : PrefabBuilder
{
    public override string Name => "TipText";

    public override GameObject Build()
    {
        GameObject root = ViewKit.Canvas("TipText");
        TipText tip = root.AddComponent<TipText>();
        tip.group = root.AddComponent<CanvasGroup>();
        tip.tipText = ViewKit.Label(root.transform, "tipText");
        return root;
    }
}
