// Stand-in for UnityEngine.GUI, GUILayout, GUIStyle and Gizmos: immediate-mode debug drawing with no screen, so nothing is drawn;
// a control is clicked by its text (GUI.Press), as a tap on it would, the next time OnGUI draws it.
namespace UnityEngine
{
    public static class GUI
    {
        static string s_pressed;

        // The next button or toggle drawn with this text answers as clicked, once.
        public static void Press(string text) { s_pressed = text; }

        internal static bool Clicked(string text)
        {
            if (s_pressed == null || s_pressed != text)
                return false;
            s_pressed = null;
            return true;
        }

        public static bool Button(Rect position, string text) { return Clicked(text); }
        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static string TextField(Rect position, string text) { return text; }
        public static bool Toggle(Rect position, bool value, string text) { return Clicked(text) ? !value : value; }
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text); }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return value; }
        public static void Space(float pixels) { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
    }

    // The GUI event being handled; with no device it never carries a key.
    public class Event
    {
        public static Event current { get; } = new Event();

        public KeyCode keyCode { get; set; }
    }

    public sealed class GUILayoutOption
    {
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
