// Stand-in for Unity's immediate-mode GUI (Unity engine): GUI, GUIStyle, GUIStyleState and GUISkin.
// Nothing is drawn: buttons are never pressed and text fields give back their text.
namespace UnityEngine
{
    public static class GUI
    {
        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static string TextField(Rect position, string text)
        {
            return text;
        }

        public static void DragWindow()
        {
        }
    }

    [System.Serializable]
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
    }

    [System.Serializable]
    public class GUIStyleState
    {
        public Color textColor = Color.white;
    }

    public class GUISkin : ScriptableObject
    {
    }
}
