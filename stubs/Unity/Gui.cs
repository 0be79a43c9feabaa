// A stand-in for Unity (UnityEngine): the immediate-mode GUI. Nothing is drawn on a screen: controls return the
// value they were given (or what the host's user put in, see UnityEditor.Host) and record what they show as text
// lines that the host reads.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle() { normal = new GUIStyleState(); }

        public GUIStyle(GUIStyle other)
        {
            normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
            name = other.name;
            fontStyle = other.fontStyle;
            fontSize = other.fontSize;
            alignment = other.alignment;
            richText = other.richText;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
        }


        public GUIStyle(string styleName) : this() { name = styleName; }

        public static implicit operator GUIStyle(string styleName) { return new GUIStyle(styleName); }

        public string name { get; set; }
        public GUIStyleState normal { get; set; }
        public FontStyle fontStyle { get; set; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public bool richText { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
    }

    public class GUISkin
    {
        /// <summary>
        /// Each read gives a new style, so a change made to GUI.skin.button is lost, while Unity's
        /// skin keeps its styles.
        /// </summary>
        public GUIStyle box { get { return new GUIStyle("box"); } }
        public GUIStyle button { get { return new GUIStyle("button"); } }
        public GUIStyle label { get { return new GUIStyle("label"); } }
    }

    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent(string.Empty);

        public GUIContent(string text) { this.text = text; }

        public GUIContent(string text, Texture image)
        {
            this.text = text;
            this.image = image;
        }

        public string text { get; set; }
        public Texture image { get; set; }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public class GUI
    {
        /// <summary>True in a pass in which the host's user changed a control's value.</summary>
        public static bool changed { get; set; }

        public static GUISkin skin { get; } = new GUISkin();

        public static void SetNextControlName(string name) { UnityEditor.Host.NextControlName = name; }

        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style)
        {
            return UnityEditor.Host.Field(content.text, value);
        }
    }

    public class GUILayout
    {
        private static readonly GUILayoutOption Option = new GUILayoutOption();

        /// <summary>
        /// Every size option is one shared object whose value is dropped, so sizes have no effect
        /// here, unlike Unity's layout.
        /// </summary>
        public static GUILayoutOption Width(float width) { return Option; }
        public static GUILayoutOption Height(float height) { return Option; }
        public static GUILayoutOption MaxWidth(float maxWidth) { return Option; }
        public static GUILayoutOption MinWidth(float minWidth) { return Option; }
        public static GUILayoutOption ExpandWidth(bool expand) { return Option; }
        public static GUILayoutOption ExpandHeight(bool expand) { return Option; }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void FlexibleSpace() { }
        public static void Space(float pixels) { }

        public static void Label(string text, params GUILayoutOption[] options) { UnityEditor.Host.Draw(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { UnityEditor.Host.Draw(text); }
        /// <summary>
        /// Unlike the text overloads, the image overloads of Label and Box pass nothing to the
        /// host.
        /// </summary>
        public static void Label(Texture image, params GUILayoutOption[] options) { }

        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { UnityEditor.Host.Draw(text); }
        public static void Box(Texture image, params GUILayoutOption[] options) { }

        public static bool Button(string text, params GUILayoutOption[] options) { return UnityEditor.Host.Button(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return UnityEditor.Host.Button(text); }
        public static bool Button(Texture image, params GUILayoutOption[] options) { return UnityEditor.Host.Button(image == null ? string.Empty : image.name); }
        public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options) { return UnityEditor.Host.Button(image == null ? string.Empty : image.name); }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return UnityEditor.Host.Field(text, value); }

        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            return Mathf.Clamp(UnityEditor.Host.Field(null, value), Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue));
        }

        public static string TextField(string text, params GUILayoutOption[] options) { return UnityEditor.Host.Field(null, text ?? string.Empty); }

        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return UnityEditor.Host.Select(selected, texts); }

        /// <summary>
        /// xCount is ignored here; Unity lays the choices out in rows of that many.
        /// </summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) { return UnityEditor.Host.Select(selected, texts); }
        public static int SelectionGrid(int selected, Texture[] images, int xCount, GUIStyle style, params GUILayoutOption[] options) { return UnityEditor.Host.Select(selected, images.Select(i => i == null ? string.Empty : i.name).ToArray()); }
    }
}
