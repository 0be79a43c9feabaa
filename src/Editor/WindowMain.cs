using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml.XPath;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Filters;
using WorldCreatorEngine.Generators;
using WorldCreatorEngine.Masks;
using WorldCreatorEngine.Security;
using WorldCreatorEngine.Settings;
using WorldCreatorEngine.UI;
using WorldCreatorEngine.Utilities;

namespace WorldCreatorEngine.Editor
{
    /// <summary>
    ///
    /// This is our main class, it draws the window and calles the integrated wizards and helper methods
    ///
    /// </summary>
    public class WindowMain : EditorWindow, IHasCustomMenu
    {
        /*############################################################################
        Fields
        ############################################################################*/
        #region Fields
        #region Territory: Styles

        [NonSerialized]
        private GUIStyle m_StyleMinimalisticText;

        public static GUIStyle StyleBlock { get { return new GUIStyle("box"); } }
        public static GUIStyle StyleImage { get { return new GUIStyle("button"); } }
        public static GUIStyle StyleLabelBold { get { return new GUIStyle("label") { fontStyle = FontStyle.Bold }; } }

        #endregion

        #region Territory: Flags

        [NonSerialized]
        private bool m_IsDisableSelectionChange;

        #endregion

        #region Territory: Shared

        public class MainStrings : Strings { }

        public static GameObject SelectedTerrain;
        public static GameObject PreviewTerrain;
        public static IGenerator Generator;
        public static Texture2D IconInfo;
        public static Texture2D IconError;
        public static Texture2D IconWarning;
        public static PerlinNoiseGenerator NoiseGenerator;
        public static HeatmapGenerator HeatmapGenerator;

        #endregion

        #region Territory: State

        private string m_QueryStatus = string.Empty;
        private readonly string[] toolbarItemList = { "General", "Texturing", "Objects", "About" };

        [SerializeField]
        private int selectedToolbarItem;

        [SerializeField]
        private UIAbout uiAbout;

        [SerializeField]
        private UIGeneral uiGeneral;

        [SerializeField]
        private UIObjects uiObjects;

        [SerializeField]
        private UITexturing uiTexturing;

        [SerializeField]
        private UIGenerate uiGenerate;

        #endregion
        #endregion

        /*############################################################################
        Properties
        ############################################################################*/
        #region Properties

        public UIGeneral UIGeneral
        {
            get { return uiGeneral; }
        }

        public UITexturing UITexturing
        {
            get { return uiTexturing; }
        }

        public UIObjects UIObjects
        {
            get { return uiObjects; }
        }

        public UIGenerate UIGenerate
        {
            get { return uiGenerate; }
        }

        public UIAbout UIAbout
        {
            get { return uiAbout; }
        }

        #endregion

        /*############################################################################
        Methods (Unity3D events)
        ############################################################################*/
        #region Methods

        [MenuItem("Window/World Creator Patched")]
        public static void Init()
        {
            // Initialize the singleton
            WorldCreator.Window = (WindowMain)EditorWindow.GetWindow(typeof(WindowMain));

            // Set active
            WorldCreator.Window.autoRepaintOnSceneChange = true;

            // Configure the window
            WorldCreator.Window.minSize = new Vector2(405, 500);
            WorldCreator.Window.titleContent = new GUIContent("World Creator", Resources.Load<Texture2D>("IconWindow"));

            // Show the window
            WorldCreator.Window.Show();
        }

