/*
 * Lets the user pick a heightmap format and a file, then builds a new Unity terrain from it. OnGUI
 * shows a format popup, plus a byte-order popup for 16-bit RAW, and the chosen indices decide
 * which HeightmapImporter method reads the file. The height array then sizes a new TerrainData,
 * using the general settings or defaults, and that data is attached to a Terrain and a
 * TerrainCollider on a new GameObject. The data is saved as a project asset, and then the window
 * closes.
 */
namespace WorldCreatorEngine.Editor
{
    using UnityEditor;
    using UnityEngine;
    using WorldCreatorEngine.Utilities;

    /// <summary>
    /// Serves as a window for choosing files.
    /// </summary>
    public class WindowImport : EditorWindow
    {
        #region Variables
        /// <summary>
        /// Represents a list of file types.
        /// </summary>
        private string[] fileTypes = { "PNG / JPEG", "RAW 8 bit", "RAW 16 bit" };

        /// <summary>
        /// Represents the index of the selected file type.
        /// </summary>
        private int fileType;

        /// <summary>
        /// Represents a list of byte orders.
        /// </summary>
        private string[] byteOrders = { "Little Endian", "Big Endian" };

        /// <summary>
        /// Represents the index of the selected byte order.
        /// </summary>
        private int byteOrder;
        #endregion

        /// <summary>
        /// Generate the UI for the Window.
        /// </summary>
        public void OnGUI()
        {
            EditorGUILayout.BeginVertical();
            EditorGUILayout.BeginVertical(GUILayout.Height(30));
            // The index follows fileTypes: 0 is image, 1 is RAW 8 bit and 2 is RAW 16 bit. The
            // switch below uses the same numbers.
            this.fileType = EditorGUILayout.Popup(this.fileType, this.fileTypes);

            // Byte order matters only for two-byte samples, so this popup appears only for RAW 16
            // bit. The last choice stays in the field while the popup is hidden.
            if (this.fileType == 2)
            {
                this.byteOrder = EditorGUILayout.Popup(this.byteOrder, this.byteOrders);
            }

            EditorGUILayout.EndVertical();
            EditorGUILayout.Separator();

            var buttonStyle = new GUIStyle("Button") { fontSize = 10 };
            if (GUILayout.Button("Choose File ...", buttonStyle, GUILayout.Height(20)))
            {
                string filePath = EditorUtility.OpenFilePanel("Choose a file to import...", string.Empty, "png,jpg,jpeg,raw16,raw,r16,r");
                // An empty path means the panel was cancelled, and nothing is created.
                if (!string.IsNullOrEmpty(filePath))
                {
                    float[,] heightMap = null;
                    switch (this.fileType)
                    {
                        case 0: heightMap = HeightmapImporter.ImportImage(filePath); break;
                        case 1: heightMap = HeightmapImporter.ImportRawByte(filePath); break;
                        // Index 1 in byteOrders is Big Endian, so this passes true for big-endian
                        // files.
                        case 2: heightMap = HeightmapImporter.ImportRawUShort(filePath, this.byteOrder == 1); break;
                        default: break;
                    }
                    var go = new GameObject("WorldCreatorTerrain");
                    var terrain = go.AddComponent<Terrain>();
                    terrain.terrainData = new TerrainData();

                    // Fresh default settings are used when the main window has no general UI.
                    var settings = WorldCreator.Window.UIGeneral == null ? new UI.UIGeneralSettings() : WorldCreator.Window.UIGeneral.Settings;
                    // The width scales with the heightmap's row count. For example, 512 rows and a
                    // real width of 1024 give 32 / 512 * 1024 = 64 units.
                    WorldCreator.UnityTerrainWidth = 32.0f / heightMap.GetLength(0) * settings.TerrainRealWidth;
                    WorldCreator.UnityTerrainHeight = settings.TerrainRealHeight / (float)settings.TerrainRealWidth * settings.TerrainRealWidth;
                    terrain.terrainData.size = new Vector3(WorldCreator.UnityTerrainWidth, WorldCreator.UnityTerrainHeight, WorldCreator.UnityTerrainWidth);
                    // The heightmap, base map and detail resolutions all come from the array's
                    // first dimension, so the map is treated as square.
                    terrain.terrainData.heightmapResolution = heightMap.GetLength(0);
                    terrain.terrainData.baseMapResolution = heightMap.GetLength(0);

                    // Set the detail resolution with 8 per patch
                    terrain.terrainData.SetDetailResolution(heightMap.GetLength(0), 8);
                    terrain.terrainData.SetHeights(0, 0, heightMap);

                    // The collider shares the same TerrainData, so physics follows the imported
                    // heights.
                    go.AddComponent<TerrainCollider>().terrainData = terrain.terrainData;

                    // Saving the data as an asset keeps it in the project. The terrain's instance
                    // ID is added to the file name.
                    AssetDatabase.CreateAsset(terrain.terrainData, "Assets/WorldCreator" + terrain.GetInstanceID() + ".asset");
                    this.Close();
                }
            }

            EditorGUILayout.EndVertical();
        }
    }
}
