// Engine stand-in (UnityEngine): immediate-mode GUI. Each OnGUI pass records what it draws (for `look`);
// a button returns true when the `gui LABEL` command named it, and a text field or slider takes the value of
// `type TEXT` (or `type LABEL=TEXT` for the field drawn after that label).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public sealed class GUIStyleState { public Texture2D background; }

    public sealed class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public Font font;
        public int fontSize;
        public float fixedWidth;
        /// <summary>
        /// The name is ignored and a blank style is returned, while Unity looks the style up by
        /// name in the current skin.
        /// </summary>
        public static implicit operator GUIStyle(string name) { return new GUIStyle(); }
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
    }

    public sealed class GUILayoutOption { internal float width; }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        internal static string pendingButton, pendingText;
        internal static List<string> lastPass = new List<string>();
        static List<string> pass = new List<string>();
        static string lastLabel = string.Empty;
        static int lastLabelCount;
        static readonly Dictionary<string, int> labelCounts = new Dictionary<string, int>();
        static readonly GUISkin defaultSkin = new GUISkin();

        public static GUISkin skin = defaultSkin;
        public static Color color = Color.white;

        internal static void Reset() { pendingButton = pendingText = null; lastPass.Clear(); pass.Clear(); skin = defaultSkin; color = Color.white; }
        internal static void BeginPass() { pass = new List<string>(); labelCounts.Clear(); skin = defaultSkin; color = Color.white; }
        internal static void EndPass()
        {
            lastPass = pass;
            if (pendingButton != null) Host.Log("[gui] no button \"" + pendingButton + "\" was drawn");
            if (pendingText != null) Host.Log("[gui] no text field or slider took \"" + pendingText + "\"");
            pendingButton = pendingText = null;
        }

        internal static void Label(string text)
        {
            int n;
            labelCounts[text] = lastLabelCount = (labelCounts.TryGetValue(text, out n) ? n : 0) + 1;
            lastLabel = text;
            pass.Add("label: " + text);
        }
        internal static void Record(string entry) { pass.Add(entry); }
        internal static bool Pressed(string text)
        {
            pass.Add("button: " + text);
            if (pendingButton == null || pendingButton != text) return false;
            pendingButton = null;
            return true;
        }
        internal static string Field(string kind, string text, int maxLength)
        {
            string typed = Take();
            if (typed != null) text = maxLength > 0 && typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
            pass.Add(kind + ": " + (kind == "password" ? new string('*', text.Length) : text));
            return text;
        }
        internal static float Slider(float value, float left, float right)
        {
            string typed = Take();
            float v;
            if (typed != null && float.TryParse(typed, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
                value = Mathf.Clamp(v, Math.Min(left, right), Math.Max(left, right));
            pass.Add("slider: " + lastLabel + " " + value.ToString("0.00", CultureInfo.InvariantCulture));
            return value;
        }
        // `type LABEL=TEXT` goes to the field drawn after the label LABEL (LABEL#2: after its second
        // appearance); plain `type TEXT` to the first field drawn.
        static string Take()
        {
            if (pendingText == null) return null;
            int eq = pendingText.IndexOf('=');
            string target = eq > 0 ? pendingText.Substring(0, eq) : null;
            int nth = 1, hash = target == null ? -1 : target.LastIndexOf('#');
            if (hash > 0 && int.TryParse(target.Substring(hash + 1), out nth)) target = target.Substring(0, hash);
            else nth = 1;
            if (target != null && lastPass.Contains("label: " + target))
            {
                if (target != lastLabel || lastLabelCount != nth) return null;
                pendingText = pendingText.Substring(eq + 1);
            }
            string t = pendingText;
            pendingText = null;
            return t;
        }

        public static Rect Window(int id, Rect rect, WindowFunction func, string text)
        {
            pass.Add("window: " + text);
            lastLabel = string.Empty;
            func(id);
            return rect;
        }
        public static bool Button(Rect r, string text) { return Pressed(text); }
        public static string TextField(Rect r, string text, int maxLength) { return Field("field", text, maxLength); }
        public static float HorizontalSlider(Rect r, float value, float left, float right) { return Slider(value, left, right); }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float w) { return new GUILayoutOption { width = w }; }
        public static bool Button(string text, params GUILayoutOption[] o) { return GUI.Pressed(text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] o) { return GUI.Pressed(text) ? !value : value; }
        public static void Label(string text, params GUILayoutOption[] o) { GUI.Label(text); }
        public static string TextField(string text, params GUILayoutOption[] o) { return GUI.Field("field", text, 0); }
        /// <summary>
        /// The mask argument is ignored: the recorded pass always shows '*' in its place, while
        /// Unity draws the given mask character.
        /// </summary>
        public static string PasswordField(string text, char mask, params GUILayoutOption[] o) { return GUI.Field("password", text, 0); }
        public static float HorizontalSlider(float value, float left, float right, params GUILayoutOption[] o) { return GUI.Slider(value, left, right); }
        public static Vector2 BeginScrollView(Vector2 position, params GUILayoutOption[] o) { return position; }
        public static void EndScrollView() { }
        public static void BeginArea(Rect r) { }
        public static void BeginArea(Rect r, GUIStyle style)
        {
            Texture2D t = style.normal.background;
            if (t != null) GUI.Record(string.Format(CultureInfo.InvariantCulture, "texture: {0} (alpha {1:0.00})", t.name, GUI.color.a));
        }
        public static void EndArea() { }
        public static void BeginHorizontal(params GUILayoutOption[] o) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] o) { }
        public static void EndVertical() { }
        public static void FlexibleSpace() { }
    }
}
