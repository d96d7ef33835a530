// Stand-in for the Unity engine: immediate-mode GUI, recorded per frame and answered from the
// console (click, type), and the UI components (UnityEngine.UI) the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        internal static readonly List<(string kind, string text)> drawn = new List<(string, string)>();
        static readonly List<(string, string)> drawing = new List<(string, string)>();
        internal static string pendingClick, pendingText;
        public static Color color { get; set; } = new Color(1, 1, 1);

        internal static void BeginFrame() => drawing.Clear();
        internal static void EndFrame()
        {
            drawn.Clear();
            drawn.AddRange(drawing);
            pendingClick = null;
        }
        internal static void Clear() { drawn.Clear(); drawing.Clear(); pendingClick = pendingText = null; }

        public static void Label(Rect position, string text) => drawing.Add(("label", text));

        /// <summary>
        /// Unlike Unity, no mouse is read: the first button drawn whose text equals the pending
        /// console click returns true, and an unmatched click lapses at frame end.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            drawing.Add(("button", text));
            if (pendingClick != text) return false;
            pendingClick = null;
            return true;
        }

        public static string TextArea(Rect position, string text)
        {
            if (pendingText != null) { text = pendingText; pendingText = null; }
            drawing.Add(("textarea", text));
            return text;
        }
    }

    public static class GUILayout
    {
        public static void Label(string text) => GUI.Label(default, text);
    }
}

namespace UnityEngine.Rendering
{
    // The scripts name this namespace; they use nothing in it.
    internal static class Placeholder { }
}

namespace UnityEngine.UI
{
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }

    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1);
        /// <summary>
        /// Adds a RectTransform if missing; Unity returns the object's own transform.
        /// </summary>
        public RectTransform rectTransform => gameObject.GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