        public void OnGUI()
        {
            if (uiAbout == null)
            {
                uiAbout = new UIAbout();
            }

            IconInfo = Resources.Load<Texture2D>((Application.HasProLicense()) ? "IconInfoPro" : "IconInfoFree");
            IconError = Resources.Load<Texture2D>((Application.HasProLicense()) ? "IconErrorPro" : "IconErrorFree");
            IconWarning = Resources.Load<Texture2D>((Application.HasProLicense()) ? "IconWarningPro" : "IconWarningFree");

            if (NoiseGenerator == null)
            {
                NoiseGenerator = new PerlinNoiseGenerator();
            }

            if (HeatmapGenerator == null)
            {
                HeatmapGenerator = new HeatmapGenerator();
            }

            if (Application.HasProLicense())
            {
                // Global Settings
                UIHelper.ButtonSelectedColor = new Color(0.09f, 0.87f, 0.63f);
                UIHelper.RichTextDescriptionColor = "3EE3A9";
                UIHelper.RichTextDescriptionColorError = "B41D0D";
                UIHelper.RichTextDescriptionColorWarning = "D75D21";
                UIHelper.RichTextDescriptionColorHintForPurchase = "097B88";

                UIHelper.ContainerLevel01BackgroundColor = new Color(0.175f, 0.175f, 0.175f, 0.75f);
                UIHelper.ContainerLevel02BackgroundColor = new Color(0.15f, 0.15f, 0.15f, 0.75f);
                UIHelper.ContainerLevel03BackgroundColor = new Color(0.125f, 0.125f, 0.125f, 0.75f);
            }
            else
            {
                // Global Settings
                UIHelper.ButtonSelectedColor = Color.blue;
                UIHelper.RichTextDescriptionColor = "6BC071";
                UIHelper.RichTextDescriptionColorError = "B41D0D";
                UIHelper.RichTextDescriptionColorWarning = "BC7E40";
                UIHelper.RichTextDescriptionColorHintForPurchase = "097B88";

                UIHelper.ContainerLevel01BackgroundColor = new Color(0.7f, 0.7f, 0.7f, 0.75f);
                UIHelper.ContainerLevel02BackgroundColor = new Color(0.65f, 0.65f, 0.65f, 0.75f);
                UIHelper.ContainerLevel03BackgroundColor = new Color(0.6f, 0.6f, 0.6f, 0.75f);
            }

            if (UIHelper.StyleButtonSelected == null)
            {
                UIHelper.StyleButtonSelected = new GUIStyle("box");
                UIHelper.StyleButtonSelected.normal.background = Texture2DHelper.CreateTexture(2, 2, new Color(0.09f, 0.87f, 0.63f, 0.75f));
            }

            if (UIHelper.StyleButtonDeSelected == null)
            {
                UIHelper.StyleButtonDeSelected = new GUIStyle("box");
            }

            if (WorldCreator.Window == null)
            {
                WorldCreator.Window = (WindowMain)EditorWindow.GetWindow(typeof(WindowMain));
            }

            
            string serial;
            if (!SerialValidator.Validate(out serial))
            {
                UIHelper.MessageGUI(serial, MessageType.Error, true, false);
                UIHelper.MessageGUI("<color=#" + UIHelper.RichTextDescriptionColorHintForPurchase + ">The serial number has not been set yet, please copy and paste your invoice ID below. You can find the ID on the bottom right of the purchase notification, e-mail, or in your account in the Asset Store.</color>", MessageType.Info, true, true);
         
                EditorGUILayout.LabelField("Invoice ID:");
                WorldCreator.InvoiceID = EditorGUILayout.TextArea(WorldCreator.InvoiceID);

                EditorGUILayout.Space();

                if (GUILayout.Button("Check Invoice ID"))
                {
                    try
                    {
                        WorldCreator.InvoiceID = WorldCreator.InvoiceID.Replace("Invoice-", string.Empty).Trim();

                        // Check if the invoice exists on the server
                        var request = WebRequest.Create(WorldCreator.LicensingServer + WorldCreator.InvoiceID);
                        request.ContentType = "application/x-www-form-urlencoded";

                        // Read the response
                        var response = request.GetResponse();
                        var stream = response.GetResponseStream();

                        // Stream null, log it
                        if (stream == null)
                        {
                            Debug.Log("Cannot check the invoice on the server, request stream is null.");
                        }
                        else
                        {
                            // Set answer
                            string answer = null;
                            using (var sr = new StreamReader(stream))
                            {
                                answer = sr.ReadToEnd();
                            }

                            // Close the response
                            response.Close();

                            // If the answer contains the invoice ID, generate a serial, else refresh the assetdatabase to create the files again
                            if (answer.Contains("<head>RESULT=READY</head>"))
                            {
                                // Generate serial
                                SerialValidator.Create(WorldCreator.InvoiceID + "-" + Environment.MachineName);
                                return;
                            }
                            else
                            {
                                // Invoice does not exist or not active, refresh the asset database
                                AssetDatabase.Refresh();
                            }
                        }
                        m_QueryStatus = "Check Completed";
                    }
                    catch (Exception ex)
                    {
                        m_QueryStatus = "Exception: " + ex.Message;
                    }
                }

                if (m_QueryStatus.StartsWith("Exception"))
                {
                    UIHelper.MessageGUI(m_QueryStatus, MessageType.Error, true, false);
                }

                GUILayout.FlexibleSpace();

                return;
            }
            
            if (EditorApplication.isPlaying || EditorApplication.isPaused)
            {
                uiAbout.Draw();
                return;
            }

            EditorGUILayout.Separator();
            EditorUtility.ClearProgressBar();

            EditorGUILayout.BeginHorizontal();

            if (GUILayout.Button("Generate"))
            {
                m_IsDisableSelectionChange = false;

                if (!Directory.Exists(Application.dataPath + "/WorldCreator/"))
                {
                    Directory.CreateDirectory(Application.dataPath + "/WorldCreator/");
                }

                if (uiGeneral != null)
                {
                    uiGeneral.Settings.UpdateFilterProcessorType(ProcessorType.CPU);
                }

                uiGenerate = new UIGenerate();
                uiGeneral = new UIGeneral();
                uiTexturing = new UITexturing();
                uiObjects = new UIObjects();

                SelectedTerrain = null;

                if (Generator != null)
                {
                    Generator.Dispose();
                }

                Generator = new HeightmapGenerator(uiGeneral, uiTexturing, uiObjects);
                Generator.Generate(GeneratorType.Terrain);

                EditorSceneManager.MarkSceneDirty(SceneManager.GetActiveScene());
            }

            if (GUILayout.Button("Open/Import"))
            {
                m_IsDisableSelectionChange = false;

                if (!Directory.Exists(Application.dataPath + "/WorldCreator/"))
                {
                    Directory.CreateDirectory(Application.dataPath + "/WorldCreator/");
                }

                string path = EditorUtility.OpenFilePanel("Open World Creator File", string.Empty, "xml");
                if (path.Length != 0)
                {
                    uiGenerate = new UIGenerate();
                    uiGeneral = new UIGeneral();
                    uiTexturing = new UITexturing();
                    uiObjects = new UIObjects();
                    SelectedTerrain = null;

                    ProjectHelper.LoadFromXML(path);

                    if (Generator != null)
                    {
                        Generator.Dispose();
                    }

                    uiGeneral.Settings.HeightmapResolution = 512;
                    uiGeneral.Settings.ControlmapResolution = 512;
                    uiGeneral.Settings.DetailmapResolution = 512;

                    Generator = new HeightmapGenerator(uiGeneral, uiTexturing, uiObjects);
                    Generator.Generate(GeneratorType.All);

                    EditorSceneManager.MarkSceneDirty(SceneManager.GetActiveScene());
                }
            }

            if (GUILayout.Button("Import Heightmap"))
            {
                if (!Directory.Exists(Application.dataPath + "/WorldCreator/"))
                {
                    Directory.CreateDirectory(Application.dataPath + "/WorldCreator/");
                }

                var splitWindow = (WindowImport)EditorWindow.GetWindow(typeof(WindowImport), true, "Import Heightmap");
                splitWindow.minSize = new Vector2(130, 70);
                splitWindow.maxSize = new Vector2(130, 70);

                EditorSceneManager.MarkSceneDirty(SceneManager.GetActiveScene());
            }

            EditorGUILayout.EndHorizontal();

            EditorGUILayout.BeginHorizontal();
            if (SelectedTerrain != null)
            {
                if (GUILayout.Button("Delete"))
                {
                    m_IsDisableSelectionChange = false;
                    if (EditorUtility.DisplayDialog("Delete Terrain Group - World Creator", "Are you sure you want to delete this Terrain Group?", "Delete", "Cancel"))
                    {
                        // ReSharper disable once PossibleNullReferenceException
                        string projectPath = SelectedTerrain.GetComponent<WorldCreatorReference>().Path;

                        // Delete the assets
                        AssetDatabase.DeleteAsset("Assets/" + SelectedTerrain.GetComponent<WorldCreatorReference>().Filename.Replace(".xml", string.Empty));
                        DestroyImmediate(SelectedTerrain);

                        // Delete the project
                        if (File.Exists(projectPath))
                        {
                            FileUtil.DeleteFileOrDirectory(projectPath);
                        }

                        AssetDatabase.Refresh();
                        EditorSceneManager.MarkSceneDirty(SceneManager.GetActiveScene());
                    }
                }

                if (GUILayout.Button("SaveAs"))
                {
                    string path = EditorUtility.SaveFilePanelInProject("Save World Creator Project File", "WCProject", "xml", string.Empty);
                    if (path.Length != 0)
                    {
                        ProjectHelper.SaveAsXML(path);
                        AssetDatabase.Refresh();
                    }
                }

                if (GUILayout.Button("Split Terrain"))
                {
                    var splitWindow = (WindowSplit)EditorWindow.GetWindow(typeof(WindowSplit), true, "Split Terrain");
                    splitWindow.minSize = new Vector2(180, 162);
                    splitWindow.maxSize = new Vector2(180, 162);

                    EditorSceneManager.MarkSceneDirty(SceneManager.GetActiveScene());
                }

                if (GUILayout.Button("Export"))
                {
                    var exportWindow = (WindowExport)EditorWindow.GetWindow(typeof(WindowExport), true, "Export Terrain");
                    exportWindow.minSize = new Vector2(180, 220);
                    exportWindow.maxSize = new Vector2(180, 220);

                    EditorSceneManager.MarkSceneDirty(SceneManager.GetActiveScene());
                }
            }
            EditorGUILayout.EndHorizontal();

            if (SelectedTerrain != null && uiGeneral != null && uiTexturing != null && uiObjects != null)
            {
                EditorGUILayout.BeginVertical("Box");
                {
                    selectedToolbarItem = GUILayout.Toolbar(selectedToolbarItem, toolbarItemList, GUILayout.Height(32));
                }
                EditorGUILayout.EndVertical();

                if (WorldCreator.Window.UIGeneral.Settings.IsVisualizeHeatmaps && !WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled)
                {
                    if (WorldCreator.Window.UIGenerate.Description.HeatmapPreviewTexture == null || WorldCreator.Window.UIGenerate.Description.HeatmapPreviewTexture.width != WorldCreator.Window.UIGeneral.Settings.ControlmapResolution)
                    {
                        UnityEngine.Object.DestroyImmediate(WorldCreator.Window.UIGenerate.Description.HeatmapPreviewTexture);
                        UnityEngine.Object.DestroyImmediate(WorldCreator.Window.UIGenerate.Description.HeatmapReadTexture);
                        WorldCreator.Window.UIGenerate.Description.HeatmapPreviewTexture = new RenderTexture(WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, 0, RenderTextureFormat.ARGBFloat, RenderTextureReadWrite.Linear);
                        WorldCreator.Window.UIGenerate.Description.HeatmapReadTexture = new Texture2D(WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, TextureFormat.RGBAFloat, false, true);
                    }
                }

                // Draw the UIs that are always visible
                switch (selectedToolbarItem)
                {
                    case 0:
                    {
                        uiGeneral.Draw();
                    }
                    break;
                    case 1:
                    {
                        uiTexturing.Draw();
                    }
                    break;
                    case 2:
                    {
                        uiObjects.Draw();
                    }
                    break;
                    case 3:
                    {
                        uiAbout.Draw();
                    }
                    break;
                }

                if (selectedToolbarItem > 2)
                {
                    return;
                }

                EditorGUILayout.Separator();

                EditorGUILayout.BeginVertical();
                {
                    // Check for previous textures with no generate textures enabled, print a warning
                    if (!uiGenerate.Settings.IsGenerateTexturing && SelectedTerrain.GetComponent("Splat") != null)
                    {
                        UIHelper.MessageGUI("Current textures will be deleted and return to default Unity drawing with no material. You can change this via the option shown above.", MessageType.Warning);
                    }

                    uiGenerate.Draw();
                }
                EditorGUILayout.EndVertical();

                if (SelectedTerrain.GetComponent<Terrain>().terrainData == null)
                {
                    Debug.LogWarning("No Terrain data found. Regenerating.");

                    if (Generator == null)
                    {
                        Generator = new HeightmapGenerator(uiGeneral, uiTexturing, uiObjects);
                    }

                    if (Generator != null)
                    {
                        Generator.Generate(GeneratorType.All);
                    }
                }

                if (GUI.changed)
                {
                    if (WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled)
                    {
                        if (Generator != null)
                        {
                            Generator.Dispose();
                        }
                        WorldCreator.Window.UIGeneral.Settings.UpdateFilterProcessorType(ProcessorType.GPU);
                        Generator = new Generator(uiGeneral, uiTexturing, uiObjects);
                        Generator.GeneratePreview();
                    }

                    if (Generator != null && uiGenerate.Settings.IsGenerateTexturing && !WorldCreator.Window.UIGeneral.Settings.IsRealtimeTerrainGenerationEnabled)
                    {
                        Generator.ApplyMaterialValues();
                    }

                    foreach (Mask mask in UIGeneral.Settings.Masks)
                    {
                        foreach (IFilter filter in mask.Filters)
                        {
                            if (filter.Name != "Map")
                            {
                                if (filter.MeanSeaLevelType == MeanSeaLevelType.Below)
                                {
                                    if (UIGeneral.Settings.MeanSeaLevel < 0.001f)
                                    {
                                        filter.TerrainHeight = new FloatRange(0, 0.1f, filter.TerrainHeight.MinValue, UIGeneral.Settings.MeanSeaLevel + filter.CoastOffset);
                                    }
                                    else
                                    {
                                        filter.TerrainHeight = new FloatRange(0, Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel + filter.CoastOffset, 0.01f, 1), filter.TerrainHeight.MinValue, UIGeneral.Settings.MeanSeaLevel + filter.CoastOffset);
                                    }
                                }
                                else if (filter.MeanSeaLevelType == MeanSeaLevelType.Above)
                                {
                                    filter.TerrainHeight = new FloatRange(Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel - filter.CoastOffset, 0.01f, 1), 1, UIGeneral.Settings.MeanSeaLevel - filter.CoastOffset, filter.TerrainHeight.MaxValue);
                                }
                                else if (filter.MeanSeaLevelType == MeanSeaLevelType.Below_Locked)
                                {
                                    filter.TerrainHeight = new FloatRange(0, Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel + filter.CoastOffset, 0.01f, 1), filter.TerrainHeight.MinValue, UIGeneral.Settings.MeanSeaLevel + filter.CoastOffset);
                                }
                                else if (filter.MeanSeaLevelType == MeanSeaLevelType.Above_Locked)
                                {
                                    filter.TerrainHeight = new FloatRange(Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel - filter.CoastOffset, 0.01f, 1), 1, UIGeneral.Settings.MeanSeaLevel - filter.CoastOffset, filter.TerrainHeight.MaxValue);
                                }
                                else
                                {
                                    filter.TerrainHeight = new FloatRange(0, 1, filter.TerrainHeight.MinValue, filter.TerrainHeight.MaxValue);
                                }
                            }
                        }
                    }

