/*
 * Splits the terrain chosen in the main WorldCreator window into a square grid of new terrains,
 * each with its own saved TerrainData asset. OnGUI reads the selection on every repaint and lets
 * the user pick a divider from 1 to 5. It shows the resulting tile count and the per-tile
 * heightmap resolution, and pressing Split runs SplitTerrain and then closes the window.
 * SplitTerrain relies on the dividerSquared value that OnGUI computed in the same pass. For every
 * tile it copies rendering settings and prototypes, then a slice of the heightmap, splat maps and
 * detail layers, and the trees that fall inside it.
 */
namespace WorldCreatorEngine.Editor
{
    #region Namespaces

    using UnityEngine;
    using WorldCreatorEngine.Utilities;

    using UnityEditor;
    using UnityEditor.SceneManagement;

    using System;

    #endregion

    /// <summary>
    /// Window added to WorldCreator that enables the split function of the currently selected terrain.
    /// </summary>
    public class WindowSplit : EditorWindow
    {

        // Splits the terrain with this many squares on a single axis.
        private int divider;

        // Reference terrain component of the source terrain object.
        private Terrain terrainSource;

        // Two to the power of the divider.
        private int dividerSquared;

        /// <summary>
        /// Displays and executes the UI of this window.
        /// </summary>
        public void OnGUI()
        {
            // The selection is checked on every GUI pass because the main window can change or
            // clear it while this window stays open.
            if (WindowMain.SelectedTerrain == null)
            {
                UIHelper.MessageGUI("Please select an active terrain in the main window.", MessageType.Warning, true);
                return;
            }

            terrainSource = WindowMain.SelectedTerrain.GetComponent<Terrain>();

            // A selected object without a Terrain component gets the same warning, so SplitTerrain
            // never works on a null source.
            if (terrainSource == null)
            {
                UIHelper.MessageGUI("Please select an active terrain in the main window.", MessageType.Warning, true);
                return;
            }

            // The divider is an exponent, not a tile count: the slider range of 1 to 5 gives grids
            // of 2, 4, 8, 16 or 32 tiles per side.
            divider = EditorGUILayout.IntSlider(divider, 1, 5);
            // Example: divider 3 gives dividerSquared 8 and 64 tiles. SplitTerrain reads this
            // field, so it must be updated here before the button is handled.
            dividerSquared = (int)Math.Pow(2, divider);
            EditorGUILayout.LabelField("Splitted into " + dividerSquared * dividerSquared + " terrains.");
            // Shows the source resolution divided by the tiles per side, plus one. For example, a
            // 513 source with dividerSquared 4 gives 513 / 4 = 128 by integer division, so 129.
            EditorGUILayout.LabelField(string.Format("After split heightmap resolution: {0}", terrainSource.terrainData.heightmapResolution / dividerSquared + 1));

            // The split runs in the same OnGUI pass, right after dividerSquared is refreshed, and
            // the window then closes.
            if (GUILayout.Button("Split"))
            {
                SplitTerrain();
                Close();
            }
        }

