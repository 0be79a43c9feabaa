/*
 * Draws the general-settings panel of the terrain editor window and writes each edited value
 * straight back into a serializable settings object, while a second object holds only view state
 * such as the scroll position, selected mask and filter, and foldouts. Draw runs once per editor
 * GUI pass: it first rebuilds the mask names, then scans every mask's filters to decide whether
 * GPU options may be offered. It then lays out the option groups top to bottom, pushing some
 * values onto the selected terrain's Terrain component as it goes. The mask and filter lists are
 * edited in place through index-based selection, and after any change the heatmap preview can be
 * regenerated from the selected filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Filters;
using WorldCreatorEngine.Filters.Values;
using WorldCreatorEngine.Settings;
using WorldCreatorEngine.Masks;
using WorldCreatorEngine.Utilities;
using UnityEditor;
using WorldCreatorEngine.Editor;

namespace WorldCreatorEngine.UI
{
    /// <summary>
    /// Holds the general editor state for the window; the class is serializable, and both fields
    /// carry SerializeField, so Unity keeps them across editor reloads.
    /// </summary>
    [Serializable]
    public sealed class UIGeneral
    {
        private static class UI
        {
            /// <summary>
            /// Builds a fresh GUIStyle from the skin's "box" style on every access, so callers each
            /// get their own instance and changes to one never leak into the shared skin style.
            /// </summary>
            public static GUIStyle StyleThickBox { get { return new GUIStyle("box"); } }
        }

        #region Fields (2) 

        /// <summary>
        /// View-only state: scroll position, mask and filter selection, the cached mask names and
        /// the foldout flags, kept apart from the values that drive generation.
        /// </summary>
        [SerializeField]
        private UIGeneralDescription description;
        /// <summary>
        /// The generation values edited by this panel, exposed through Settings so other panels and
        /// the generator read the same instance.
        /// </summary>
        [SerializeField]
        private UIGeneralSettings settings;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// Starts both members with new, empty objects so Draw can dereference them without null
        /// checks on first use.
        /// </summary>
        public UIGeneral()
        {
            description = new UIGeneralDescription();
            settings = new UIGeneralSettings();
        }

        #endregion Constructors 

        #region Properties (1) 

        /// <summary>
        /// Other parts of the window reach these values through
        /// WorldCreator.Window.UIGeneral.Settings; the setter replaces the whole object, and Draw
        /// then edits the new instance.
        /// </summary>
        public UIGeneralSettings Settings
        {
            get
            {
                return settings;
            }
            set
            {
                settings = value;
            }
        }

        #endregion Properties 

        #region Methods (2) 

        /// <summary>
        /// Immediate-mode drawing: each control takes the current value and returns the edited one,
        /// which is written back at once, so every field is read and rewritten on every GUI event.
        /// The Begin/End layout calls must stay balanced on every path, including the early
        /// branches, or Unity reports mismatched layout groups.
        /// </summary>
        public void Draw()
        {
            // Loop variables for the GPU scan below; they hold the last mask and filter visited.
            IFilter filter = null;
            Mask mask = null;

            // Button-based style for the mask and filter selection grids further down.
            GUIStyle iconGridStyle = new GUIStyle(GUI.skin.button);
            GUIStyle iconGridStyleSmall = new GUIStyle(GUI.skin.button)
            {
                fixedWidth = UIHelper.UIPreviewDimensionSmall,
                fixedHeight = UIHelper.UIPreviewDimensionSmall,
            };

            // Must run before the mask grid is drawn, because the grid reads
            // description.MaskNames, which this call rebuilds from the current mask list.
            CheckSupport();

            // The scroll view opened here wraps every option group and is closed near the end of
            // the method, just before the heatmap preview step.
            description.ScrollPosition = EditorGUILayout.BeginScrollView(description.ScrollPosition);

            // Stays true only while no enabled filter lacks GPU support; a single enabled CPU-only
            // filter in any mask, even a deactivated mask, turns it false.
            bool isAllFilterGPU = true;

            foreach (Mask inputMask in Settings.Masks)
            {
                mask = inputMask;
                foreach (IFilter inputFilter in mask.Filters)
                {
                    filter = inputFilter;
                    // GPU-capable filters never affect the flag, whether enabled or not, so only
                    // enabled CPU-only filters can clear it.
                    if (filter.IsGPUPowered == true)
                        continue;
                    if (filter.IsEnabled == true)
                    {
                        // The local is set to false just before the test, so the inner branch
                        // always runs once an enabled CPU-only filter is reached; the outer flag
                        // then stays false for the rest of the scan.
                        bool isAllFilterGPULocal = false;
                        if (isAllFilterGPULocal == false && isAllFilterGPU == true)
                        {
                            isAllFilterGPU = false;
                        }
                    }
                }
            }

            // Options ----------------------------------------------------------------------
            EditorGUILayout.BeginVertical(UI.StyleThickBox);
            // GPU options appear only when both checks pass; if any enabled filter is CPU-only,
            // the else branch forces both GPU settings off even on capable hardware.
            if (isAllFilterGPU == true && SystemInfo.graphicsShaderLevel >= 50) // SM 5.0 and above
            {
                UIHelper.MessageGUI(
                    "Using the GPU can massively increase the heightmap generation speed. \nUse it for best experience on single terrain scenes and when you are using in editor operations.",
                    MessageType.Info);

                // Real-time Terrain Generation
                EditorGUILayout.BeginHorizontal();
                GUILayout.Label("Real-time Terrain Generation", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                // The toggle value is written before the branches below, so they act on the value
                // the user just set.
                Settings.IsRealtimeTerrainGenerationEnabled = EditorGUILayout.Toggle(Settings.IsRealtimeTerrainGenerationEnabled);
                if (Settings.IsRealtimeTerrainGenerationEnabled == true)
                {
                    // Real-time generation needs the GPU path, so turning it on also turns GPU use
                    // on, and the separate GPU toggle is hidden below.
                    Settings.IsUseGPU = true;
                }
                else
                {
                    // This branch runs on every GUI pass while real-time generation is off, not
                    // only when it is switched off: any existing preview terrain is destroyed and
                    // the selected terrain's Terrain component is re-enabled each time.
                    if (WindowMain.PreviewTerrain != null)
                    {
                        UnityEngine.Object.DestroyImmediate(WindowMain.PreviewTerrain);
                    }

                    // Relies on WindowMain.SelectedTerrain being set and carrying a Terrain
                    // component; the same precondition holds for each later write to that
                    // component in this method.
                    WindowMain.SelectedTerrain.GetComponent<Terrain>().enabled = true;
                }

                EditorGUILayout.EndHorizontal();

                // Use GPU (only selectable when real-time generation is off)
                if (settings.IsRealtimeTerrainGenerationEnabled == false)
                {
                    EditorGUILayout.BeginHorizontal();
                    GUILayout.Label("Use GPU", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                    Settings.IsUseGPU = EditorGUILayout.Toggle(Settings.IsUseGPU);
                    EditorGUILayout.EndHorizontal();
                }

            }
            else
            {
                // Forces both GPU settings off each pass in this branch, so values loaded from
                // saved settings cannot keep GPU mode on when the shader level is too low or a
                // CPU-only filter is enabled.
                Settings.IsUseGPU = false;
                Settings.IsRealtimeTerrainGenerationEnabled = false;
                UIHelper.MessageGUI(
                    "Your GPU is not supporting SM 5.0 or above. The filters can't be rendered in GPU, if you want please update the driver, please find more information: http://docs.unity3d.com/Manual/SL-ShaderCompileTargets",
                    MessageType.Warning);
            }

            // Reads the same settings instance through the window's static path. While real-time
            // generation is on, the random-seed toggle is hidden but IsRandomSeed keeps its last
            // value and still decides whether the seed field below appears.
            if (WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled == false)
            {
                // Random seed
                EditorGUILayout.BeginHorizontal();
                GUILayout.Label("Select the terrain seed randomly", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                Settings.IsRandomSeed = EditorGUILayout.Toggle(Settings.IsRandomSeed);
                EditorGUILayout.EndHorizontal();
            }

            EditorGUILayout.BeginHorizontal();
            // An explicit seed can be entered only when random seeding is off; the Begin/End pair
            // around it is emitted either way so the layout stays balanced.
            if (Settings.IsRandomSeed == false)
            {
                GUILayout.Label("Specify terrain seed", GUILayout.MaxWidth(UIHelper.UILabelWidth));

                Settings.Seed = EditorGUILayout.IntField(Settings.Seed);
            }
            EditorGUILayout.EndHorizontal();

            EditorGUILayout.EndVertical();


            UIHelper.MessageGUI("The below variables are global and used by many external components and filter operations as configuration. Normally you don't need to set these but for an usable terrain, it's necessary at least sun light. You can also save your settings, for more info press to question mark at right corner of window.", MessageType.Info);

            GUILayout.BeginHorizontal(UI.StyleThickBox);
            GUILayout.Label("Auto light angle", GUILayout.Width(UIHelper.UILabelWidth));
            // The last argument allows scene objects as well as assets, so a light from the open
            // scene can be assigned.
            settings.Sun = (Light)EditorGUILayout.ObjectField(settings.Sun, typeof(Light), true);
            GUILayout.EndHorizontal();


            UIHelper.MessageGUI("Specifiy the desired sea material for underwater filters (erosion), mean sea level (affects heatmaps and some filters) and the opaqueness of heatmaps, to control the investigation over it.", MessageType.Info);

            GUILayout.BeginVertical(UI.StyleThickBox);
            GUILayout.BeginHorizontal();
            GUILayout.Label("Sea plane", GUILayout.Width(UIHelper.UILabelWidth));
            settings.SeaPlane = (GameObject)EditorGUILayout.ObjectField(settings.SeaPlane, typeof(GameObject), true);
            GUILayout.EndHorizontal();

            // With no sea plane, the level is set by hand on a 0 to 1 slider. With a plane, the
            // slider is hidden and the level is derived on every pass as plane height /
            // TerrainRealHeight (the *100 and /100 cancel), clamped to 0..1; for example a plane
            // at y = 50 over a terrain height of 200 gives 0.25, and a plane at y = 300 gives 1.
            if (settings.SeaPlane == null)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Mean sea level", GUILayout.Width(UIHelper.UILabelWidth));
                settings.MeanSeaLevel = EditorGUILayout.Slider(settings.MeanSeaLevel, 0f, 1f);
                GUILayout.EndHorizontal();
            }
            else
                settings.MeanSeaLevel = Mathf.Clamp((float)settings.SeaPlane.transform.position.y * 100f / settings.TerrainRealHeight / 100f, 0f, 1f);

            GUILayout.EndVertical();

            UIHelper.MessageGUI("Below you can specify an existing terrain or a grayscale heightmap to apply operations in to it, there is few operations available. In most of cases, the size of input heightmap must be power of 2.", MessageType.Info);

            EditorGUILayout.BeginVertical(UI.StyleThickBox);


            // The warning shows for any saved resolution above 4096; the third argument is passed
            // as false, unlike the plain two-argument message calls.
            if (settings.HeightmapResolution > 4096)
                UIHelper.MessageGUI("You can use higher heightmap resolutions in normal terrain. This configuration is also possible with GPU in normal terrain generation, too.", MessageType.Warning, false);

            // Heightmap resolution
            EditorGUILayout.BeginHorizontal();
            // Kept so a change made by the popup below can be detected on this pass.
            var previousResolution = settings.HeightmapResolution;
            GUILayout.Label("Heightmap Resolution", GUILayout.MaxWidth(UIHelper.UILabelWidth));
            // The popup index is the resolution's base-2 logarithm minus 6, and the chosen index
            // maps back as 2^(6 + index); for example 1024 gives log 10, index 4, and index 4
            // returns 1024. This assumes the enum names are listed from 64 upward in consecutive
            // powers of two and that the stored value is a power of two; any other value is
            // truncated by the cast to the nearest lower index.
            settings.HeightmapResolution = (int)Math.Pow(2, 6 + EditorGUILayout.Popup((int)Math.Log(Convert.ToDouble(settings.HeightmapResolution), 2) - 6,
                Enum.GetNames(typeof(HeightmapResolutionTypeProfessional))));
            // A resolution change only takes effect through regeneration, so when terrain
            // generation is not already requested the user is asked, and confirming sets the
            // generate flag that the generate panel reads.
            if (previousResolution != settings.HeightmapResolution && WorldCreator.Window.UIGenerate.Settings.IsGenerateTerrain == false)
            {
                if (EditorUtility.DisplayDialog("Warning", "You need to regenerate terrain, because it's required to apply heightmap resolution, are you OK with this?", "OK"))
                {
                    WorldCreator.Window.UIGenerate.Settings.IsGenerateTerrain = true;
                }
            }

            // When real-time mode is on and the resolution reaches 4096 or more, a dialog is shown
            // on this pass; confirming it drops the resolution to 2048, and dismissing it leaves
            // the value as it is.
            if (settings.IsRealtimeTerrainGenerationEnabled == true &&
                settings.HeightmapResolution >= 4096)
            {
                if (EditorUtility.DisplayDialog("Warning", "Real-time terrain generation supported 8192 heightmaps in limited rendering. In resolutions more than this resolution, it's possible to use CPU generation.", "OK"))
                {
                    settings.HeightmapResolution = 2048;
                }
            }
            EditorGUILayout.EndHorizontal();

            // The number of level-strength sliders equals log2 of the resolution, for example 10
            // at 1024 or 13 at 8192. InputTerrainLevelStrengths and each filter's Levels must hold
            // at least that many entries, since both loops below index them directly.
            int heightmapResolutionValue = (int)Math.Log((double)settings.HeightmapResolution, 2);

            // Fixed size
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label("Fixed Size Ratio", GUILayout.MaxWidth(UIHelper.UILabelWidth));
            // Read into a local first so the switch from off to on can be detected before the
            // setting is overwritten.
            var isFixedSize = EditorGUILayout.Toggle(settings.FixedSizeRatio);
            if (isFixedSize == true && this.Settings.FixedSizeRatio == false)
            {
                // The height/width ratio is captured only when the toggle turns on, and it stays
                // fixed while the toggle remains on; for example width 1000 and height 600 give
                // 0.6.
                settings.CurrentSizeRatio = (float)settings.TerrainRealHeight / (float)settings.TerrainRealWidth;
            }
            settings.FixedSizeRatio = isFixedSize;
            EditorGUILayout.EndHorizontal();

            // Terrain size X
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label("Terrain Size X", GUILayout.MaxWidth(UIHelper.UILabelWidth));
            var terrainWidth = EditorGUILayout.IntField(settings.TerrainRealWidth);
            // With the ratio locked, a new width drives the height: at ratio 0.6, typing width
            // 2000 sets height to round(2000 * 0.6) = 1200. The width itself is written afterwards
            // either way.
            if (settings.FixedSizeRatio == true && terrainWidth != settings.TerrainRealWidth)
            {
                settings.TerrainRealHeight = (Mathf.RoundToInt(terrainWidth * settings.CurrentSizeRatio));
            }
            settings.TerrainRealWidth = terrainWidth;
            EditorGUILayout.EndHorizontal();

            // Terrain size Y
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label("Terrain Size Y", GUILayout.MaxWidth(UIHelper.UILabelWidth));
            var terrainHeight = EditorGUILayout.IntField(settings.TerrainRealHeight);
            // The reverse case: at ratio 0.6, typing height 300 sets width to round(300 / 0.6) =
            // 500. Because the width row runs first, a width edit has already updated the stored
            // height, so that height is not seen as a new edit here.
            if (settings.FixedSizeRatio == true && terrainHeight != settings.TerrainRealHeight)
            {
                settings.TerrainRealWidth = (Mathf.RoundToInt(terrainHeight / settings.CurrentSizeRatio));
            }
            settings.TerrainRealHeight = terrainHeight;
            EditorGUILayout.EndHorizontal();

            // The message depends on the pixel error saved from an earlier pass, since it is drawn
            // before the slider below.
            if (settings.PixelError < 1)
                UIHelper.MessageGUI("Any desired terrain size may found but this size is not real terrain dimensions after generation, roughly the height of terrain will multiply with 3.3f float.", MessageType.Warning, false);

            // Pixel Error
            settings.PixelError = EditorGUILayout.Slider("Terrain Pixel Error", settings.PixelError, 0.1f, 20f);
            // Written to the selected terrain on every pass so the scene reflects the slider
            // immediately; the shadows, base map distance and detail settings below work the same
            // way.
            WindowMain.SelectedTerrain.GetComponent<Terrain>().heightmapPixelError = settings.PixelError;

            // Cast shadows
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label("Cast shadows", GUILayout.MaxWidth(UIHelper.UILabelWidth));
            settings.CastShadows = EditorGUILayout.Toggle(settings.CastShadows);
            EditorGUILayout.EndHorizontal();
            WindowMain.SelectedTerrain.GetComponent<Terrain>().castShadows = settings.CastShadows;

            // Basemap distance
            settings.BasemapDistance = EditorGUILayout.Slider("Base Map Distance", settings.BasemapDistance, 1f, 10000f);
            // The slider limits the value to 1..10000 before it reaches the terrain.
            WindowMain.SelectedTerrain.GetComponent<Terrain>().basemapDistance = settings.BasemapDistance;

            // Controlmap resolution
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label("Control Map Resolution", GUILayout.MaxWidth(UIHelper.UILabelWidth));
            // Same log/power mapping as the heightmap popup, offset by 4: a stored 512 gives log 9
            // and index 5, and index 5 maps back to 2^9 = 512. The enum names must list
            // consecutive powers of two starting at 16.
            settings.ControlmapResolution = (int)Math.Pow(2, 4 + EditorGUILayout.Popup((int)Math.Log(Convert.ToDouble(settings.ControlmapResolution), 2) - 4,
                Enum.GetNames(typeof(ControlmapResolutionType))));
            EditorGUILayout.EndHorizontal();

            // Detailmap resolution
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label("Details Resolution", GUILayout.MaxWidth(UIHelper.UILabelWidth));
            // Uses the same offset-4 mapping as the control map popup above.
            settings.DetailmapResolution = (int)Math.Pow(2, 4 + EditorGUILayout.Popup((int)Math.Log(Convert.ToDouble(settings.DetailmapResolution), 2) - 4,
                Enum.GetNames(typeof(DetailmapResolutionType))));
            // The control map is raised to at least the detail resolution; for example detail 1024
            // with control 512 leaves both at 1024. It is never lowered when the detail resolution
            // drops again.
            if (settings.DetailmapResolution > settings.ControlmapResolution)
                settings.ControlmapResolution = settings.DetailmapResolution;
            EditorGUILayout.EndHorizontal();

            // Detail distance
            GUILayout.BeginHorizontal();
            GUILayout.Label("Detail Distance", GUILayout.Width(UIHelper.UILabelWidth));
            // The integer slider limits the distance to 1..500.
            settings.DetailDistance = EditorGUILayout.IntSlider(settings.DetailDistance, 1, 500);
            GUILayout.EndHorizontal();
            WindowMain.SelectedTerrain.GetComponent<Terrain>().detailObjectDistance = settings.DetailDistance;

            // Detail Density
            GUILayout.BeginHorizontal();
            settings.DetailDensity = EditorGUILayout.Slider("Detail Density", settings.DetailDensity, 0f, 1f);
            GUILayout.EndHorizontal();
            WindowMain.SelectedTerrain.GetComponent<Terrain>().detailObjectDensity = settings.DetailDensity;

            EditorGUILayout.EndVertical();

            UIHelper.MessageGUI("After the terrain generation, you may to need to visualize the basemap in top of terrain, default terrain shader is good enough but I highly recommend you to use ReliefTerrainPack because in some of cases, the look is more realistic.", MessageType.Info);

            // Material type
            EditorGUILayout.BeginVertical(UI.StyleThickBox);
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label("Material Type", GUILayout.MaxWidth(UIHelper.UILabelWidth));
            // Casting the popup index to the enum assumes its members are numbered 0 to n-1 in
            // declaration order, matching Enum.GetNames; the same holds for every enum popup in
            // this method.
            settings.MaterialType = (MaterialType)EditorGUILayout.Popup((int)Settings.MaterialType,
                Enum.GetNames(typeof(MaterialType)));
            EditorGUILayout.EndHorizontal();

            // Only the Gradient type shows a texture field; the texture already assigned is kept
            // when another type is chosen.
            if (settings.MaterialType == MaterialType.Gradient)
            {
                settings.MaterialGradientTexture = (Texture2D)EditorGUILayout.ObjectField(
                    "Gradient Texture",
                    settings.MaterialGradientTexture,
                    typeof(Texture2D), true);
            }
            else if (settings.MaterialType == MaterialType.ReliefTerrainPack)
            {
                // When the availability check reports no ReliefTerrain type, only an advisory
                // message is shown; the material type stays selected.
                if (!AssetHelper.IsTypeAvailable("ReliefTerrain"))
                    UIHelper.MessageGUI("For using this shader, must import the \"ReliefTerrainPack\". Go to asset store and import now.", MessageType.Info, false);
            }

            // For the listed material types, a ReliefTerrain component left on the selected
            // terrain can be removed with this button; it is looked up by type name, so no
            // compile-time reference to that type is needed.
            if (settings.MaterialType == MaterialType.Gradient ||
                settings.MaterialType == MaterialType.BuiltInStandard ||
                settings.MaterialType == MaterialType.BuiltInLegacyDiffuse ||
                settings.MaterialType == MaterialType.BuiltInLegacySpecular ||
                settings.MaterialType == MaterialType.Custom)
            {
                if (WindowMain.SelectedTerrain.GetComponent("ReliefTerrain") != null)
                    if (GUILayout.Button("Remove ReliefTerrain component"))
                    {
                        UnityEngine.Object.DestroyImmediate(WindowMain.SelectedTerrain.GetComponent("ReliefTerrain"));
                    }
            }

            EditorGUILayout.BeginHorizontal();
            GUILayout.FlexibleSpace();
            // Outside Custom mode the custom material is reset to null on every pass, so switching
            // away and back requires assigning it again.
            if (settings.MaterialType == MaterialType.Custom)
            {
                this.Settings.CustomMaterial =
           (Material)EditorGUILayout.ObjectField(this.Settings.CustomMaterial, typeof(Material), true,
               GUILayout.MinWidth(223));
            }
            else
            {
                this.Settings.CustomMaterial = null;
            }
            EditorGUILayout.EndHorizontal();

            EditorGUILayout.EndVertical();

            UIHelper.MessageGUI("The one of the most important settings is specifing an input terrain because this allows to operate into existing terrains. Also you can specify a height texture instead of a terrain. To do this, you need a grayscale 16 bit/32 bit heightmap before the operation. Enable the grayscale checkbox to do operation with grayscale as intended.", MessageType.Info);

            // Input terrain for modify existing terrain operation such as Levels etc.
            GUILayout.BeginVertical(UI.StyleThickBox);
            GUILayout.BeginHorizontal();
            GUILayout.Label("Input Type", GUILayout.Width(UIHelper.UILabelWidth));
            settings.InputTerrainType = (InputTerrainType)EditorGUILayout.Popup((int)settings.InputTerrainType,
                Enum.GetNames(typeof(InputTerrainType)));
            EditorGUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            // When the input type is not UnityTerrain, the texture branch below is drawn instead.
            if ((int)settings.InputTerrainType == (int)InputTerrainType.UnityTerrain)
            {
                // Kept so the import dialog fires only when the object field actually changes the
                // terrain, not on every pass.
                Terrain prevInputTerrain = settings.InputTerrain;
                GUILayout.Label("Input Terrain", GUILayout.Width(UIHelper.UILabelWidth));
                settings.InputTerrain = (Terrain)EditorGUILayout.ObjectField(settings.InputTerrain, typeof(Terrain), true);
                // Confirming replaces the texturing, tree, detail and detail-mesh lists with the
                // prototypes of the chosen terrain; declining keeps the new terrain as input but
                // leaves those lists untouched. Because && short-circuits, the dialog is shown
                // only when the terrain is non-null and different.
                if (settings.InputTerrain != null && prevInputTerrain != settings.InputTerrain && EditorUtility.DisplayDialog("Warning", "Do you want to use this terrain settings for current terrain (all layer operations data such as textures, tree, detail and detail mesh information will be removed)?", "Yes", "No"))
                {
                    // The four lists are cleared first so the copy below fills them with the input
                    // terrain's prototypes alone, without duplicating earlier entries.
                    WorldCreator.Window.UITexturing.Settings.Clear();
                    WorldCreator.Window.UIObjects.SettingTrees.Clear();
                    WorldCreator.Window.UIObjects.SettingDetails.Clear();
                    WorldCreator.Window.UIObjects.SettingDetailMeshes.Clear();

                    // Assumes the field value still has a Terrain component; the typed object
                    // field normally ensures this.
                    TerrainData terrainData = settings.InputTerrain.GetComponent<Terrain>().terrainData;

                    // Each splat prototype becomes one texture description, in order, with its
                    // diffuse and normal maps, metallic value and the X component of its tile
                    // size; the Y tile size is not carried over.
                    for (int i = 0; i < terrainData.splatPrototypes.Length; i++)
                    {
                        TextureDescription textureDescription = new TextureDescription();
                        textureDescription.MapDiffuse = terrainData.splatPrototypes[i].texture;
                        textureDescription.MapNormal = terrainData.splatPrototypes[i].normalMap;
                        textureDescription.Metallic = terrainData.splatPrototypes[i].metallic;
                        textureDescription.TileSize = terrainData.splatPrototypes[i].tileSize.x;
                        WorldCreator.Window.UITexturing.Settings.TextureDescriptions.Add(textureDescription);
                    }

                    // Save new terrain settings with given terrain then layer operation more rapid
                    WorldCreator.Window.QuickSaveTerrain();

                    // Take over tree settings
                    for (int i = 0; i < terrainData.treePrototypes.Length; i++)
                    {
                        // Only the prefab of each tree prototype is copied; other tree prototype
                        // settings are not taken over.
                        TreeDescription treeDescription = new TreeDescription();
                        treeDescription.Prefab = terrainData.treePrototypes[i].prefab;
                        WorldCreator.Window.UIObjects.SettingTrees.Trees.Add(treeDescription);
                    }

                    // Save new tree settings with given terrain then layer operation more rapid
                    WorldCreator.Window.QuickSaveTerrain();

                    // Take over details settings
                    for (int i = 0; i < terrainData.detailPrototypes.Length; i++)
                    {
                        // Detail prototypes are split by usePrototypeMesh: texture-based ones go
                        // to the detail list, mesh-based ones go to the detail-mesh list with
                        // their prototype object as the prefab.
                        if (terrainData.detailPrototypes[i].usePrototypeMesh == false)
                        {
                            DetailDescription detailDescription = new DetailDescription();
                            detailDescription.Texture = terrainData.detailPrototypes[i].prototypeTexture;

                            WorldCreator.Window.UIObjects.SettingDetails.Details.Add(detailDescription);
                        }
                        else
                        {
                            DetailMeshDescription detailMeshDescription = new DetailMeshDescription();
                            detailMeshDescription.Prefab = terrainData.detailPrototypes[i].prototype;

                            WorldCreator.Window.UIObjects.SettingDetailMeshes.DetailMeshes.Add(detailMeshDescription);
                        }
                    }
                    // Save new detail settings with given terrain then layer operation more rapid
                    WorldCreator.Window.QuickSaveTerrain();
                }
            }
            else
            {
                GUILayout.Label("Input Texture", GUILayout.Width(UIHelper.UILabelWidth));
                // The texture field is offered instead of a terrain when the input type is not
                // UnityTerrain.
                settings.InputTerrainTexture =
                      (Texture2D)EditorGUILayout.ObjectField(settings.InputTerrainTexture, typeof(Texture2D), true);

                if (settings.InputTerrainTexture != null)
                {
                    // Unity only lets scripts read pixel data from textures imported as readable,
                    // so a non-readable input texture is switched to readable and reimported at
                    // once, changing the asset's import settings on disk.
                    var path = AssetDatabase.GetAssetPath(settings.InputTerrainTexture);
                    // The cast assumes the asset's importer is a TextureImporter, so the assigned
                    // texture is expected to be an imported texture asset.
                    var textureImporter = (TextureImporter)AssetImporter.GetAtPath(path);
                    if (!textureImporter.isReadable)
                    {
                        textureImporter.isReadable = true;
                        AssetDatabase.ImportAsset(path, ImportAssetOptions.ForceUpdate);
                        Debug.LogWarning("Texture is not readable, automatically set as readable, please save the project if the file path is opened, this change must not be checked in source control.");
                    }

                    // A non-square texture is only logged as an error; it stays assigned.
                    if (settings.InputTerrainTexture != null)
                        if (settings.InputTerrainTexture.width != settings.InputTerrainTexture.height)
                        {
                            Debug.LogError("Specified input texture is not square, it must be 512x512, 1024x1024, 2048x2048, 4096x4096.");
                        }
                }
            }
            EditorGUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Input Operation Type", GUILayout.Width(UIHelper.UILabelWidth));
            // The operation type and strength below are drawn for both input types.
            settings.InputTerrainOperationType = (InputTerrainOperationType)EditorGUILayout.Popup((int)settings.InputTerrainOperationType,
                Enum.GetNames(typeof(InputTerrainOperationType)));
            GUILayout.EndHorizontal();

            // Global strength of the input terrain, limited to 0..1 by the slider.
            settings.InputTerrainStrength = EditorGUILayout.Slider("Input Terrain Strength", settings.InputTerrainStrength, 0f, 1f);

            EditorGUILayout.BeginHorizontal();
            // The Reset button is drawn only while the foldout is open, so the level strengths
            // cannot be reset while hidden.
            description.IsInputTerrainLevelStrengthFoldout = EditorGUILayout.Foldout(description.IsInputTerrainLevelStrengthFoldout, "Input Terrain Level Strengths");
            GUILayout.FlexibleSpace();
            if (description.IsInputTerrainLevelStrengthFoldout)
                if (GUILayout.Button("Reset", GUILayout.Width(50)))
                {
                    // Reset is handled by the settings object; this panel only triggers it.
                    settings.ResetInputTerrainLevelStrengths();
                }
            EditorGUILayout.EndHorizontal();
            if (description.IsInputTerrainLevelStrengthFoldout)
            {
                // One slider per power-of-two level up to the current resolution's log2, as
                // computed above; a higher resolution shows more levels.
                for (int i = 0; i < heightmapResolutionValue; i++)
                {
                    // The cast requires each stored level strength to implement IFilterValueFloat.
                    var level = (IFilterValueFloat)settings.InputTerrainLevelStrengths[i];
                    GUILayout.BeginHorizontal();
                    GUILayout.Space(13);
                    level.Value = EditorGUILayout.Slider(level.Name + " Intensity", level.Value, level.Min, level.Max);
                    GUILayout.EndHorizontal();
                }
            }
            GUILayout.EndVertical();

            // Shows an inline error when an input terrain is assigned but has no Terrain
            // component; the rich-text label uses the color value from UIHelper.
            if (settings.InputTerrain != null && settings.InputTerrain.GetComponent<Terrain>() == null)
            {
                string message = "<color=#" + UIHelper.RichTextDescriptionColorError + ">You must specify a valid terrain for input operation.</color>";
                GUIStyle style = new GUIStyle(UnityEngine.GUI.skin.box);
                style.richText = true;
                style.alignment = TextAnchor.MiddleLeft;
                GUILayout.Label(message, style, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
            }

            // Mask options -----------------------------------------------------------------
            UIHelper.MessageGUI("You can define different masks to different areas and combine filters with layers. Right now, these controls are not working, because the application of this extention is not complete in built time of this version. However, you can always specify a filter with enabling to different masks for different operations, that will do the job.", MessageType.Info);

            // The mask at index 0 is the base mask: the code below never lets it be moved, removed
            // or deactivated through this panel.
            EditorGUILayout.BeginVertical(UI.StyleThickBox);
            // With a single mask, it is forced enabled on every pass, so the only mask can never
            // stay deactivated.
            if (settings.Masks.Count == 1)
            {
                settings.Masks[0].IsEnabled = true;
            }
            if (GUILayout.Button("New Mask", GUILayout.Width(130)))
            {
                // The default name uses the count before adding, so with two masks present the new
                // one is "New Mask 2"; names are not checked for duplicates.
                var newMask = new Mask("New Mask " + settings.Masks.Count);
                settings.Masks.Add(newMask);
                // The new mask is selected at once, but its name is only added to the grid when
                // CheckSupport runs on the next pass.
                description.SelectedMaskIndex = settings.Masks.Count - 1;
            }

            if (settings.Masks.Count != 0)
            {
                GUILayout.BeginVertical(UI.StyleThickBox);

                // Selects a mask by index from the names built by CheckSupport at the start of
                // this pass, one entry per row.
                description.SelectedMaskIndex = GUILayout.SelectionGrid(description.SelectedMaskIndex,
                    description.MaskNames, 1, iconGridStyle, GUILayout.ExpandWidth(true));


                // Guards against an index left past the end, for example after masks were removed
                // elsewhere; it falls back to the base mask.
                if (description.SelectedMaskIndex >= settings.Masks.Count)
                    description.SelectedMaskIndex = 0;


                // The selected mask is looked up again each pass, so the reference always matches
                // the current index.
                description.SelectedMask = settings.Masks[description.SelectedMaskIndex];
                GUILayout.BeginHorizontal();
                // Moving up is offered only from index 2 onward, so a mask never moves into slot 0
                // and the base mask keeps its place; for example index 2 moves to index 1.
                if (description.SelectedMaskIndex > 1)
                    if (GUILayout.Button("Move upwards"))
                    {
                        // Remove then Insert at the new index moves the same mask object; the
                        // selection index follows it so it stays selected.
                        settings.Masks.Remove(description.SelectedMask);
                        description.SelectedMaskIndex--;
                        settings.Masks.Insert(description.SelectedMaskIndex, description.SelectedMask);
                    }
                // Moving down is offered for any non-base mask that is not last; for example with
                // four masks, index 1 can move to 2 and index 3 cannot move.
                if (description.SelectedMaskIndex > 0 &&
                    description.SelectedMaskIndex != settings.Masks.Count - 1)
                    if (GUILayout.Button("Move downwards"))
                    {
                        settings.Masks.Remove(description.SelectedMask);
                        description.SelectedMaskIndex++;
                        settings.Masks.Insert(description.SelectedMaskIndex, description.SelectedMask);
                    }
                GUILayout.FlexibleSpace();
                // The base mask at index 0 has no Remove button. After removal the selection moves
                // to the previous mask and the filter selection resets, since the old filter index
                // belonged to the removed mask.
                if (description.SelectedMaskIndex > 0)
                    if (GUILayout.Button("Remove"))
                    {
                        settings.Masks.Remove(description.SelectedMask);
                        description.SelectedMaskIndex--;
                        // The index is at least 1 when Remove is offered, so after the decrement
                        // it is at least 0; this check is only a lower bound guard.
                        if (description.SelectedMaskIndex < 0)
                            description.SelectedMaskIndex = 0;
                        description.SelectedFilterIndex = 0;
                    }

                // Clear All appears only when more than the base mask exist and needs both the
                // button press and the dialog's Yes; RemoveRange keeps index 0 and drops the rest,
                // for example four masks become one.
                if (settings.Masks.Count > 1)
                    if (GUILayout.Button("Clear All") && EditorUtility.DisplayDialog("Clear All",
                        "Do you really want to remove all masks (except the main base mask) from terrain generator? All mask data will erase and also all filters on masks.",
                        "Yes",
                        "No"))
                    {
                        settings.Masks.RemoveRange(1, settings.Masks.Count - 1);
                        description.SelectedMaskIndex = 0;
                        description.SelectedFilterIndex = 0;
                    }

                GUILayout.EndHorizontal();

                EditorGUILayout.Separator();

                GUILayout.BeginHorizontal();
                // The base mask shows no active toggle; with several masks its enabled state can
                // only be changed through code.
                if (description.SelectedMaskIndex != 0)
                {
                    GUILayout.Label("Mask Active", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                    description.SelectedMask.IsEnabled = EditorGUILayout.Toggle(description.SelectedMask.IsEnabled);
                }
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Mask Name", GUILayout.Width(UIHelper.UILabelWidth));
                // Edited names reach the selection grid on the next pass, when CheckSupport
                // rebuilds the names.
                description.SelectedMask.Name = GUILayout.TextField(description.SelectedMask.Name);
                GUILayout.EndHorizontal();

                GUILayout.BeginHorizontal();
                GUILayout.Label("Mask Texture", GUILayout.Width(UIHelper.UILabelWidth));
                description.SelectedMask.Texture = (Texture2D)EditorGUILayout.ObjectField(description.SelectedMask.Texture, typeof(Texture2D), true);
                EditorGUILayout.EndHorizontal();

                // A mask texture is made readable the same way as the input texture, and the
                // invert option is shown only while a texture is assigned.
                if (description.SelectedMask.Texture != null)
                {
                    var path = AssetDatabase.GetAssetPath(description.SelectedMask.Texture);
                    var textureImporter = (TextureImporter)AssetImporter.GetAtPath(path);
                    if (!textureImporter.isReadable)
                    {
                        textureImporter.isReadable = true;
                        AssetDatabase.ImportAsset(path, ImportAssetOptions.ForceUpdate);
                        Debug.LogWarning("Texture is not readable, automatically set as readable, please save the project if the file path is opened, this change must not be checked in source control.");
                    }
                    GUILayout.BeginHorizontal();
                    GUILayout.Label("Invert Mask", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                    description.SelectedMask.InvertMask = EditorGUILayout.Toggle(description.SelectedMask.InvertMask);
                    GUILayout.EndHorizontal();
                }

                // Both sliders limit their values to 0..1.
                description.SelectedMask.Weight = EditorGUILayout.Slider("Mask Weight", description.SelectedMask.Weight, 0f, 1f);
                description.SelectedMask.HeightMultiplicator = EditorGUILayout.Slider("Mask Height Multiplicator", description.SelectedMask.HeightMultiplicator, 0f, 1f);

                EditorGUILayout.Separator();
                // Resets a filter index left past the end of the selected mask's list, for example
                // after switching to a mask with fewer filters or after Clear All.
                if (description.SelectedFilterIndex >= description.SelectedMask.Filters.Count)
                    description.SelectedFilterIndex = 0;


                // At 8192 resolution the warning is shown once if any filter in the selected mask
                // is of the Erosion type; break stops after the first match so the message is not
                // repeated.
                if (settings.HeightmapResolution == 8192)
                {
                    foreach (IFilter f in description.SelectedMask.Filters)
                    {
                        if (f.FilterType == FilterType.Erosion)
                        {
                            UIHelper.MessageGUI("Terrain resolution 8192 is too high for Erosion filter, it's recommended to use under 2048 with Erosion filter. Also the edge cracking problem may occur after the Erosion filter and beyond, so the usage of Flatten filter is compulsory if the 8193 terrain resolution is used.", MessageType.Warning);
                            break;
                        }
                    }
                }

                // Opens or focuses the filters window and hands it the selected mask; filters
                // chosen there are added to this mask's list.
                if (GUILayout.Button("Add Filter", GUILayout.Width(130)))
                {
                    var windowFilter = EditorWindow.GetWindow<WindowFilters>();
                    windowFilter.Init(description.SelectedMask);
                }
                // Everything down to the level strengths is drawn only when the selected mask has
                // filters, so SelectedFilter is set before it is used here.
                if (description.SelectedMask.Filters.Count != 0)
                {
                    // Selects a filter by index, using the names the mask provides, one entry per
                    // row.
                    description.SelectedFilterIndex = GUILayout.SelectionGrid(description.SelectedFilterIndex,
                        description.SelectedMask.GetFilterNames(), 1, iconGridStyle, GUILayout.ExpandWidth(true));
                    if (description.SelectedMask.Filters.Count > 0)
                        description.SelectedFilter =
                    description.SelectedMask.Filters[description.SelectedFilterIndex];

                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button("Reset", GUILayout.Width(65)))
                    {
                        // Resets only the selected filter.
                        description.SelectedFilter.Reset();
                    }
                    // The dialog opens only after the button is pressed, because &&
                    // short-circuits; confirming resets every filter in the mask, enabled or not.
                    if (GUILayout.Button("Reset All", GUILayout.Width(65)) && EditorUtility.DisplayDialog("Reset All", "Do you really want to reset level intensites and slope/height map smoothness as original for all active filters in this mask?", "Yes", "No"))
                    {
                        foreach (IFilter f in description.SelectedMask.Filters)
                        {
                            f.Reset();
                        }
                    }

                    // A filter can move up only when the one above it is not named "Generated
                    // Flats", so a filter with that name is never displaced from above.
                    if (description.SelectedFilterIndex != 0 &&
                    description.SelectedMask.Filters[description.SelectedFilterIndex - 1].Name != "Generated Flats")
                        if (GUILayout.Button("Move upwards"))
                        {
                            // Remove then Insert moves the same filter object; the selection index
                            // follows it.
                            description.SelectedMask.Filters.Remove(description.SelectedFilter);
                            description.SelectedFilterIndex--;
                            description.SelectedMask.Filters.Insert(description.SelectedFilterIndex, description.SelectedFilter);
                        }

                    // A filter named "Generated Flats" is never offered a move down, and the last
                    // filter cannot move further.
                    if (description.SelectedFilterIndex !=
                        description.SelectedMask.Filters.Count - 1 && description.SelectedFilter.Name != "Generated Flats")
                        if (GUILayout.Button("Move downwards"))
                        {
                            description.SelectedMask.Filters.Remove(description.SelectedFilter);
                            description.SelectedFilterIndex++;
                            description.SelectedMask.Filters.Insert(description.SelectedFilterIndex, description.SelectedFilter);
                        }
                    GUILayout.FlexibleSpace();

                    // A filter named "Generated Flats" cannot be removed. After a removal the
                    // selection moves to the previous filter, and a removed first filter leaves
                    // index 0 selected.
                    if (description.SelectedFilter.Name != "Generated Flats")
                        if (GUILayout.Button("Remove") && description.SelectedFilter.Name != "Generated Flats")
                        {
                            description.SelectedMask.Filters.Remove(description.SelectedFilter);
                            description.SelectedFilterIndex--;
                            if (description.SelectedFilterIndex < 0)
                                description.SelectedFilterIndex = 0;
                        }

                    // Clear All needs more than one filter and a confirmed dialog. In the base
                    // mask the first filter is kept and reselected, for example five filters
                    // become one; in any other mask all filters are removed, and the stale index
                    // is reset on the next pass by the check further up.
                    if (description.SelectedMask.Filters.Count > 1)
                        if (GUILayout.Button("Clear All") && EditorUtility.DisplayDialog("Clear All", "Do you really want to remove all filters from this mask?", "Yes", "No"))
                        {
                            if (description.SelectedMaskIndex != 0)
                            {
                                description.SelectedMask.Filters.Clear();
                            }
                            else
                            {
                                var firstFilter = description.SelectedMask.Filters[0];
                                description.SelectedMask.Filters.Clear();
                                description.SelectedMask.Filters.Add(firstFilter);
                                description.SelectedFilterIndex = 0;
                            }
                        }
                    GUILayout.EndHorizontal();

                    EditorGUILayout.Separator();
                    // A filter named "Generated Flats" gets no active toggle, sea-level, height or
                    // slope settings; only its values and level strengths below are shown.
                    if (description.SelectedFilter.Name != "Generated Flats")
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Filter Active", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                        description.SelectedFilter.IsEnabled =
                            EditorGUILayout.Toggle(description.SelectedFilter.IsEnabled);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Sea Level Type", GUILayout.MaxWidth(UIHelper.UILabelWidth));
                        description.SelectedFilter.MeanSeaLevelType =
                            (MeanSeaLevelType)EditorGUILayout.Popup((int)description.SelectedFilter.MeanSeaLevelType,
                            Enum.GetNames(typeof(MeanSeaLevelType)));
                        GUILayout.EndHorizontal();

                        // The coast offset row is shown only when the filter uses the sea level.
                        if (description.SelectedFilter.MeanSeaLevelType != MeanSeaLevelType.Unused)
                        {
                            GUILayout.BeginHorizontal();
                            GUILayout.Label("Coast Offset", GUILayout.Width(UIHelper.UILabelWidth));
                            // The slider and the float field edit the same value within one row.
                            // The clamp keeps the slider's result in -1..1; a number typed into
                            // the field is stored as typed and only goes through the clamp on the
                            // next pass.
                            description.SelectedFilter.CoastOffset = GUILayout.HorizontalSlider(description.SelectedFilter.CoastOffset, -1, 1);
                            description.SelectedFilter.CoastOffset = Mathf.Clamp(description.SelectedFilter.CoastOffset, -1, 1);
                            description.SelectedFilter.CoastOffset = EditorGUILayout.FloatField(description.SelectedFilter.CoastOffset, GUILayout.MaxWidth(44));
                            GUILayout.EndHorizontal();
                        }
                    }

                    if (description.SelectedFilter.Name != "Generated Flats")
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Terrain Height Map", GUILayout.Width(UIHelper.UILabelWidth));
                        // Copied into locals so the min field, the range slider and the max field
                        // can all adjust the pair before it is stored once.
                        var terrainHeightMax = description.SelectedFilter.TerrainHeight.MaxValue;
                        var terrainHeightMin = description.SelectedFilter.TerrainHeight.MinValue;

                        terrainHeightMin = EditorGUILayout.FloatField(terrainHeightMin, GUILayout.MaxWidth(44));
                        // The range slider keeps both ends within the filter's Min..Max, including
                        // a value just typed into the min field, but the max field drawn after it
                        // can still store any number.
                        EditorGUILayout.MinMaxSlider(ref terrainHeightMin, ref terrainHeightMax,
                            description.SelectedFilter.TerrainHeight.Min,
                            description.SelectedFilter.TerrainHeight.Max);
                        terrainHeightMax = EditorGUILayout.FloatField(terrainHeightMax, GUILayout.MaxWidth(44));

                        // Max is stored before min; both setters belong to the height range type.
                        description.SelectedFilter.TerrainHeight.SetMaxValue(terrainHeightMax);
                        description.SelectedFilter.TerrainHeight.SetMinValue(terrainHeightMin);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Terrain Height Smoothness", GUILayout.Width(UIHelper.UILabelWidth));
                        // Same slider, clamp and field pattern as the coast offset, limited to
                        // 0..1.
                        description.SelectedFilter.TerrainHeightSmoothness = GUILayout.HorizontalSlider(description.SelectedFilter.TerrainHeightSmoothness, 0, 1);
                        description.SelectedFilter.TerrainHeightSmoothness = Mathf.Clamp(description.SelectedFilter.TerrainHeightSmoothness, 0, 1);
                        description.SelectedFilter.TerrainHeightSmoothness = EditorGUILayout.FloatField(description.SelectedFilter.TerrainHeightSmoothness, GUILayout.MaxWidth(44));
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Terrain Slope Map", GUILayout.Width(UIHelper.UILabelWidth));
                        // The slope range uses the same min field, range slider and max field
                        // order as the height range above.
                        var terrainSlopeMax = description.SelectedFilter.TerrainSlope.MaxValue;
                        var terrainSlopeMin = description.SelectedFilter.TerrainSlope.MinValue;

                        terrainSlopeMin = EditorGUILayout.FloatField(terrainSlopeMin, GUILayout.MaxWidth(44));
                        EditorGUILayout.MinMaxSlider(ref terrainSlopeMin, ref terrainSlopeMax,
                            description.SelectedFilter.TerrainSlope.Min,
                            description.SelectedFilter.TerrainSlope.Max);
                        terrainSlopeMax = EditorGUILayout.FloatField(terrainSlopeMax, GUILayout.MaxWidth(44));

                        // Max is stored before min, as for the height range.
                        description.SelectedFilter.TerrainSlope.SetMaxValue(terrainSlopeMax);
                        description.SelectedFilter.TerrainSlope.SetMinValue(terrainSlopeMin);
                        GUILayout.EndHorizontal();

                        GUILayout.BeginHorizontal();
                        GUILayout.Label("Terrain Slope Smoothness", GUILayout.Width(UIHelper.UILabelWidth));
                        // Same pattern as the height smoothness, limited to 0..1.
                        description.SelectedFilter.TerrainSlopeSmoothness = GUILayout.HorizontalSlider(description.SelectedFilter.TerrainSlopeSmoothness, 0, 1);
                        description.SelectedFilter.TerrainSlopeSmoothness = Mathf.Clamp(description.SelectedFilter.TerrainSlopeSmoothness, 0, 1);
                        description.SelectedFilter.TerrainSlopeSmoothness = EditorGUILayout.FloatField(description.SelectedFilter.TerrainSlopeSmoothness, GUILayout.MaxWidth(44));
                        GUILayout.EndHorizontal();
                    }

                    // Filter values ---------------------------------------------------------
                    foreach (IFilterValue filterValue in description.SelectedFilter.Values)
                    {
                        var valueFloat = filterValue as FilterValueFloat;
                        if (valueFloat != null)
                        {
                            valueFloat.Value = EditorGUILayout.Slider(valueFloat.Name + " Intensity", valueFloat.Value,
                                                                      valueFloat.Min, valueFloat.Max);
                        }
                        else
                        {
                            var valueInt = filterValue as FilterValueInt;
                            if (valueInt != null)
                            {
                                valueInt.Value = EditorGUILayout.IntSlider(valueInt.Name + " Intensity",
                                                                           valueInt.Value,
                                                                           valueInt.Min, valueInt.Max);
                            }
                            else
                            {
                                var valueBool = filterValue as FilterValueBool;
                                if (valueBool != null)
                                {
                                    valueBool.Value = EditorGUILayout.Toggle(valueBool.Name + " Intensity",
                                                                             valueBool.Value);
                                }
                            }
                        }
                    }

                    EditorGUILayout.Separator();
                    EditorGUILayout.BeginHorizontal();
                    // As with the input terrain levels, Reset is drawn only while the foldout is
                    // open and is handled by the filter itself.
                    description.IsFilterLevelStrengthFoldout = EditorGUILayout.Foldout(description.IsFilterLevelStrengthFoldout, "Filter Level Intensity");
                    GUILayout.FlexibleSpace();
                    if (description.IsFilterLevelStrengthFoldout)
                        if (GUILayout.Button("Reset", GUILayout.Width(50)))
                        {
                            description.SelectedFilter.ResetLevelStrengths();
                        }
                    EditorGUILayout.EndHorizontal();
                    if (description.IsFilterLevelStrengthFoldout)
                    {
                        // One slider per level up to log2 of the heightmap resolution, so the
                        // filter's Levels list must have at least that many entries.
                        for (int i = 0; i < heightmapResolutionValue; i++)
                        {
                            // The cast requires each level to implement IFilterValueFloat.
                            var level = (IFilterValueFloat)description.SelectedFilter.Levels[i];
                            GUILayout.BeginHorizontal();
                            GUILayout.Space(13);
                            level.Value = EditorGUILayout.Slider(level.Name + " Intensity", level.Value, level.Min, level.Max);
                            GUILayout.EndHorizontal();
                        }
                    }
                }
            }
            // The inner vertical group closed here was opened only when a mask exists; when the
            // mask list is empty it is never opened, and only the outer mask box is closed.
            GUILayout.EndVertical();
            EditorGUILayout.EndVertical();

            // Closes the scroll view opened near the top; the flexible space and heatmap step
            // after it stay outside the scrolled area.
            EditorGUILayout.EndScrollView();

            // GUI.changed is set by any control edited during this pass, so any edit on the panel
            // triggers a preview refresh while heatmaps are on and real-time generation is off.
            GUILayout.FlexibleSpace();
            // Heatmap renderer
            if (GUI.changed && WorldCreator.Window.UIGeneral.Settings.IsVisualizeHeatmaps == true &&
                WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled == false)
            {
                // The heatmap is built from the generator's current heightmap, the mean sea level
                // and the selected filter's sea-level mode, height and slope ranges and smoothness
                // values; it relies on SelectedFilter having been set on this or an earlier pass.
                HeatmapDescription heatmapDescription = new HeatmapDescription();
                heatmapDescription.HeightMap = WindowMain.Generator.Heightmap;
                heatmapDescription.MeanSeaLevel = this.Settings.MeanSeaLevel;
                // Cavity type 0, no sun following and weight 1 are fixed for this preview.
                heatmapDescription.CavityType = 0;
                heatmapDescription.FollowSun = false;
                heatmapDescription.MeanSeaLevelType = description.SelectedFilter.MeanSeaLevelType;
                heatmapDescription.TerrainHeight = description.SelectedFilter.TerrainHeight;
                heatmapDescription.TerrainHeightSmoothness = description.SelectedFilter.TerrainHeightSmoothness;
                heatmapDescription.TerrainSlope = description.SelectedFilter.TerrainSlope;
                heatmapDescription.TerrainSlopeSmoothness = description.SelectedFilter.TerrainSlopeSmoothness;
                heatmapDescription.WeightMultiplicator = 1f;

                // The result goes into the generate panel's heatmap preview texture; the third
                // argument is passed as false.
                WindowMain.HeatmapGenerator.Generate(heatmapDescription,
                    WorldCreator.Window.UIGenerate.Description.HeatmapPreviewTexture, false);
            }
        }

        /// <summary>
        /// Rebuilds the mask display names from scratch on each call so the array length always
        /// equals the mask count at that moment; disabled masks get " (Deactivated)" appended, for
        /// example "Hills (Deactivated)". Draw calls it first so the selection grid reads current
        /// names.
        /// </summary>
        private void CheckSupport()
        {
            // A new array is allocated on each call, so removed masks never leave stale entries
            // behind.
            description.MaskNames = new string[settings.Masks.Count];
            for (int i = 0; i < settings.Masks.Count; i++)
            {
                if (!settings.Masks[i].IsEnabled)
                {
                    description.MaskNames[i] = settings.Masks[i].Name + " (Deactivated)";
                }
                else
                {
                    description.MaskNames[i] = settings.Masks[i].Name;
                }
            }
        }

        #endregion Methods 
    }
}
