using UnityEngine;

/// <summary>
/// The first scene: SplashScene makes the persistent game data (from the "Data/Game Data"
/// prefab) and opens Login.
/// </summary>
public class SplashBuilder : SceneBuilder
{
    public override string Name => "Splash";

    public override void Build()
    {
        SplashScene splash = new GameObject("SplashScene").AddComponent<SplashScene>();
        splash.login = true;
        splash.test = false;
    }
}
