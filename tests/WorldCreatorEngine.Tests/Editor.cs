using System;
using System.IO;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Editor;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Generators;
using WorldCreatorEngine.Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WorldCreatorEngine.Tests
{
    /// <summary>
    /// What the Unity editor does before a test: a project folder of the test's own, and World Creator opened through
    /// its menu item and drawn once (the licence prompt: every test begins behind the licence check).
    /// </summary>
    public abstract class Editor : IDisposable
    {
        protected readonly WindowMain Window;
        protected readonly string ProjectFolder;

        protected Editor()
        {
            // Each test gets a folder of its own under the temp path, so no test sees another's
            // files. Dispose deletes it with everything in it.
            ProjectFolder = Path.Combine(Path.GetTempPath(), "WorldCreatorTests-" + Guid.NewGuid().ToString("N"));
            // Every path the tests build from Application.dataPath lands in the test folder. The
            // "Assets/..." paths handed to AssetDatabase name the same files.
            Application.dataPath = Path.Combine(ProjectFolder, "Assets");
            Directory.CreateDirectory(Application.dataPath + "/WorldCreator/");
            Host.NewScene();
            // SelectedTerrain is static, so it would otherwise still hold the previous test's
            // terrain.
            WindowMain.SelectedTerrain = null;
            Host.OpenMenuItem("Window/World Creator Patched");
            Window = WorldCreator.Window;
            // A single draw, so every test starts from what the window shows first.
            Host.OnGUI(Window);
        }

        /// <summary>
        /// The window makes its panels as it does when a World Creator object is selected whose project is not saved yet;
        /// the terrains are small, to keep the tests fast.
        /// </summary>
        protected void MakePanels(int heightmapResolution = 64)
        {
            // Selecting an object whose reference names an unsaved file, then selecting nothing,
            // is what makes the window build its panels.
            var placeholder = new GameObject("Unsaved World Creator object");
            placeholder.AddComponent<WorldCreatorReference>().Filename = "unsaved.xml";
            Host.Select(placeholder);
            Host.Select(null);
            // Destroyed at once, so the scene holds only what the tests generate.
            UnityEngine.Object.DestroyImmediate(placeholder);
            // A resolution of 64 gives terrains of 65 x 65 heights, the size the tests read back.
            Window.UIGeneral.Settings.HeightmapResolution = heightmapResolution;
        }

        /// <summary>What the Generate button runs: a new terrain from the window's panels.</summary>
        protected GameObject GenerateNewTerrain()
        {
            // With no terrain selected, Generate makes a new terrain instead of regenerating the
            // old one.
            WindowMain.SelectedTerrain = null;
            return Generate(GeneratorType.Terrain);
        }

        /// <summary>What UIGenerate's Apply runs on the CPU: the selected terrain generated anew.</summary>
        protected GameObject Generate(GeneratorType type)
        {
            // HeightmapGenerator is the CPU path. It is stored where the window keeps its
            // generator, so later code sees it as the window's own.
            WindowMain.Generator = new HeightmapGenerator(Window.UIGeneral, Window.UITexturing, Window.UIObjects);
            WindowMain.Generator.Generate(type);
            return WindowMain.SelectedTerrain;
        }

        /// <summary>A 64 x 64 image file in the project, loaded as the editor loads an asset.</summary>
        protected static Texture2D TextureAsset(string name, Func<int, int, float> gray)
        {
            var texture = new Texture2D(64, 64);
            for (int y = 0; y < 64; y++)
                for (int x = 0; x < 64; x++)
                    texture.SetPixel(x, y, new Color(gray(x, y), gray(x, y), gray(x, y)));
            File.WriteAllBytes(Application.dataPath + "/" + name + ".png", texture.EncodeToPNG());
            return AssetDatabase.LoadAssetAtPath<Texture2D>("Assets/" + name + ".png");
        }

        /// <summary>A prefab file in the project (Unity's text form), loaded as the editor loads an asset.</summary>
        protected static GameObject PrefabAsset(string name)
        {
            // A minimal prefab holding one GameObject named after the file, so a loaded prefab's
            // name equals the name passed in.
            File.WriteAllText(Application.dataPath + "/" + name + ".prefab", "--- !u!1 &100000\nGameObject:\n  m_Name: " + name + "\n");
            return AssetDatabase.LoadAssetAtPath<GameObject>("Assets/" + name + ".prefab");
        }

        public void Dispose()
        {
            // The window closes before its project folder is removed.
            Window.Close();
            Directory.Delete(ProjectFolder, true);
        }
    }
}
