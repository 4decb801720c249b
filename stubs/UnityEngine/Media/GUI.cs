// Stand-in for Unity's immediate-mode GUI (no engine here): nothing is drawn, no button is pressed, text fields keep their text.
namespace UnityEngine
{
    public enum FontStyle { Normal, Bold }

    public class GUIStyle
    {
        public FontStyle fontStyle;
    }

    public class GUISkin : Object
    {
        public GUIStyle box = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static bool changed;
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text) { }
        /// <summary>
        /// Buttons here never report a press and text fields return their text unchanged; in Unity
        /// they reflect the user's clicks and typing.
        /// </summary>
        public static bool Button(Rect position, string text) => false;
        public static string TextField(Rect position, string text) => text;
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition) => scrollPosition;
        public static void EndScrollView() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => false;
        public static string TextField(string text, params GUILayoutOption[] options) => text;
    }
}
