// A stand-in for Unity (UnityEngine): the application, its resources, the log and the attributes that
// World Creator uses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public static class Application
    {
        /// <summary>The Unity project's Assets folder (no trailing slash); the host sets it.</summary>
        public static string dataPath { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Assets");

        /// <summary>
        /// isPlaying and HasProLicense are fixed at false and OpenURL does nothing, while Unity
        /// reports play mode and the licence and opens the link.
        /// </summary>
        public static bool isPlaying { get { return false; } }

        public static bool HasProLicense() { return false; }

        public static void OpenURL(string url) { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    /// <summary>
    /// Loads the file of a path from the Resources folder that the build copies next to the program,
    /// and returns null where there is none.
    /// </summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>The same asset object for the same path and type, as long as it is not unloaded.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            lock (Loaded)
            {
                Object asset;
                if (!Loaded.TryGetValue(key, out asset)) Loaded[key] = asset = LoadFile<T>(path);
                return (T)asset;
            }
        }

        private static T LoadFile<T>(string path) where T : Object
        {
            string file = FindFile(path, typeof(T));
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);

            if (typeof(T) == typeof(Sprite)) return new Sprite { name = name, texture = LoadTexture(file) } as T;
            if (typeof(Texture).IsAssignableFrom(typeof(T))) return LoadTexture(file) as T;
            if (typeof(T) == typeof(Material)) return new Material(Shader.Find(ReadValue(file, "m_Shader"))) { name = name } as T;
            if (typeof(T) == typeof(Shader)) return Shader.Find(ReadValue(file, "Shader")) as T;
            if (typeof(T) == typeof(ComputeShader))
                return new ComputeShader(File.ReadLines(file).Where(l => l.StartsWith("#pragma kernel ")).Select(l => l.Substring(15).Trim())) { name = name } as T;
            if (typeof(T) == typeof(GameObject)) return LoadPrefab(file) as T;
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            lock (Loaded)
                foreach (string key in Loaded.Where(l => ReferenceEquals(l.Value, assetToUnload)).Select(l => l.Key).ToList()) Loaded.Remove(key);
        }

        private static string FindFile(string path, Type type)
        {
            string[] extensions =
                typeof(Texture).IsAssignableFrom(type) || type == typeof(Sprite) ? new[] { ".png", ".jpg" } :
                type == typeof(Material) ? new[] { ".mat" } :
                type == typeof(Shader) ? new[] { ".shader" } :
                type == typeof(ComputeShader) ? new[] { ".compute" } :
                type == typeof(GameObject) ? new[] { ".prefab" } : new string[0];
            return extensions.Select(e => Path.Combine(Folder, path + e)).FirstOrDefault(File.Exists);
        }

        internal static Texture2D LoadTexture(string file)
        {
            var texture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
            texture.LoadImage(File.ReadAllBytes(file));
            return texture;
        }

        /// <summary>The first "key: value" of a text asset, trimmed of quotes.</summary>
        private static string ReadValue(string file, string key)
        {
            string line = File.ReadLines(file).Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(key + " ") || l.StartsWith(key + ":"));
            return line == null ? string.Empty : line.Substring(key.Length).Trim(' ', ':', '"', '{', '}');
        }

        /// <summary>A prefab in Unity's text form: each "--- !u!" document names a component at its first line.</summary>
        internal static GameObject LoadPrefab(string file)
        {
            // Only the component types are read: unlike Unity, no field values or child objects of
            // the prefab are restored.
            var gameObject = new GameObject(ReadValue(file, "m_Name"));
            gameObject.MakeAsset();
            foreach (string line in File.ReadLines(file))
            {
                if (line.Length > 1 && char.IsLetter(line[0]) && line.TrimEnd().EndsWith(":") && line != "GameObject:" && line != "Transform:")
                {
                    Type type = typeof(GameObject).Assembly.GetType("UnityEngine." + line.TrimEnd().TrimEnd(':'));
                    if (type != null) gameObject.AddComponent(type);
                }
            }
            return gameObject;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get { return "Untitled"; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(); }
    }
}
