// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes are made by the
// game's scene builders, by name.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static string activeName;

        /// <summary>Ends the frame, destroys every root not kept by DontDestroyOnLoad, then builds the scene.</summary>
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.RequestScene(sceneName);
        }

        /// <summary>Holds progress at 0.9 until allowSceneActivation, then loads at the end of that frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var load = new SceneLoad { scene = sceneName };
            PlayerLoop.RequestScene(load);
            return load;
        }
    }

    internal sealed class SceneLoad : AsyncOperation
    {
        internal string scene;
        internal bool isDoneValue;

        public override bool isDone
        {
            get { return isDoneValue; }
        }

        public override float progress
        {
            get { return isDoneValue ? 1f : 0.9f; }
        }
    }
}
