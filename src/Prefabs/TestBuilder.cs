using UnityEngine;

/// <summary>
/// The developer test object that GameTest.Init instantiates when SplashScene.test is on; its
/// rects keep their defaults and no skin is needed.
/// </summary>
public class TestBuilder : PrefabBuilder
{
    public override string Name => "Test";

    public override GameObject Build()
    {
        GameObject root = new GameObject("Test");
        root.AddComponent<GameTest>();
        return root;
    }
}
