/*
 * Draws the editor panel that picks which layers a terrain generation produces, controls heatmap
 * display, and starts generation. Draw reads and writes shared state through the static Window and
 * through WindowMain's static Generator, SelectedTerrain, NoiseGenerator and HeatmapGenerator.
 * When the main button is pressed, Draw saves the settings as XML and disposes any previous
 * generator. It then builds a GPU or CPU generator, turns the six layer flags into a GeneratorType
 * bit mask, refreshes noise textures with CheckRenderTextures, and generates. At the end of every
 * call, Draw either puts the heatmap material on the selected terrain or resets the material, then
 * repaints scene views.
 */
#region References
using System;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Editor;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Generators;
using WorldCreatorEngine.Settings;
using WorldCreatorEngine.Utilities;
using Terrain = UnityEngine.Terrain;
#endregion

namespace WorldCreatorEngine.UI
{
    /// <summary>
    /// Holds the panel's description and layer flags as private fields marked SerializeField, so
    /// Unity serializes them along with the instance; all drawing and generation logic lives in
    /// Draw.
    /// </summary>
    [Serializable]
    public sealed class UIGenerate
    {
        #region Fields
        /// <summary>
        /// The foreach loops in Draw and CheckRenderTextures declare locals also named description,
        /// which hide this field inside those loops.
        /// </summary>
        [SerializeField]
        private UIGenerateDescription description;
        /// <summary>
        /// The six layer flags: the toggles in Draw write them, and both generation paths read them
        /// to build the GeneratorType mask.
        /// </summary>
        [SerializeField]
        private UIGenerateSettings settings;