        /// <summary>
        /// Splits the currently selected terrain.
        /// </summary>
        private void SplitTerrain()
        {
            // The border variables are reused: first as world-space offsets for placing a tile,
            // later as normalized 0..1 bounds for sorting trees.
            float stepInWorldSpaceZ;
            float stepInWorldSpaceX;
            float borderInStepSpaceZMin;
            float borderInStepSpaceZMax;
            float borderInStepSpaceXMin;
            float borderInStepSpaceXMax;
            Terrain terrainDest;

            terrainSource = WindowMain.SelectedTerrain.GetComponent<Terrain>();

            int totalTerrainCount = dividerSquared * dividerSquared;

            // Tiles are visited column by column along X, then along Z. dividerX and dividerZ pick
            // both the tile's position and the slice of each source map it receives.
            for (int dividerX = 0; dividerX < dividerSquared; dividerX++)
            {
                for (int dividerZ = 0; dividerZ < dividerSquared; dividerZ++)
                {
                    // The progress fraction is the tile's running index over the total. For
                    // example, with 4 tiles per side, tile (1, 2) reports 6 / 16.
                    EditorUtility.DisplayProgressBar("WorldCreator Split Terrain", "terrain_" + dividerX + "_" + dividerZ, ((float)dividerX * dividerSquared + (float)dividerZ) / (float)totalTerrainCount);

                    TerrainData terrainDataDestination = new TerrainData();
                    GameObject terrainObjectDestination = Terrain.CreateTerrainGameObject(terrainDataDestination);
                    terrainObjectDestination.name = terrainSource.name + "_" + dividerX + "_" + dividerZ;
                    terrainDest = terrainObjectDestination.GetComponent(typeof(Terrain)) as Terrain;

                    terrainDest.terrainData = terrainDataDestination;
                    // The asset is named after the object, so a source called Island gives tile
                    // Island_1_2 stored at Assets/Island_1_2.asset.
                    AssetDatabase.CreateAsset(terrainDataDestination, "Assets/" + terrainDest.name + ".asset");

                    // Prototypes are copied before any splat, detail or tree data is written,
                    // because alphamap layers, detail layers and tree instances refer to
                    // prototypes by index.
                    terrainDest.terrainData.splatPrototypes = terrainSource.terrainData.splatPrototypes;
                    terrainDest.terrainData.detailPrototypes = terrainSource.terrainData.detailPrototypes;
                    terrainDest.terrainData.treePrototypes = terrainSource.terrainData.treePrototypes;

                    // Carries over the source's rendering and LOD settings so that each tile draws
                    // like the original.
                    terrainDest.basemapDistance = terrainSource.basemapDistance;
                    terrainDest.castShadows = terrainSource.castShadows;
                    terrainDest.detailObjectDensity = terrainSource.detailObjectDensity;
                    terrainDest.detailObjectDistance = terrainSource.detailObjectDistance;
                    terrainDest.heightmapMaximumLOD = terrainSource.heightmapMaximumLOD;
                    terrainDest.heightmapPixelError = terrainSource.heightmapPixelError;
                    terrainDest.treeBillboardDistance = terrainSource.treeBillboardDistance;
                    terrainDest.treeCrossFadeLength = terrainSource.treeCrossFadeLength;
                    terrainDest.treeDistance = terrainSource.treeDistance;
                    terrainDest.treeMaximumFullLODCount = terrainSource.treeMaximumFullLODCount;

                    Vector3 sourceTerrainPosition = terrainSource.GetPosition();

                    stepInWorldSpaceZ = terrainSource.terrainData.size.z / dividerSquared;                      // depending on the divider, compute the amount of units on a single axis per step
                    stepInWorldSpaceX = terrainSource.terrainData.size.x / dividerSquared;

                    // Example: a terrain 1000 units wide with dividerSquared 4 gives steps of 250,
                    // so tile (1, 2) is offset 250 on X and 500 on Z.
                    borderInStepSpaceZMin = stepInWorldSpaceZ * dividerZ;
                    borderInStepSpaceXMin = stepInWorldSpaceX * dividerX;

                    terrainObjectDestination.transform.position = new Vector3(terrainObjectDestination.transform.position.x + borderInStepSpaceXMin, 
                                                            terrainObjectDestination.transform.position.y, 
                                                            terrainObjectDestination.transform.position.z + borderInStepSpaceZMin);
                    // The tile offset is added to the source's position, so the grid lines up with
                    // the source wherever the source stands.
                    terrainObjectDestination.transform.position = new Vector3(terrainObjectDestination.transform.position.x + sourceTerrainPosition.x, 
                                                                              terrainObjectDestination.transform.position.y + sourceTerrainPosition.y, 
                                                                              terrainObjectDestination.transform.position.z + sourceTerrainPosition.z);
                    terrainDest.terrainData.heightmapResolution = terrainSource.terrainData.heightmapResolution / dividerSquared;
                    // Each tile covers 1 / dividerSquared of the source footprint on X and Z.
                    // size.y is kept, so the normalized heights copied below keep their world
                    // height.
                    terrainDest.terrainData.size = new Vector3(terrainSource.terrainData.size.x / dividerSquared, 
                                                                terrainSource.terrainData.size.y, 
                                                                terrainSource.terrainData.size.z / dividerSquared);

                    // The whole source heightmap is read again for each tile. Rows run along Z and
                    // columns along X, which is why dividerZ offsets the first index.
                    float[,] heightsSource = terrainSource.terrainData.GetHeights(0, 0, terrainSource.terrainData.heightmapResolution, terrainSource.terrainData.heightmapResolution);

                    // set heights
                    // the engine may raise the resolution: each source height then fills a block of destinationScale heights per axis
                    float[,] destinationHeights = new float[terrainDest.terrainData.heightmapResolution, terrainDest.terrainData.heightmapResolution];
                    // This is the source sample count per tile side, e.g. 513 / 4 = 128. With a
                    // stored resolution of 129 the scale is (129 - 1) / 128 = 1, so row i maps to
                    // source row dividerZ * 128 + i. The last row of one tile is therefore the
                    // first row of the next, which keeps tile edges level.
                    int destinationHeightMapResolution = terrainSource.terrainData.heightmapResolution / dividerSquared;
                    int destinationScale = (terrainDest.terrainData.heightmapResolution - 1) / destinationHeightMapResolution;

                    for (int i = 0; i < terrainDest.terrainData.heightmapResolution; i++)
                    {
                        EditorUtility.DisplayProgressBar("WorldCreator Split Terrain", "Height Map", (float)i / (float)(terrainDest.terrainData.heightmapResolution - 1));

                        for (int j = 0; j < terrainDest.terrainData.heightmapResolution; j++)
                        {
                            // Integer division by destinationScale repeats each source sample that
                            // many times along both axes when the tile resolution exceeds its
                            // share of the source.
                            destinationHeights[i, j] = heightsSource[dividerZ * destinationHeightMapResolution + i / destinationScale, dividerX * destinationHeightMapResolution + j / destinationScale];
                        }
                    }
                    EditorUtility.ClearProgressBar();
                    terrainDest.terrainData.SetHeights(0, 0, destinationHeights);

                    // set splatmap
                    terrainDest.terrainData.alphamapResolution = terrainSource.terrainData.alphamapResolution / dividerSquared;

                    // Splat maps are sliced without overlap. A 512 source with dividerSquared 4
                    // gives 128-sample tiles, so tile (1, 2) takes rows 256 to 383 and columns 128
                    // to 255.
                    float[,,] alphaMapsSource = terrainSource.terrainData.GetAlphamaps(0, 0, terrainSource.terrainData.alphamapResolution, terrainSource.terrainData.alphamapResolution);

                    // The third dimension keeps every source layer, matching the splat prototypes
                    // copied earlier.
                    float[,,] destinationAlphaMaps = new float[terrainSource.terrainData.alphamapResolution / dividerSquared, terrainSource.terrainData.alphamapResolution / dividerSquared, terrainSource.terrainData.alphamapLayers];
                    int destinationAlphaMapResolution = terrainSource.terrainData.alphamapResolution / dividerSquared;

                    for (int i = 0; i < terrainSource.terrainData.alphamapLayers; i++)
                    {
                        for (int j = 0; j < destinationAlphaMapResolution; j++)
                        {
                            EditorUtility.DisplayProgressBar("WorldCreator Split Terrain", "Splat Maps", (float)j / (float)destinationAlphaMapResolution);

                            for (int k = 0; k < destinationAlphaMapResolution; k++)
                            {
                                destinationAlphaMaps[j, k, i] = alphaMapsSource[dividerZ * destinationAlphaMapResolution + j, dividerX * destinationAlphaMapResolution + k, i];
                            }
                        }
                    }
                    EditorUtility.ClearProgressBar();
                    terrainDest.terrainData.SetAlphamaps(0, 0, destinationAlphaMaps);

                    // set DetailmapHeight
                    terrainDest.terrainData.SetDetailResolution(terrainSource.terrainData.detailResolution / dividerSquared, 8);

                    // There is one detail layer per detail prototype. Each is sliced like the
                    // splat maps at the reduced detail resolution set just above, whose second
                    // argument is the resolution per patch.
                    for (int l = 0; l < terrainSource.terrainData.detailPrototypes.Length; l++)
                    {
                        int[,] detailsSource = terrainSource.terrainData.GetDetailLayer(0, 0, terrainSource.terrainData.detailResolution, terrainSource.terrainData.detailResolution, l);
                        int[,] destinationDetailMap = new int[terrainSource.terrainData.detailResolution / dividerSquared, terrainSource.terrainData.detailResolution / dividerSquared];

                        int destinationDetailMapResolution = terrainSource.terrainData.detailResolution / dividerSquared;

                        for (int i = 0; i < destinationDetailMapResolution; i++)
                        {
                            EditorUtility.DisplayProgressBar("WorldCreator Split Terrain", "Detail Prototypes", (float)i / (float)destinationDetailMapResolution);

                            for (int j = 0; j < destinationDetailMapResolution; j++)
                            {
                                destinationDetailMap[i, j] = detailsSource[dividerZ * destinationDetailMapResolution + i, dividerX * destinationDetailMapResolution + j];
                            }
                        }
                        EditorUtility.ClearProgressBar();
                        terrainDest.terrainData.SetDetailLayer(0, 0, l, destinationDetailMap);
                    }

                    // set trees

                    borderInStepSpaceZMin = 1.0f / dividerSquared * dividerZ;
                    // Tree positions are normalized to 0..1 across the source, so these bounds are
                    // fractions. For example, with dividerSquared 4, X index 2 covers 0.5 up to,
                    // but not including, 0.75.
                    borderInStepSpaceXMin = 1.0f / dividerSquared * dividerX;
                    borderInStepSpaceZMax = 1.0f / dividerSquared * (dividerZ + 1);
                    borderInStepSpaceXMax = 1.0f / dividerSquared * (dividerX + 1);

                    for (int i = 0; i < terrainSource.terrainData.treeInstances.Length; i++)
                    {
                        EditorUtility.DisplayProgressBar("WorldCreator Split Terrain", "Trees", (float)i / (float)terrainSource.terrainData.treeInstances.Length);

                        TreeInstance t = terrainSource.terrainData.treeInstances[i];

                        // Because the test is half-open, a tree lying exactly on a shared border
                        // is placed in only one tile.
                        if (t.position.x >= borderInStepSpaceXMin && t.position.x < borderInStepSpaceXMax &&
                            t.position.z >= borderInStepSpaceZMin && t.position.z < borderInStepSpaceZMax)
                        {
                            // Rescales the position into the tile's own 0..1 space, e.g. x = 0.6
                            // in the 0.5..0.75 tile becomes (0.6 - 0.5) * 4 = 0.4. y stays as it
                            // is because tiles keep the source's height.
                            t.position = new Vector3((t.position.x - borderInStepSpaceXMin) * dividerSquared,
                                                     t.position.y,
                                                     (t.position.z - borderInStepSpaceZMin) * dividerSquared);
                            terrainDest.AddTreeInstance(t);
                        }
                    }
                }
                // Saves the created assets once per column of tiles.
                AssetDatabase.SaveAssets();
            }

            EditorUtility.ClearProgressBar();
        }
    }
}
