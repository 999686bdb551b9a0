// Stand-in for UnityEngine.Application (Unity engine): the phone the game ships for, its save
// folder and quitting.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string version = "1.0.0";

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        /// <summary>The setting GAME_DATA, default save/ in the working folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Path.GetFullPath(PlayerLoop.Setting("GAME_DATA", "save"));
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Ends the program at the end of the frame, after OnApplicationQuit.</summary>
        public static void Quit()
        {
            PlayerLoop.quitRequested = true;
        }
    }
}
