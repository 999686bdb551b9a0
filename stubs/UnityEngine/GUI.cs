// Stand-in for Unity's immediate-mode GUI (Unity engine): GUI, GUIStyle, GUIStyleState and GUISkin.
// Nothing is drawn: each frame's OnGUI pass records its controls, so that the host can list them and
// a player can press a button or toggle by its text, or type into a text field named by the label
// drawn before it; the press or the text takes effect in the next pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        /// <summary>A control of the last pass: "label", "button", "toggle", "field" or "window".</summary>
        public sealed class Control
        {
            public string kind;
            public string name;
            public string value;
        }

        private static List<Control> _drawing = new List<Control>();
        private static string _lastLabel;
        private static readonly HashSet<string> Pressed = new HashSet<string>();
        private static readonly Dictionary<string, string> Typed = new Dictionary<string, string>();

        /// <summary>The controls drawn in the last OnGUI pass.</summary>
        public static List<Control> Drawn { get; private set; } = new List<Control>();

        public static GUISkin skin { get; set; }

        internal static void BeginPass()
        {
            _drawing = new List<Control>();
            _lastLabel = null;
        }

        internal static void EndPass()
        {
            Drawn = _drawing;
            Pressed.Clear();
            Typed.Clear();
        }

        /// <summary>Presses the button or toggle of the last pass with that text.</summary>
        public static bool Press(string name)
        {
            if (Drawn.Exists(c => c.name == name && (c.kind == "button" || c.kind == "toggle")))
            {
                Pressed.Add(name);
                return true;
            }
            return false;
        }

        /// <summary>Types into the text field of the last pass with that name.</summary>
        public static bool Type(string name, string text)
        {
            if (Drawn.Exists(c => c.name == name && c.kind == "field"))
            {
                Typed[name] = text;
                return true;
            }
            return false;
        }

        private static void Draw(string kind, string name, string value)
        {
            _drawing.Add(new Control { kind = kind, name = name, value = value });
        }

        public static void Label(Rect position, string text)
        {
            _lastLabel = text;
            Draw("label", text, null);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Label(position, text);
        }

        public static bool Button(Rect position, string text)
        {
            Draw("button", text, null);
            return Pressed.Remove(text);
        }

        public static bool Toggle(Rect position, bool value, string text)
        {
            if (Pressed.Remove(text))
            {
                value = !value;
            }
            Draw("toggle", text, value ? "on" : "off");
            return value;
        }

        /// <summary>Named after the label before it; a second field after the same label gets "#2", and so on.</summary>
        public static string TextField(Rect position, string text)
        {
            string name = _lastLabel ?? "field";
            for (int i = 2; _drawing.Exists(c => c.kind == "field" && c.name == name); i++)
            {
                name = (_lastLabel ?? "field") + "#" + i;
            }
            if (Typed.TryGetValue(name, out string typed))
            {
                Typed.Remove(name);
                text = typed;
            }
            Draw("field", name, text);
            return text;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Draw("window", text, null);
            func(id);
            return clientRect;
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
