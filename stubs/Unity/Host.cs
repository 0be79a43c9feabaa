// A stand-in for Unity's editor: the user's part, for the example and the tests only. Press a button, choose a
// popup entry, type into a field, give the object an ObjectField returns, answer a dialog, give a file panel's path,
// select a GameObject, open a menu item, and read what was drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public static class Host
    {
        private static readonly List<string> Presses = new List<string>();
        private static readonly List<string> Choices = new List<string>();
        private static readonly Dictionary<string, object> Inputs = new Dictionary<string, object>();
        private static readonly Queue<string> Answers = new Queue<string>();
        private static readonly Queue<string> Paths = new Queue<string>();
        private static readonly List<string> Lines = new List<string>();
        private static string lastLabel;

        internal static string NextControlName { get; set; }

        /// <summary>What was drawn since the last Clear, one line a label, box, message, button or field.</summary>
        public static IReadOnlyList<string> Screen { get { return Lines.ToList(); } }

        /// <summary>Presses the button (or Toolbar/SelectionGrid entry) of this text when it is next drawn (or its n-th one).</summary>
        public static void Press(string text, int occurrence = 1)
        {
            for (int i = 1; i < occurrence; i++) Presses.Add("\0" + text);
            Presses.Add(text);
        }

        /// <summary>Chooses the popup entry of this text when a popup that offers it is next drawn.</summary>
        public static void Choose(string entry) { Choices.Add(entry); }

        /// <summary>Types a value into the field of this label: its own label, its control name, or the label drawn before it.</summary>
        public static void Type(string label, object value) { Inputs[label] = value; }

        /// <summary>Gives the object that the ObjectField of this label returns.</summary>
        public static void Give(string label, Object value) { Inputs[label] = value; }

        /// <summary>Answers the next dialog with the button of this text (by default, dialogs are answered ok).</summary>
        public static void Answer(string button) { Answers.Enqueue(button); }

        /// <summary>The path that the next file panel returns ("" = cancelled; a panel with no path given is cancelled).</summary>
        public static void FilePath(string path) { Paths.Enqueue(path); }

        public static void Clear()
        {
            Lines.Clear();
            lastLabel = null;
        }

        /// <summary>Opens a new, empty scene.</summary>
        public static void NewScene()
        {
            Selection.activeGameObject = null;
            GameObject.DestroyScene();
        }

        /// <summary>Selects a GameObject, as a click in the hierarchy does, and tells the open windows.</summary>
        public static void Select(GameObject gameObject)
        {
            Selection.activeGameObject = gameObject;
            foreach (EditorWindow window in EditorWindow.OpenWindows.ToList()) Invoke(window, "OnSelectionChange");
        }

        /// <summary>Runs the method marked with this [MenuItem], as the editor's menu does.</summary>
        public static void OpenMenuItem(string menuPath)
        {
            MethodInfo method = ProjectTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .FirstOrDefault(m => m.GetCustomAttributes<MenuItem>().Any(a => a.menuItem == menuPath));
            if (method == null) throw new ArgumentException("No menu item " + menuPath);
            method.Invoke(null, null);
        }

        /// <summary>Runs the item of this text from a window's own menu (IHasCustomMenu).</summary>
        public static void MenuItemOf(IHasCustomMenu window, string text)
        {
            var menu = new GenericMenu();
            window.AddItemsToMenu(menu);
            menu.Items[text]();
        }

        /// <summary>One OnGUI pass of a window: the screen is drawn anew and the inputs not taken by it lapse.</summary>
        public static IReadOnlyList<string> OnGUI(EditorWindow window)
        {
            // One pass calls OnGUI once, whereas Unity calls it for several events per frame, at
            // least Layout and Repaint.
            Clear();
            GUI.changed = false;
            Invoke(window, "OnGUI");
            Presses.Clear();
            Choices.Clear();
            Inputs.Clear();
            return Screen;
        }

        /// <summary>Shows an object in the inspector: its custom editor is made, enabled and drawn.</summary>
        public static Editor Inspect(Object target)
        {
            System.Type editorType = ProjectTypes().First(t => t.GetCustomAttributes<CustomEditor>().Any(a => a.inspectedType == target.GetType()));
            var editor = (Editor)Activator.CreateInstance(editorType);
            editor.target = target;
            Invoke(editor, "OnEnable");
            editor.OnInspectorGUI();
            return editor;
        }

        /// <summary>The types of the loaded assemblies that are built against Unity, as the editor's own scripts are.</summary>
        private static IEnumerable<System.Type> ProjectTypes()
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == typeof(Object).Assembly.GetName().Name))
                .SelectMany(a => a.GetTypes());
        }

        internal static void Invoke(object target, string message)
        {
            MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (method != null)
            {
                try { method.Invoke(target, null); }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        internal static void Draw(string text)
        {
            Lines.Add(text ?? string.Empty);
            lastLabel = text;
        }

        internal static bool Button(string text)
        {
            Lines.Add("[" + text + "]");
            return !Presses.Remove("\0" + text) && Presses.Remove(text);
        }

        internal static T Field<T>(string label, T value)
        {
            string[] keys = { label, NextControlName, lastLabel };
            NextControlName = null;
            if (label != null) Lines.Add(label + ": " + value);
            string key = keys.FirstOrDefault(k => k != null && Inputs.ContainsKey(k));
            if (key == null) return value;

            object input = Inputs[key];
            Inputs.Remove(key);
            T result = input is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)) ? (T)Convert.ChangeType(input, typeof(T)) : (T)input;
            if (!Equals(result, value)) GUI.changed = true;
            return result;
        }

        internal static int Select(int selected, string[] texts)
        {
            Lines.AddRange(texts.Select(t => "[" + t + "]"));
            int index = Array.FindIndex(texts, t => Presses.Contains(t));
            if (index < 0) return selected;
            Presses.Remove(texts[index]);
            if (index != selected) GUI.changed = true;
            return index;
        }

        internal static int Choose(int selected, string[] options)
        {
            int index = Array.FindIndex(options, o => Choices.Contains(o));
            if (index < 0) return selected;
            Choices.Remove(options[index]);
            if (index != selected) GUI.changed = true;
            return index;
        }

        /// <summary>
        /// Apart from queued answers, every dialog returns as if OK were pressed, without waiting.
        /// Unity's EditorUtility.DisplayDialog shows a modal box and waits for the user.
        /// </summary>
        internal static bool Dialog(string message, string ok)
        {
            Lines.Add(message);
            return Answers.Count == 0 || Answers.Dequeue() == ok;
        }

        internal static string FilePanel()
        {
            return Paths.Count == 0 ? string.Empty : Paths.Dequeue();
        }
    }
}
