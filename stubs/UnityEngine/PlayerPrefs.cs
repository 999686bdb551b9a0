// Stand-in for UnityEngine.PlayerPrefs (Unity engine): the game only ever clears them, and stores
// nothing in them.
namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public static void DeleteAll()
        {
        }
    }
}