                    foreach (TextureDescription textureDescription in UITexturing.Settings.TextureDescriptions)
                    {
                        if (textureDescription.MeanSeaLevelType == MeanSeaLevelType.Below)
                        {
                            textureDescription.TerrainHeight = new FloatRange(0, UIGeneral.Settings.MeanSeaLevel, textureDescription.TerrainHeight.MinValue, textureDescription.TerrainHeight.MaxValue);
                        }
                        else if (textureDescription.MeanSeaLevelType == MeanSeaLevelType.Above)
                        {
                            textureDescription.TerrainHeight = new FloatRange(UIGeneral.Settings.MeanSeaLevel, 1, textureDescription.TerrainHeight.MinValue, textureDescription.TerrainHeight.MaxValue);
                        }
                        else if (textureDescription.MeanSeaLevelType == MeanSeaLevelType.Below_Locked)
                        {
                            textureDescription.TerrainHeight = new FloatRange(0, Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel + textureDescription.CoastOffset, 0.01f, 1), textureDescription.TerrainHeight.MinValue, UIGeneral.Settings.MeanSeaLevel + textureDescription.CoastOffset); 
                        }
                        else if (textureDescription.MeanSeaLevelType == MeanSeaLevelType.Above_Locked)
                        {
                            textureDescription.TerrainHeight = new FloatRange(Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel - textureDescription.CoastOffset, 0.01f, 1), 1, UIGeneral.Settings.MeanSeaLevel - textureDescription.CoastOffset, textureDescription.TerrainHeight.MaxValue);
                        }
                        else
                        {
                            textureDescription.TerrainHeight = new FloatRange(0, 1, textureDescription.TerrainHeight.MinValue, textureDescription.TerrainHeight.MaxValue);
                        }
                    }

                    foreach (TreeDescription treeDescription in UIObjects.SettingTrees.Trees)
                    {
                        if (treeDescription.MeanSeaLevelType == MeanSeaLevelType.Below)
                        {
                            treeDescription.TerrainHeight = new FloatRange(0, UIGeneral.Settings.MeanSeaLevel, treeDescription.TerrainHeight.MinValue, treeDescription.TerrainHeight.MaxValue);
                        }
                        else if (treeDescription.MeanSeaLevelType == MeanSeaLevelType.Above)
                        {
                            treeDescription.TerrainHeight = new FloatRange(UIGeneral.Settings.MeanSeaLevel, 1, treeDescription.TerrainHeight.MinValue, treeDescription.TerrainHeight.MaxValue);
                        }
                        else if (treeDescription.MeanSeaLevelType == MeanSeaLevelType.Below_Locked)
                        {
                            treeDescription.TerrainHeight = new FloatRange(0, Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel + treeDescription.CoastOffset, 0.01f, 1), treeDescription.TerrainHeight.MinValue, UIGeneral.Settings.MeanSeaLevel + treeDescription.CoastOffset);
                        }
                        else if (treeDescription.MeanSeaLevelType == MeanSeaLevelType.Above_Locked)
                        {
                            treeDescription.TerrainHeight = new FloatRange(Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel - treeDescription.CoastOffset, 0.01f, 1), 1, UIGeneral.Settings.MeanSeaLevel - treeDescription.CoastOffset, treeDescription.TerrainHeight.MaxValue);
                        }
                        else
                        {
                            treeDescription.TerrainHeight = new FloatRange(0, 1, treeDescription.TerrainHeight.MinValue, treeDescription.TerrainHeight.MaxValue);
                        }
                    }

                    foreach (DetailDescription detailDescription in UIObjects.SettingDetails.Details)
                    {
                        if (detailDescription.MeanSeaLevelType == MeanSeaLevelType.Below)
                        {
                            detailDescription.TerrainHeight = new FloatRange(0, UIGeneral.Settings.MeanSeaLevel, detailDescription.TerrainHeight.MinValue, detailDescription.TerrainHeight.MaxValue);
                        }
                        else if (detailDescription.MeanSeaLevelType == MeanSeaLevelType.Above)
                        {
                            detailDescription.TerrainHeight = new FloatRange(UIGeneral.Settings.MeanSeaLevel, 1, detailDescription.TerrainHeight.MinValue, detailDescription.TerrainHeight.MaxValue);
                        }
                        else if (detailDescription.MeanSeaLevelType == MeanSeaLevelType.Below_Locked)
                        {
                            detailDescription.TerrainHeight = new FloatRange(0, Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel + detailDescription.CoastOffset, 0.01f, 1), detailDescription.TerrainHeight.MinValue, UIGeneral.Settings.MeanSeaLevel + detailDescription.CoastOffset);
                        }
                        else if (detailDescription.MeanSeaLevelType == MeanSeaLevelType.Above_Locked)
                        {
                            detailDescription.TerrainHeight = new FloatRange(Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel - detailDescription.CoastOffset, 0.01f, 1), 1, UIGeneral.Settings.MeanSeaLevel - detailDescription.CoastOffset, detailDescription.TerrainHeight.MaxValue);
                        }
                        else
                        {
                            detailDescription.TerrainHeight = new FloatRange(0, 1, detailDescription.TerrainHeight.MinValue, detailDescription.TerrainHeight.MaxValue);
                        }
                    }

                    foreach (DetailMeshDescription detailMeshDescription in UIObjects.SettingDetailMeshes.DetailMeshes)
                    {
                        if (detailMeshDescription.MeanSeaLevelType == MeanSeaLevelType.Below)
                        {
                            detailMeshDescription.TerrainHeight = new FloatRange(0, UIGeneral.Settings.MeanSeaLevel, detailMeshDescription.TerrainHeight.MinValue, detailMeshDescription.TerrainHeight.MaxValue);
                        }
                        else if (detailMeshDescription.MeanSeaLevelType == MeanSeaLevelType.Above)
                        {
                            detailMeshDescription.TerrainHeight = new FloatRange(UIGeneral.Settings.MeanSeaLevel, 1, detailMeshDescription.TerrainHeight.MinValue, detailMeshDescription.TerrainHeight.MaxValue);
                        }
                        else if (detailMeshDescription.MeanSeaLevelType == MeanSeaLevelType.Below_Locked)
                        {
                            detailMeshDescription.TerrainHeight = new FloatRange(0, Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel + detailMeshDescription.CoastOffset, 0.01f, 1), detailMeshDescription.TerrainHeight.MinValue, UIGeneral.Settings.MeanSeaLevel + detailMeshDescription.CoastOffset);
                        }
                        else if (detailMeshDescription.MeanSeaLevelType == MeanSeaLevelType.Above_Locked)
                        {
                            detailMeshDescription.TerrainHeight = new FloatRange(Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel - detailMeshDescription.CoastOffset, 0.01f, 1), 1, UIGeneral.Settings.MeanSeaLevel - detailMeshDescription.CoastOffset, detailMeshDescription.TerrainHeight.MaxValue);
                        }
                        else
                        {
                            detailMeshDescription.TerrainHeight = new FloatRange(0, 1, detailMeshDescription.TerrainHeight.MinValue, detailMeshDescription.TerrainHeight.MaxValue);
                        }
                    }

                    foreach (MeshDescription meshDescription in UIObjects.SettingMeshes.Meshes)
                    {
                        if (meshDescription.MeanSeaLevelType == MeanSeaLevelType.Below)
                        {
                            meshDescription.TerrainHeight = new FloatRange(0, UIGeneral.Settings.MeanSeaLevel, meshDescription.TerrainHeight.MinValue, meshDescription.TerrainHeight.MaxValue);
                        }
                        else if (meshDescription.MeanSeaLevelType == MeanSeaLevelType.Above)
                        {
                            meshDescription.TerrainHeight = new FloatRange(UIGeneral.Settings.MeanSeaLevel, 1, meshDescription.TerrainHeight.MinValue, meshDescription.TerrainHeight.MaxValue);
                        }
                        else if (meshDescription.MeanSeaLevelType == MeanSeaLevelType.Below_Locked)
                        {
                            meshDescription.TerrainHeight = new FloatRange(0, Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel + meshDescription.CoastOffset, 0.01f, 1), meshDescription.TerrainHeight.MinValue, UIGeneral.Settings.MeanSeaLevel + meshDescription.CoastOffset);
                        }
                        else if (meshDescription.MeanSeaLevelType == MeanSeaLevelType.Above_Locked)
                        {
                            meshDescription.TerrainHeight = new FloatRange(Mathf.Clamp(UIGeneral.Settings.MeanSeaLevel - meshDescription.CoastOffset, 0.01f, 1), 1, UIGeneral.Settings.MeanSeaLevel - meshDescription.CoastOffset, meshDescription.TerrainHeight.MaxValue);
                        }
                        else
                        {
                            meshDescription.TerrainHeight = new FloatRange(0, 1, meshDescription.TerrainHeight.MinValue, meshDescription.TerrainHeight.MaxValue);
                        }
                    }
                }
            }
            else
            {
                uiAbout.Draw();
            }
        }

        public void OnEnable()
        {
            // Force shader to load first time tool is run so we can update inspector preveiws
            Material outlineMaterial = Resources.Load<Material>("Materials/MaterialOutlinePreview");
            outlineMaterial.shader = Resources.Load<Shader>("Materials/MaterialOutlinePreview");
            Material alphaNormalsMaterial = Resources.Load<Material>("Materials/MaterialAlphaNormals");
            alphaNormalsMaterial.shader = Resources.Load<Shader>("Materials/MaterialAlphaNormals");
            Material errorMaterial = Resources.Load<Material>("Materials/MaterialErrorPreview");
            errorMaterial.shader = Resources.Load<Shader>("Materials/MaterialErrorPreview");
        }

        public void OnSelectionChange()
        {
            if (m_IsDisableSelectionChange)
            {
                return;
            }

            if (Application.isPlaying)
            {
                return;
            }

            Repaint();
            if (SelectedTerrain != null)
            {
                QuickSaveTerrain();
            }

            if (Selection.activeGameObject == null)
            {
                SelectedTerrain = null;
                return;
            }

            // ReSharper disable once PossibleNullReferenceException
            if (Selection.activeGameObject.GetComponent<WorldCreatorReference>() != null)
            {
                // Found a matching component in a game object, set the values
                SelectedTerrain = Selection.activeGameObject;
                QuickLoadTerrain();
            }
            else
            {
                SelectedTerrain = null;
            }
        }

        #endregion

        /*############################################################################
        Methods
        ############################################################################*/
        #region Methods

        public void QuickSaveTerrain()
        {
            if (EditorApplication.isPlaying)
            {
                return;
            }

            if (SelectedTerrain != null && uiGeneral != null && uiTexturing != null && uiObjects != null)
            {
                ProjectHelper.SaveAsXML(SelectedTerrain.GetComponent<WorldCreatorReference>().Path);
            }
        }

        public void QuickLoadTerrain()
        {
            if (EditorApplication.isPlaying)
            {
                return;
            }

            if (SelectedTerrain != null)
            {
                uiGenerate = new UIGenerate();
                uiGeneral = new UIGeneral();
                uiTexturing = new UITexturing();
                uiObjects = new UIObjects();

                if (!File.Exists(SelectedTerrain.GetComponent<WorldCreatorReference>().Path))
                {
                    SelectedTerrain.GetComponent<WorldCreatorReference>().Path = Application.dataPath + "/" + SelectedTerrain.GetComponent<WorldCreatorReference>().Filename;
                }
                ProjectHelper.LoadFromXML(SelectedTerrain.GetComponent<WorldCreatorReference>().Path);
            }
        }

        #endregion


        #region Methods: IHasCustomMenu Implementation

        public void ShowButton( Rect position )
        {
            if( m_StyleMinimalisticText == null )
            {
                m_StyleMinimalisticText = "IN LockButton";
            }

            m_IsDisableSelectionChange = GUI.Toggle( position, m_IsDisableSelectionChange, GUIContent.none, m_StyleMinimalisticText );
        }

        public void AddItemsToMenu( GenericMenu menu )
        {
            menu.AddItem( new GUIContent( "Lock Selection" ), m_IsDisableSelectionChange, this.ToggleIsDisableSelectionChange ); 
        }

        void ToggleIsDisableSelectionChange()
        {
            m_IsDisableSelectionChange = !m_IsDisableSelectionChange;
        }

        #endregion
    }
}
