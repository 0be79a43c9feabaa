/*
 * Editor-only lookups: four methods find a single asset of one type by file name in the project's
 * AssetDatabase, and two scan every loaded assembly for a type by its simple name. Each asset
 * lookup takes the file name from the given path and strips its extension. It then searches with a
 * type filter and keeps only results whose file name without extension matches exactly. Finally it
 * loads the first match and logs each step as a warning. Both type lookups go through
 * GetLoadableTypes, so an assembly that only partly loads still contributes the types it could
 * resolve.
 */
using System;
using System.IO;
using UnityEditor;
using UnityEngine;

namespace WorldCreatorEngine.Utilities
{
    /// <summary>
    /// Contains common utilities for asset handling in editor
    /// </summary>
    public static class AssetHelper
    {
        /// <summary>
        /// Find a specific game object
        /// </summary>
        /// <param name="path">The path to look for</param>
        /// <param name="gameObject">The found game object</param>
        public static void FindGameObjectInAssets(string path, out GameObject gameObject)
        {
            // Every outcome, whether found or not, is logged through LogWarning, so these messages
            // appear as console warnings even on success.
            Debug.LogWarning("WorldCreatorEngine: Trying to find " + path + "...");
            var info = new FileInfo(path);

            // Only the file name is used and any directories in the path are ignored; for example,
            // "Assets/Props/Rock.prefab" becomes the search name "Rock".
            string searchName = info.Name;
            if (info.Extension != string.Empty)
            {
                searchName = info.Name.Replace(info.Extension, string.Empty);
            }

            // FindAssets can return assets whose names only contain the search text, so the next
            // line keeps only exact file-name matches; "Rock" would drop an asset named
            // "RockLarge".
            var guids = AssetDatabase.FindAssets(searchName + " t:gameObject");
            guids = Array.FindAll(guids, guid => Path.GetFileNameWithoutExtension(AssetDatabase.GUIDToAssetPath(guid)) == searchName);
            // When several assets share the exact name, the first GUID returned is used and the
            // others are ignored.
            if (guids.Length > 0)
            {
                gameObject = AssetDatabase.LoadAssetAtPath<GameObject>(AssetDatabase.GUIDToAssetPath(guids[0]));
                // If the match cannot be loaded as a GameObject, the out value is null and only a
                // warning is logged.
                if (gameObject == null)
                {
                    Debug.LogWarning("WorldCreatorEngine: Could not find " + path + ".");
                }
                else
                {
                    Debug.LogWarning("WorldCreatorEngine: Found " + path + ".");
                }
            }
            else
            {
                Debug.LogWarning("WorldCreatorEngine: Could not find " + path + ".");
                gameObject = null;
            }
        }

        /// <summary>
        /// Find a specified texture
        /// </summary>
        /// <param name="path">The path to look for</param>
        /// <param name="texture">The found texture</param>
        public static void FindTextureInAssets(string path, out Texture texture)
        {
            Debug.LogWarning("WorldCreatorEngine: Trying to find " + path + "...");
            var info = new FileInfo(path);

            string searchName = info.Name;
            if (info.Extension != string.Empty)
            {
                searchName = info.Name.Replace(info.Extension, string.Empty);
            }

            // Same lookup as FindGameObjectInAssets, but with the texture type filter; the out
            // value is null when nothing matches or the load fails.
            var guids = AssetDatabase.FindAssets(searchName + " t:texture");
            guids = Array.FindAll(guids, guid => Path.GetFileNameWithoutExtension(AssetDatabase.GUIDToAssetPath(guid)) == searchName);
            if (guids.Length > 0)
            {
                texture = AssetDatabase.LoadAssetAtPath<Texture>(AssetDatabase.GUIDToAssetPath(guids[0]));
                if (texture == null)
                {
                    Debug.LogWarning("WorldCreatorEngine: Could not find " + path + ".");
                }
                else
                {
                    Debug.LogWarning("WorldCreatorEngine: Found " + path + ".");
                }
            }
            else
            {
                Debug.LogWarning("WorldCreatorEngine: Could not find " + path + ".");
                texture = null;
            }
        }

