// A stand-in for Unity's editor (UnityEditor): windows, inspectors, editor controls, dialogs, file panels, the
// selection and the asset database. Controls return the value they were given or what the host's user put in
// (see Host); assets are kept in memory by their "Assets/..." path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor
{
    public enum MessageType { None, Info, Warning, Error }

    public enum ImportAssetOptions { Default = 0, ForceUpdate = 1 }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MenuItem : Attribute
    {
        public MenuItem(string itemName) { menuItem = itemName; }
        public string menuItem { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CustomEditor : Attribute
    {
        public CustomEditor(Type inspectedType) { this.inspectedType = inspectedType; }
        public Type inspectedType { get; private set; }
    }

    public interface IHasCustomMenu
    {
        void AddItemsToMenu(GenericMenu menu);
    }

    public sealed class GenericMenu
    {
        public delegate void MenuFunction();

        internal readonly Dictionary<string, MenuFunction> Items = new Dictionary<string, MenuFunction>();

        /// <summary>
        /// The on flag is ignored, while Unity shows a check mark beside a checked item.
        /// </summary>
        public void AddItem(GUIContent content, bool on, MenuFunction func) { Items[content.text] = func; }
    }

    public class EditorWindow : ScriptableObject
    {
        internal static readonly List<EditorWindow> OpenWindows = new List<EditorWindow>();

        public Rect position { get; set; } = new Rect(0, 0, 640, 480);
        public Vector2 minSize { get; set; }
        public Vector2 maxSize { get; set; }
        public GUIContent titleContent { get; set; } = new GUIContent(string.Empty);
        public bool autoRepaintOnSceneChange { get; set; }

        public static T GetWindow<T>() where T : EditorWindow { return (T)GetWindow(typeof(T)); }

        public static EditorWindow GetWindow(Type windowType) { return GetWindow(windowType, false, windowType.Name); }

        public static EditorWindow GetWindow(Type windowType, bool utility, string title)
        {
            EditorWindow window = OpenWindows.FirstOrDefault(w => windowType.IsInstanceOfType(w));
            if (window == null)
            {
                window = (EditorWindow)Activator.CreateInstance(windowType);
                window.titleContent = new GUIContent(title);
                OpenWindows.Add(window);
                Host.Invoke(window, "OnEnable");
            }
            return window;
        }

        public void Show() { }
        public void Repaint() { }

        public void Close()
        {
            OpenWindows.Remove(this);
            Host.Invoke(this, "OnDestroy");
            DestroyImmediate(this);
        }
    }

    public class Editor : ScriptableObject
    {
        public Object target { get; internal set; }

        public virtual void OnInspectorGUI() { }
    }

    public static class EditorApplication
    {
        /// <summary>
        /// Fixed at false here, while Unity reports whether the editor is in play mode.
        /// </summary>
        public static bool isPlaying { get { return false; } }
        public static bool isPaused { get { return false; } }
    }

    public static class Selection
    {
        public static GameObject activeGameObject { get; set; }
    }

    public static class EditorStyles
    {
        public static GUIStyle boldLabel { get; } = new GUIStyle("boldLabel");
        public static GUIStyle miniButton { get; } = new GUIStyle("miniButton");
    }

    public static class EditorGUIUtility
    {
        private static readonly Dictionary<Object, Texture2D> Icons = new Dictionary<Object, Texture2D>();

        public static Texture2D GetIconForObject(Object obj) { Texture2D icon; return Icons.TryGetValue(obj, out icon) ? icon : null; }

        // Unity keeps this one internal: callers reach it through reflection.
        private static void SetIconForObject(Object obj, Texture2D icon) { Icons[obj] = icon; }
    }

    public static class EditorGUI
    {
        public static void FocusTextInControl(string name) { }
    }

    public static class EditorGUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        /// <summary>
        /// Returns the position it was given, so the view never scrolls, while Unity returns where
        /// the user scrolled to.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Separator() { }
        public static void Space() { }

        public static void LabelField(string label, params GUILayoutOption[] options) { Host.Draw(label); }

        public static string TextArea(string text, params GUILayoutOption[] options) { return Host.Field(null, text ?? string.Empty); }

        public static float FloatField(float value, params GUILayoutOption[] options) { return Host.Field(null, value); }
        public static int IntField(int value, params GUILayoutOption[] options) { return Host.Field(null, value); }
        public static int IntField(string label, int value, params GUILayoutOption[] options) { return Host.Field(label, value); }
        public static bool Toggle(bool value, params GUILayoutOption[] options) { return Host.Field(null, value); }
        public static bool Toggle(string label, bool value, params GUILayoutOption[] options) { return Host.Field(label, value); }
        public static Color ColorField(Color value, params GUILayoutOption[] options) { return Host.Field(null, value); }
        public static bool Foldout(bool foldout, string content) { return Host.Field(content, foldout); }

        public static float Slider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return Slider(null, value, leftValue, rightValue); }
        public static float Slider(string label, float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return Mathf.Clamp(Host.Field(label, value), leftValue, rightValue); }
        public static int IntSlider(int value, int leftValue, int rightValue, params GUILayoutOption[] options) { return IntSlider(null, value, leftValue, rightValue); }
        public static int IntSlider(string label, int value, int leftValue, int rightValue, params GUILayoutOption[] options) { return Mathf.Clamp(Host.Field(label, value), leftValue, rightValue); }

        public static void MinMaxSlider(ref float minValue, ref float maxValue, float minLimit, float maxLimit, params GUILayoutOption[] options)
        {
            Vector2 range = Host.Field(null, new Vector2(minValue, maxValue));
            minValue = Mathf.Clamp(range.x, minLimit, maxLimit);
            maxValue = Mathf.Clamp(range.y, minValue, maxLimit);
        }

        public static int Popup(int selectedIndex, string[] displayedOptions, params GUILayoutOption[] options) { return Host.Choose(selectedIndex, displayedOptions); }

        /// <summary>
        /// objType and allowSceneObjects are not passed on, while Unity only accepts objects of
        /// objType.
        /// </summary>
        public static Object ObjectField(string label, Object obj, Type objType, bool allowSceneObjects, params GUILayoutOption[] options) { return Host.Field(label, obj); }
        public static Object ObjectField(Object obj, Type objType, bool allowSceneObjects, params GUILayoutOption[] options) { return Host.Field(null, obj); }
    }

    public static class EditorUtility
    {
        public static bool DisplayDialog(string title, string message, string ok) { return Host.Dialog(message, ok); }
        public static bool DisplayDialog(string title, string message, string ok, string cancel) { return Host.Dialog(message, ok); }
        public static void DisplayProgressBar(string title, string info, float progress) { }
        public static void ClearProgressBar() { }
        /// <summary>
        /// None of the arguments are passed on, while Unity opens the panel in the given directory
        /// and filters by extension.
        /// </summary>
        public static string OpenFilePanel(string title, string directory, string extension) { return Host.FilePanel(); }
        public static string SaveFilePanel(string title, string directory, string defaultName, string extension) { return Host.FilePanel(); }
        public static string SaveFilePanelInProject(string title, string defaultName, string extension, string message) { return Host.FilePanel(); }
    }

    public static class FileUtil
    {
        public static bool DeleteFileOrDirectory(string path)
        {
            if (File.Exists(path)) File.Delete(path);
            else if (Directory.Exists(path)) Directory.Delete(path, true);
            else return false;
            return true;
        }
    }

    public static class AssetPreview
    {
        /// <summary>
        /// Always null here, while Unity returns a preview texture for the asset.
        /// </summary>
        public static Texture2D GetAssetPreview(Object asset) { return null; }
    }

    public class AssetImporter : Object
    {
        public static AssetImporter GetAtPath(string path)
        {
            // Gives an importer only for an asset that loads as a Texture, and a new one on each
            // call, so a change made to it is not kept; Unity returns the importer of any asset.
            return AssetDatabase.LoadAssetAtPath<Texture>(path) != null ? new TextureImporter() : null;
        }
    }

    public class TextureImporter : AssetImporter
    {
        public bool isReadable { get; set; } = true;
    }

    /// <summary>Keeps created assets by their "Assets/..." path in the current project, and loads images and prefabs from the project's files.</summary>
    public static class AssetDatabase
    {
        private static readonly Dictionary<string, Dictionary<string, Object>> Projects = new Dictionary<string, Dictionary<string, Object>>();

        private static Dictionary<string, Object> Assets
        {
            get
            {
                Dictionary<string, Object> assets;
                if (!Projects.TryGetValue(Application.dataPath, out assets)) Projects[Application.dataPath] = assets = new Dictionary<string, Object>();
                return assets;
            }
        }

        public static string FullPath(string assetPath)
        {
            return Path.Combine(Path.GetDirectoryName(Application.dataPath), assetPath);
        }

        public static void CreateAsset(Object asset, string path)
        {
            asset.name = Path.GetFileNameWithoutExtension(path);
            // Kept in memory only, with no file written, while Unity saves the asset into the
            // project folder.
            lock (Projects) Assets[path] = asset;
        }

        public static string GetAssetPath(Object asset)
        {
            if (asset == null) return string.Empty;
            lock (Projects) return Assets.Where(a => ReferenceEquals(a.Value, asset)).Select(a => a.Key).FirstOrDefault() ?? string.Empty;
        }

        public static T LoadAssetAtPath<T>(string assetPath) where T : Object
        {
            if (string.IsNullOrEmpty(assetPath)) return null;
            Object asset;
            lock (Projects)
            {
                if (!Assets.TryGetValue(assetPath, out asset) || asset == null)
                {
                    string file = FullPath(assetPath);
                    string extension = Path.GetExtension(file).ToLowerInvariant();
                    if (!File.Exists(file)) return null;
                    // Only images and prefabs are read from disk here, and any other file gives
                    // null, while Unity loads any asset type.
                    if (extension == ".png" || extension == ".jpg" || extension == ".jpeg") asset = Resources.LoadTexture(file);
                    else if (extension == ".prefab") asset = Resources.LoadPrefab(file);
                    else return null;
                    Assets[assetPath] = asset;
                }
            }
            return asset as T;
        }

        public static bool DeleteAsset(string path)
        {
            bool deleted;
            lock (Projects) deleted = Assets.Remove(path);
            return FileUtil.DeleteFileOrDirectory(FullPath(path)) || deleted;
        }

        /// <summary>The paths (as GUIDs) of the assets whose file name contains the filter's words; "t:" parts are left out.</summary>
        public static string[] FindAssets(string filter)
        {
            // Unity keeps only assets of the type named after "t:"; here "t:Texture2D grass"
            // matches every file whose name contains "grass", whatever its type.
            string[] words = filter.Split(' ').Where(w => w.Length > 0 && !w.StartsWith("t:")).ToArray();
            IEnumerable<string> paths;
            lock (Projects) paths = Assets.Keys.ToList();
            if (Directory.Exists(Application.dataPath))
                paths = paths.Concat(Directory.EnumerateFiles(Application.dataPath, "*", SearchOption.AllDirectories)
                    .Select(f => "Assets" + f.Substring(Application.dataPath.Length).Replace('\\', '/')));
            return paths.Distinct().Where(p => words.All(w => Path.GetFileNameWithoutExtension(p).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)).ToArray();
        }

        public static string GUIDToAssetPath(string guid) { return guid; }

        public static void ImportAsset(string path, ImportAssetOptions options) { }
        public static void Refresh() { }
        public static void SaveAssets() { }
    }

    public static class SceneView
    {
        public static void RepaintAll() { }
    }
}

namespace UnityEditor.SceneManagement
{
    public static class EditorSceneManager
    {
        public static bool MarkSceneDirty(UnityEngine.SceneManagement.Scene scene) { return true; }
    }
}