        /// <summary>
        /// Resolved through WorldCreator.Window on every access, so Draw always works on whichever
        /// window is current; UIGeneral, UITexturing and UIObjects are all reached through it.
        /// </summary>
        private static WindowMain Window { get { return WorldCreator.Window; } }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor class.
        /// </summary>
        public UIGenerate()
        {
            // Both fields start as fresh instances, so a newly constructed panel can be drawn
            // before either property setter is used.
            description = new UIGenerateDescription();
            settings = new UIGenerateSettings();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets settings.
        /// </summary>
        public UIGenerateSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        /// <summary>
        /// Gets or sets description.
        /// </summary>
        public UIGenerateDescription Description
        {
            get { return description; }
            set { description = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Draws the UI.
        /// </summary>
        public void Draw()
        {
            // Draw main settings.
            GUILayout.BeginVertical("Box");
            // This row holds the heatmap toggle, the two heatmap colours and the on-demand
            // generation that heatmaps need.
            GUILayout.BeginHorizontal();
            {
                // Keeps the value from before this pass's toggle so a change made this pass can be
                // detected.
                bool preIsVisualizeHeatmaps = Window.UIGeneral.Settings.IsVisualizeHeatmaps;
                Window.UIGeneral.Settings.IsVisualizeHeatmaps = GUILayout.Toggle(Window.UIGeneral.Settings.IsVisualizeHeatmaps, "Visualize heatmaps");
                if (preIsVisualizeHeatmaps != Window.UIGeneral.Settings.IsVisualizeHeatmaps)
                {
                    // Only the switch from on to off acts here: if texturing generation was
                    // unticked, it is ticked again. Example: visualize was true and
                    // IsGenerateTexturing false; the user unticks the box, so the flag becomes
                    // true. Switching on changes nothing here.
                    if (preIsVisualizeHeatmaps && !settings.IsGenerateTexturing)
                        settings.IsGenerateTexturing = true;
                }

                GUILayout.Label("Base color:");
                // These two colours are pushed into the heatmap material as _Color and _HeatColor
                // at the end of Draw whenever visualization is on.
                Window.UIGeneral.Settings.HeatMaterialBasicColor = EditorGUILayout.ColorField(Window.UIGeneral.Settings.HeatMaterialBasicColor);
                GUILayout.Label("Heat color:");
                Window.UIGeneral.Settings.HeatMaterialHeatColor = EditorGUILayout.ColorField(Window.UIGeneral.Settings.HeatMaterialHeatColor);
                GUILayout.Label(" ");

                if (Window.UIGeneral.Settings.IsVisualizeHeatmaps)
                {
                    // Heatmaps need a generator that already holds a heightmap; if either is
                    // missing, the user is offered a generation.
                    if (WindowMain.Generator == null || WindowMain.Generator.Heightmap == null)
                    {
                        // The dialog is skipped while realtime generation is enabled. Because Draw
                        // repeats this check on each call, the offer can come back on later calls
                        // until a heightmap exists.
                        if (!Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled &&
                            EditorUtility.DisplayDialog(
                            "Unable to do that!", "A terrain generation is required to generate heatmaps.",
                            "Do it for me."))
                        {
                            // The old generator is disposed before the field is overwritten with a
                            // new one.
                            if (WindowMain.Generator != null)
                                WindowMain.Generator.Dispose();
                            // The GPU setting chooses Generator, otherwise HeightmapGenerator;
                            // both take the same general, texturing and objects panels.
                            if (Window.UIGeneral.Settings.IsUseGPU)
                                WindowMain.Generator = new Generator(Window.UIGeneral, Window.UITexturing, Window.UIObjects);
                            else
                                WindowMain.Generator = new HeightmapGenerator(Window.UIGeneral, Window.UITexturing, Window.UIObjects);

                            // Keeps the filters' processor type matching the generator type just
                            // chosen.
                            Window.UIGeneral.Settings.UpdateFilterProcessorType(Window.UIGeneral.Settings.IsUseGPU ? ProcessorType.GPU : ProcessorType.CPU);
                            // With random seed on, a new seed is drawn before each generation
                            // started from here.
                            if (Window.UIGeneral.Settings.IsRandomSeed)
                                Window.UIGeneral.Settings.Seed = MathHelper.Random.Next(0, int.MaxValue);

                            // Builds the layer mask from the flags. Example: only Terrain and
                            // Trees ticked gives Terrain | Trees; with nothing ticked the mask
                            // stays 0 and is passed as is. Unlike the main button, this path does
                            // not save XML, lock tile sizes, call CheckRenderTextures, collect
                            // garbage or change the realtime flag.
                            GeneratorType generatorType = 0;
                            if (settings.IsGenerateTerrain) generatorType |= GeneratorType.Terrain;
                            if (settings.IsGenerateTexturing) generatorType |= GeneratorType.Texturing;
                            if (settings.IsGenerateTrees) generatorType |= GeneratorType.Trees;
                            if (settings.IsGenerateDetails) generatorType |= GeneratorType.Details;
                            if (settings.IsGenerateDetailMeshes) generatorType |= GeneratorType.DetailMeshes;
                            if (settings.IsGenerateMeshes) generatorType |= GeneratorType.Meshes;

                            WindowMain.Generator.Generate(generatorType);
                        }
                    }
                }
            }
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            // Writes the generation-time display flag straight into the general settings.
            Window.UIGeneral.Settings.ShowInformation = GUILayout.Toggle(Window.UIGeneral.Settings.ShowInformation, "Show generation time");
            GUILayout.EndHorizontal();
            GUILayout.EndVertical();

            // Draw generation options.
            GUILayout.BeginHorizontal("Box");
            {
                GUILayout.BeginVertical();
                {
                    GUILayout.BeginHorizontal();
                    {
                        // Toggles write straight into settings; a generation reads them when it
                        // builds its mask.
                        settings.IsGenerateTerrain = GUILayout.Toggle(settings.IsGenerateTerrain, "Terrain", GUILayout.MaxWidth(75));
                    }
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    {
                        settings.IsGenerateTexturing = GUILayout.Toggle(settings.IsGenerateTexturing, "Texture", GUILayout.MaxWidth(75));
                    }
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical();

                GUILayout.FlexibleSpace();

                GUILayout.BeginVertical();
                {
                    GUILayout.BeginHorizontal();
                    {
                        settings.IsGenerateTrees = GUILayout.Toggle(settings.IsGenerateTrees, "Trees", GUILayout.MaxWidth(60));
                        // Each Delete button asks for confirmation first and acts only on the
                        // selected terrain; cancelling leaves everything unchanged.
                        if (GUILayout.Button("Delete", GUILayout.Width(25), GUILayout.Height(15)))
                        {
                            if (EditorUtility.DisplayDialog(
                                "Delete generated trees.",
                                "Trees are deleted from the heightmap asset.", "Thanks!", "Cancel"))
                            {
                                // Needs a Terrain component on SelectedTerrain; every tree
                                // instance is removed by assigning an empty array.
                                WindowMain.SelectedTerrain.GetComponent<Terrain>().terrainData.treeInstances = new TreeInstance[0];
                                // Looks for the child named exactly "terrain_trees". The loop
                                // stops after the first match, so the changed child count from
                                // DestroyImmediate never affects the index, and at most one such
                                // child is removed.
                                for (int i = 0; i < WindowMain.SelectedTerrain.gameObject.transform.childCount; i++)
                                {
                                    if (WindowMain.SelectedTerrain.gameObject.transform.GetChild(i).gameObject.name == "terrain_trees")
                                    {
                                        GameObject.DestroyImmediate(WindowMain.SelectedTerrain.gameObject.transform.GetChild(i).gameObject);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    {
                        settings.IsGenerateDetails = GUILayout.Toggle(settings.IsGenerateDetails, "Details", GUILayout.MaxWidth(60));
                        if (GUILayout.Button("Delete", GUILayout.Width(25), GUILayout.Height(15)))
                        {
                            if (EditorUtility.DisplayDialog(
                                "Deleted details",
                                "Details are deleted from the heightmap asset.", "Thanks!", "Cancel"))
                            {
                                // Assigning an empty array removes every detail prototype, whether
                                // or not it uses a prototype mesh.
                                WindowMain.SelectedTerrain.GetComponent<Terrain>().terrainData.detailPrototypes = new DetailPrototype[0];
                            }
                        }
                    }
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical();

                GUILayout.FlexibleSpace();

                GUILayout.BeginVertical();
                {
                    GUILayout.BeginHorizontal();
                    {
                        settings.IsGenerateDetailMeshes = GUILayout.Toggle(settings.IsGenerateDetailMeshes, "Detail meshes", GUILayout.MaxWidth(100));
                        if (GUILayout.Button("Delete", GUILayout.Width(25), GUILayout.Height(15)))
                        {
                            if (EditorUtility.DisplayDialog(
                                "Deleted detail-meshes",
                                "Detail-meshes are deleted from the heightmap asset.", "Thanks!", "Cancel"))
                            {
                                // Keeps only prototypes whose usePrototypeMesh is false. Example:
                                // grass (false), rock (true), fern (false) becomes grass, fern.
                                WindowMain.SelectedTerrain.GetComponent<Terrain>().terrainData.detailPrototypes = Array.FindAll(WindowMain.SelectedTerrain.GetComponent<Terrain>().terrainData.detailPrototypes, prototype => !prototype.usePrototypeMesh);
                            }
                        }
                    }
                    GUILayout.EndHorizontal();
                    GUILayout.BeginHorizontal();
                    {
                        settings.IsGenerateMeshes = GUILayout.Toggle(settings.IsGenerateMeshes, "Meshes", GUILayout.MaxWidth(100));
                        if (GUILayout.Button("Delete", GUILayout.Width(25), GUILayout.Height(15)))
                        {
                            if (EditorUtility.DisplayDialog(
                                "Deleted meshes",
                                "Meshes are deleted from the heightmap asset.", "Thanks!", "Cancel"))
                            {
                                // Same search as for trees, but for the first child named
                                // "Meshes"; only that child is destroyed.
                                for (int i = 0; i < WindowMain.SelectedTerrain.gameObject.transform.childCount; i++)
                                {
                                    if (WindowMain.SelectedTerrain.gameObject.transform.GetChild(i).gameObject.name == "Meshes")
                                    {
                                        GameObject.DestroyImmediate(WindowMain.SelectedTerrain.gameObject.transform.GetChild(i).gameObject);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical();
            }
            GUILayout.EndHorizontal();

            // Draw apply options.
            EditorGUILayout.BeginHorizontal();
            string generateButtonText;
            // With realtime generation on, the label is "Generate". Otherwise it is "Apply & Live
            // generate [GPU]" or "Apply & Live generate [CPU]", depending on the GPU setting.
            if (Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled)
                generateButtonText = "Generate";
            else
                generateButtonText = "Apply" + (Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled ? string.Empty : (Window.UIGeneral.Settings.IsUseGPU) ? " & Live generate [GPU]" : " & Live generate [CPU]");

            // On click, the order is: save settings, replace the generator, sync the processor
            // type and seed, build the mask, lock tile sizes, refresh noise textures, generate,
            // collect garbage, and turn realtime generation off.
            if (GUILayout.Button(generateButtonText, GUILayout.Height(40), GUILayout.ExpandWidth(true)))
            {
                // Save settings.
                ProjectHelper.SaveAsXML(WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>().Path);

                // Initialize generator.
                if (WindowMain.Generator != null)
                    WindowMain.Generator.Dispose();
                // Same generator choice as the heatmap path: Generator for GPU, HeightmapGenerator
                // for CPU, with the old one disposed first.
                if (Window.UIGeneral.Settings.IsUseGPU)
                    WindowMain.Generator = new Generator(Window.UIGeneral, Window.UITexturing, Window.UIObjects);
                else
                    WindowMain.Generator = new HeightmapGenerator(Window.UIGeneral, Window.UITexturing, Window.UIObjects);

                Window.UIGeneral.Settings.UpdateFilterProcessorType(Window.UIGeneral.Settings.IsUseGPU ? ProcessorType.GPU : ProcessorType.CPU);
                if (Window.UIGeneral.Settings.IsRandomSeed)
                    Window.UIGeneral.Settings.Seed = MathHelper.Random.Next(0, int.MaxValue);

                // Mask built the same way as in the heatmap path; each ticked flag sets its own
                // bit.
                GeneratorType generatorType = 0;
                if (settings.IsGenerateTerrain) generatorType |= GeneratorType.Terrain;
                if (settings.IsGenerateTexturing) generatorType |= GeneratorType.Texturing;
                if (settings.IsGenerateTrees) generatorType |= GeneratorType.Trees;
                if (settings.IsGenerateDetails) generatorType |= GeneratorType.Details;
                if (settings.IsGenerateDetailMeshes) generatorType |= GeneratorType.DetailMeshes;
                if (settings.IsGenerateMeshes) generatorType |= GeneratorType.Meshes;

                // Lock TileSize to heightmap resolution.
                foreach (TextureDescription description in Window.UITexturing.Settings.TextureDescriptions)
                {
                    // A locked description takes the heightmap resolution as its tile size.
                    // Example: resolution 513 sets TileSize to 513; unlocked descriptions keep
                    // their value.
                    if (description.LockToResolution)
                        description.TileSize = Window.UIGeneral.Settings.HeightmapResolution;
                }

                // Check render textures before genration.
                CheckRenderTextures();

                // Generate selected layers.
                WindowMain.Generator.Generate(generatorType);

                // Garbage collection.
                GC.Collect();

                // Turn off quick generation.
                if (Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled)
                    Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled = false;
            }
            EditorGUILayout.EndHorizontal();

            // Runs on every Draw, not only after generation. With visualization on, the terrain's
            // material is replaced each time; otherwise TexturingGenerator.ResetMaterial is
            // called.
            if (Window.UIGeneral.Settings.IsVisualizeHeatmaps)
            {
                // Unity uses materialTemplate only when the terrain's material type is Custom, so
                // that is set first.
                WindowMain.SelectedTerrain.GetComponent<Terrain>().materialType = Terrain.MaterialType.Custom;
                // Loaded by name from a Resources folder, so a material named
                // "WorldCreatorHeatmap" must exist there for the calls below.
                Material heatmapMaterial = Resources.Load<Material>("WorldCreatorHeatmap");
                WindowMain.SelectedTerrain.GetComponent<Terrain>().materialTemplate = heatmapMaterial;
                // The heatmap texture comes from WindowMain.HeatmapGenerator, and the colours from
                // the pickers drawn above.
                heatmapMaterial.SetTexture("_Heatmap", WindowMain.HeatmapGenerator.Texture);
                heatmapMaterial.SetColor("_Color", Window.UIGeneral.Settings.HeatMaterialBasicColor);
                heatmapMaterial.SetColor("_HeatColor", Window.UIGeneral.Settings.HeatMaterialHeatColor);
            }
            else
                TexturingGenerator.ResetMaterial();

            // Repaints every scene view so the material change shows at once.
            SceneView.RepaintAll();
        }

        /// <summary>
        /// Checks render textures.
        /// </summary>
        private void CheckRenderTextures()
        {
            // For texture, tree, detail, detail-mesh and mesh descriptions, makes sure each has a
            // RenderTexture and Texture2D pair sized to its square noisemap resolution. For any
            // part set to Dynamic, it then renders noise into that pair and points the description
            // at the Texture2D. Texture descriptions get a second pair for height noise.
            foreach (TextureDescription description in Window.UITexturing.Settings.TextureDescriptions)
            {
                // The pair is handled as a unit: if either one is missing, both are created at
                // MaskNoisemapResolution squared, with no depth buffer and ARGB32 without mipmaps.
                if (description.NoiseRenderTextureMask == null || description.NoiseTextureMask == null)
                {
                    description.NoiseRenderTextureMask = new RenderTexture(description.MaskNoisemapResolution, description.MaskNoisemapResolution, 0);
                    description.NoiseTextureMask = new Texture2D(description.MaskNoisemapResolution, description.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                }

                // Only the render texture's width is compared. Example: width 256 and resolution
                // 512 destroys both textures and recreates them at 512x512. A pair created just
                // above already matches, so this step is skipped.
                if (description.NoiseRenderTextureMask.width != description.MaskNoisemapResolution)
                {
                    UnityEngine.Object.DestroyImmediate(description.NoiseRenderTextureMask);
                    UnityEngine.Object.DestroyImmediate(description.NoiseTextureMask);
                    description.NoiseRenderTextureMask = new RenderTexture(description.MaskNoisemapResolution, description.MaskNoisemapResolution, 0);
                    description.NoiseTextureMask = new Texture2D(description.MaskNoisemapResolution, description.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                }

                // Same creation rule as the mask pair, sized by HeightNoisemapResolution.
                if (description.NoiseRenderTextureHeight == null || description.NoiseTextureHeight == null)
                {
                    description.NoiseRenderTextureHeight = new RenderTexture(description.HeightNoisemapResolution, description.HeightNoisemapResolution, 0);
                    description.NoiseTextureHeight = new Texture2D(description.HeightNoisemapResolution, description.HeightNoisemapResolution, TextureFormat.ARGB32, false);
                }

                // Same resize rule as the mask pair, checked against HeightNoisemapResolution.
                if (description.NoiseRenderTextureHeight.width != description.HeightNoisemapResolution)
                {
                    UnityEngine.Object.DestroyImmediate(description.NoiseRenderTextureHeight);
                    UnityEngine.Object.DestroyImmediate(description.NoiseTextureHeight);
                    description.NoiseRenderTextureHeight = new RenderTexture(description.HeightNoisemapResolution, description.HeightNoisemapResolution, 0);
                    description.NoiseTextureHeight = new Texture2D(description.HeightNoisemapResolution, description.HeightNoisemapResolution, TextureFormat.ARGB32, false);
                }

                // Only Dynamic masks are regenerated, using the description's scale, seed, octaves
                // and depth; for other types, Mask is left as it was.
                if (description.MaskType == TextureType.Dynamic)
                {
                    WindowMain.NoiseGenerator.WriteToTexture(
                        description.NoiseRenderTextureMask, description.NoiseTextureMask,
                        description.MaskNoiseScale, description.MaskNoiseSeed,
                        description.MaskNoiseOctaves, description.MaskNoiseDepth);
                    // Mask now refers to the same Texture2D that the noise was written into.
                    description.Mask = description.NoiseTextureMask;
                }

                // Height noise follows the same rule: only Dynamic regenerates, and HeightNoise is
                // then set to the height Texture2D.
                if (description.HeightNoiseType == TextureType.Dynamic)
                {
                    WindowMain.NoiseGenerator.WriteToTexture(
                        description.NoiseRenderTextureHeight, description.NoiseTextureHeight,
                        description.HeightNoiseScale, description.HeightNoiseSeed,
                        description.HeightNoiseOctaves, description.HeightNoiseDepth);
                    description.HeightNoise = description.NoiseTextureHeight;
                }
            }

            // Trees, details, detail meshes and meshes each repeat the mask steps: create if
            // missing, recreate on width mismatch, write noise when Dynamic. They have no
            // height-noise pair.
            foreach (TreeDescription description in Window.UIObjects.SettingTrees.Trees)
            {
                if (description.NoiseRenderTextureMask == null || description.NoiseTextureMask == null)
                {
                    description.NoiseRenderTextureMask = new RenderTexture(description.MaskNoisemapResolution, description.MaskNoisemapResolution, 0);
                    description.NoiseTextureMask = new Texture2D(description.MaskNoisemapResolution, description.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                }

                if (description.NoiseRenderTextureMask.width != description.MaskNoisemapResolution)
                {
                    UnityEngine.Object.DestroyImmediate(description.NoiseRenderTextureMask);
                    UnityEngine.Object.DestroyImmediate(description.NoiseTextureMask);
                    description.NoiseRenderTextureMask = new RenderTexture(description.MaskNoisemapResolution, description.MaskNoisemapResolution, 0);
                    description.NoiseTextureMask = new Texture2D(description.MaskNoisemapResolution, description.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                }

                if (description.MaskType == TextureType.Dynamic)
                {
                    WindowMain.NoiseGenerator.WriteToTexture(
                        description.NoiseRenderTextureMask, description.NoiseTextureMask,
                        description.MaskNoiseScale, description.MaskNoiseSeed,
                        description.MaskNoiseOctaves, description.MaskNoiseDepth);
                    description.Mask = description.NoiseTextureMask;
                }
            }

            // Detail descriptions follow the same mask rules as trees.
            foreach (DetailDescription description in Window.UIObjects.SettingDetails.Details)
            {
                if (description.NoiseRenderTextureMask == null || description.NoiseTextureMask == null)
                {
                    description.NoiseRenderTextureMask = new RenderTexture(description.MaskNoisemapResolution, description.MaskNoisemapResolution, 0);
                    description.NoiseTextureMask = new Texture2D(description.MaskNoisemapResolution, description.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                }

                if (description.NoiseRenderTextureMask.width != description.MaskNoisemapResolution)
                {
                    UnityEngine.Object.DestroyImmediate(description.NoiseRenderTextureMask);
                    UnityEngine.Object.DestroyImmediate(description.NoiseTextureMask);
                    description.NoiseRenderTextureMask = new RenderTexture(description.MaskNoisemapResolution, description.MaskNoisemapResolution, 0);
                    description.NoiseTextureMask = new Texture2D(description.MaskNoisemapResolution, description.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                }

                if (description.MaskType == TextureType.Dynamic)
                {
                    WindowMain.NoiseGenerator.WriteToTexture(
                        description.NoiseRenderTextureMask, description.NoiseTextureMask,
                        description.MaskNoiseScale, description.MaskNoiseSeed,
                        description.MaskNoiseOctaves, description.MaskNoiseDepth);
                    description.Mask = description.NoiseTextureMask;
                }
            }

            // Detail-mesh descriptions follow the same mask rules as trees.
            foreach (DetailMeshDescription description in Window.UIObjects.SettingDetailMeshes.DetailMeshes)
            {
                if (description.NoiseRenderTextureMask == null || description.NoiseTextureMask == null)
                {
                    description.NoiseRenderTextureMask = new RenderTexture(description.MaskNoisemapResolution, description.MaskNoisemapResolution, 0);
                    description.NoiseTextureMask = new Texture2D(description.MaskNoisemapResolution, description.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                }

                if (description.NoiseRenderTextureMask.width != description.MaskNoisemapResolution)
                {
                    UnityEngine.Object.DestroyImmediate(description.NoiseRenderTextureMask);
                    UnityEngine.Object.DestroyImmediate(description.NoiseTextureMask);
                    description.NoiseRenderTextureMask = new RenderTexture(description.MaskNoisemapResolution, description.MaskNoisemapResolution, 0);
                    description.NoiseTextureMask = new Texture2D(description.MaskNoisemapResolution, description.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                }

                if (description.MaskType == TextureType.Dynamic)
                {
                    WindowMain.NoiseGenerator.WriteToTexture(
                        description.NoiseRenderTextureMask, description.NoiseTextureMask,
                        description.MaskNoiseScale, description.MaskNoiseSeed,
                        description.MaskNoiseOctaves, description.MaskNoiseDepth);
                    description.Mask = description.NoiseTextureMask;
                }
            }

            // Mesh descriptions follow the same mask rules as trees.
            foreach (MeshDescription description in Window.UIObjects.SettingMeshes.Meshes)
            {
                if (description.NoiseRenderTextureMask == null || description.NoiseTextureMask == null)
                {
                    description.NoiseRenderTextureMask = new RenderTexture(description.MaskNoisemapResolution, description.MaskNoisemapResolution, 0);
                    description.NoiseTextureMask = new Texture2D(description.MaskNoisemapResolution, description.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                }

                if (description.NoiseRenderTextureMask.width != description.MaskNoisemapResolution)
                {
                    UnityEngine.Object.DestroyImmediate(description.NoiseRenderTextureMask);
                    UnityEngine.Object.DestroyImmediate(description.NoiseTextureMask);
                    description.NoiseRenderTextureMask = new RenderTexture(description.MaskNoisemapResolution, description.MaskNoisemapResolution, 0);
                    description.NoiseTextureMask = new Texture2D(description.MaskNoisemapResolution, description.MaskNoisemapResolution, TextureFormat.ARGB32, false);
                }

                if (description.MaskType == TextureType.Dynamic)
                {
                    WindowMain.NoiseGenerator.WriteToTexture(
                        description.NoiseRenderTextureMask, description.NoiseTextureMask,
                        description.MaskNoiseScale, description.MaskNoiseSeed,
                        description.MaskNoiseOctaves, description.MaskNoiseDepth);
                    description.Mask = description.NoiseTextureMask;
                }
            }
        }
        #endregion
    }
}