        /// <summary>
        /// Find a specified texture 2d
        /// </summary>
        /// <param name="path">The path to look for</param>
        /// <param name="texture2D">The found texture 2d</param>
        public static void FindTexture2DInAssets(string path, out Texture2D texture2D)
        {
            Debug.LogWarning("WorldCreatorEngine: Trying to find " + path + "...");
            var info = new FileInfo(path);

            string searchName = info.Name;
            if (info.Extension != string.Empty)
            {
                searchName = info.Name.Replace(info.Extension, string.Empty);
            }

            // The texture2D filter narrows the search to 2D textures, and the result is loaded as
            // Texture2D.
            var guids = AssetDatabase.FindAssets(searchName + " t:texture2D");
            guids = Array.FindAll(guids, guid => Path.GetFileNameWithoutExtension(AssetDatabase.GUIDToAssetPath(guid)) == searchName);
            if (guids.Length > 0)
            {
                texture2D = AssetDatabase.LoadAssetAtPath<Texture2D>(AssetDatabase.GUIDToAssetPath(guids[0]));
                if (texture2D == null)
                {
                    Debug.LogWarning("WorldCreatorEngine: Could not find " + path + ".");
                }
                else
                {
                    Debug.LogWarning("WorldCreatorEngine: Found " + path + ".");
                }
            }
            else
            {
                Debug.LogWarning("WorldCreatorEngine: Could not find " + path + ".");
                texture2D = null;
            }
        }

        /// <summary>
        /// Find a specific material
        /// </summary>
        /// <param name="path">The path to look for</param>
        /// <param name="material">The found material</param>
        public static void FindMaterialInAssets(string path, out Material material)
        {
            Debug.LogWarning("WorldCreatorEngine: Trying to find " + path + "...");
            var info = new FileInfo(path);

            string searchName = info.Name;
            if (info.Extension != string.Empty)
            {
                searchName = info.Name.Replace(info.Extension, string.Empty);
            }

            // Same name-matching steps with the material filter; the first exact match is loaded
            // as a Material.
            var guids = AssetDatabase.FindAssets(searchName + " t:material");
            guids = Array.FindAll(guids, guid => Path.GetFileNameWithoutExtension(AssetDatabase.GUIDToAssetPath(guid)) == searchName);
            if (guids.Length > 0)
            {
                material = AssetDatabase.LoadAssetAtPath<Material>(AssetDatabase.GUIDToAssetPath(guids[0]));
                if (material == null)
                {
                    Debug.LogWarning("WorldCreatorEngine: Could not find " + path + ".");
                }
                else
                {
                    Debug.LogWarning("WorldCreatorEngine: Found " + path + ".");
                }
            }
            else
            {
                Debug.LogWarning("WorldCreatorEngine: Could not find " + path + ".");
                material = null;
            }
        }

        /// <summary>
        /// Checks if a specified type is available
        /// </summary>
        public static bool IsTypeAvailable(string name)
        {
            // Compares Type.Name, the simple name without its namespace, so "Foo" matches a class
            // named Foo in any namespace; the search stops at the first hit.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var types = GetLoadableTypes(assembly);

                foreach (var type in types)
                {
                    // Null entries come from GetLoadableTypes when a type in a partly loadable
                    // assembly could not be resolved, so they must be skipped.
                    if (type != null && type.Name == name)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The types of an assembly that can be loaded (those whose dependencies can't be resolved are null)
        /// </summary>
        private static Type[] GetLoadableTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException exception)
            {
                // ReflectionTypeLoadException.Types holds the types that did load, with null in
                // place of each one that failed.
                return exception.Types;
            }
        }

        /// <summary>
        /// Find an specific type by name
        /// </summary>
        public static Type FindType(string name)
        {
            // Assemblies and their types are searched in the order returned, so if two assemblies
            // hold types with the same simple name, the first one found is returned; null means
            // none matched.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();

            foreach (var assembly in assemblies)
            {
                var types = GetLoadableTypes(assembly);

                foreach (var type in types)
                {
                    if (type != null && type.Name == name)
                    {
                        return type;
                    }
                }
            }

            return null;
        }
    }
}
