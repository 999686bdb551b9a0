using UnityEngine;

/// <summary>
/// The first scene: SplashScene makes the persistent game data (from the "Data/Game Data"
/// prefab) and opens Login. Test mode (the developer window, and no ads) is on only with the
/// setting GAME_TEST=1.
/// </summary>
public class SplashBuilder : SceneBuilder
{
    public override string Name => "Splash";

    public override void Build()
    {
        SplashScene splash = new GameObject("SplashScene").AddComponent<SplashScene>();
        splash.login = true;
        splash.test = PlayerLoop.Setting("GAME_TEST", "0") == "1";
    }
}
