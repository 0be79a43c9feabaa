/*
 * Populates a Unity terrain in the editor with trees, grass details, detail meshes, scattered mesh
 * instances and submeshes attached to trees, all driven by the object settings passed in. Each
 * generator seeds UnityEngine.Random from its own settings seed. It makes sure the shared heatmap
 * render texture and its readback texture match the control map resolution, renders one heatmap
 * per enabled description and reads the red channel back as a density mask. Trees and meshes are
 * scattered on jittered grids and kept only where the placement grid accepts them. Details and
 * detail meshes write densities into terrain detail layers, with the mesh layers stored after the
 * grass layers. Clear must run before GenerateTrees or GenerateMeshes, and neither of those resets
 * the grid, so points placed by one call still block later ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEditor;
using WorldCreatorEngine.Settings;
using WorldCreatorEngine.UI;
using WorldCreatorEngine.Utilities;
using Random = UnityEngine.Random;
using WorldCreatorEngine;
#pragma warning disable 0219

namespace WorldCreatorEngine.Generators
{
    public sealed partial class ObjectsGenerator
    {
        private sealed partial class PlacementGrid
        {
            /// <summary>
            /// One list of placement points per cell, cellsPerAxis by cellsPerAxis; the constructor
            /// allocates only the array, so every cell list starts null.
            /// </summary>
            private readonly List<PlacementPoint>[,] _grid;
            private int _cellsPerAxis;

            /// <summary>
            /// Clear builds this with 128 cells per axis, which gives 16384 cells.
            /// </summary>
            public PlacementGrid(int cellsPerAxis)
            {
                _cellsPerAxis = cellsPerAxis;
                _grid = new List<PlacementPoint>[cellsPerAxis, cellsPerAxis];
            }
        }

        /// <summary>
        /// Footprint of one placed object. Position holds the normalized terrain x and z, which
        /// callers clamp to 0..1. Radius is in the same normalized units: the description radius
        /// divided by the terrain's real width.
        /// </summary>
        private sealed class PlacementPoint
        {
            public float Radius;
            public Vector2 Position;

            public PlacementPoint(float x, float z, float r)
            {
                // The terrain z coordinate is stored in the vector's y component.
                Position = new Vector2(x, z);
                Radius = r;
            }
        }

        /// <summary>
        /// Clear assigns this. GenerateTrees and GenerateMeshes dereference it without a null
        /// check, so it must already be set before they run.
        /// </summary>
        PlacementGrid _placementGrid;
        /// <summary>
        /// One heatmap generator is reused by every method. Each call turns a tree, detail or mesh
        /// description into a heatmap rendered into the shared render texture, and the callers read
        /// that texture's red channel as a density mask.
        /// </summary>
        HeatmapGenerator _heatmapGenerator = new HeatmapGenerator();

        public ObjectsGenerator()
        {
        }

        /// <summary>
        /// Resets placement state by replacing the grid with a fresh one of 128 cells per axis,
        /// which drops every point recorded by earlier tree and mesh runs.
        /// </summary>
        public void Clear()
        {
            _placementGrid = new PlacementGrid(128);
        }

        /// <summary>
        /// Generates all tree prototypes on the terrain (the trees are placed randomly so no colliding trees are generated)
        /// </summary>
        /// <param name="terrain"></param>
        /// <param name="uiGeneral"></param>
        /// <param name="uiObjects"></param>
        public void GenerateTrees(Terrain terrain, UIGeneral uiGeneral, UIObjects uiObjects)
        {
            EditorUtility.DisplayProgressBar(WorldCreator.Localization.ObjectsGenerator.VegetationTreesProgressTitle, WorldCreator.Localization.ObjectsGenerator.VegetationTreesProgressDesc, 0f);

            // Existing tree instances are dropped first, so each run starts from a terrain without
            // trees instead of adding to the previous result.
            terrain.terrainData.treeInstances = new TreeInstance[0];

            int t;
            int x;
            int z;

            TreeDescription currentTree;
            // The heatmap targets are rebuilt when missing or when their width no longer equals
            // ControlmapResolution. Both are square, half-float and linear, so the later readback
            // matches the render texture pixel for pixel, and a resolution change in the settings
            // takes effect on the next run.
            if (!WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture || WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture.width != WorldCreator.Window.UIGeneral.Settings.ControlmapResolution)
            {
                WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture = new RenderTexture(WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, 0, RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.Linear);
                WorldCreator.Window.UIGenerate.Description.HeatmapReadTexture = new Texture2D(WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, TextureFormat.RGBAHalf, false, true);
            }

            // Seeding with the tree seed makes the layout reproducible: the same seed and settings
            // give the same sequence of Random draws, as long as the order and number of draws
            // below stay unchanged.
            Random.seed = uiObjects.SettingTrees.Seed;

            // One prototype per tree description, disabled ones included, so each description's
            // list index is also the prototypeIndex its instances use.
            var prototypes = new TreePrototype[uiObjects.SettingTrees.Trees.Count];

            for (t = 0; t < prototypes.Length; t++)
            {
                prototypes[t] = new TreePrototype();
                prototypes[t].bendFactor = 0f;
                prototypes[t].prefab = uiObjects.SettingTrees.Trees[t].Prefab;
            }
            terrain.terrainData.treePrototypes = prototypes;

            // Remove submeshes
            for (var c = 0; c < terrain.gameObject.transform.childCount; c++)
            {
                // Only the first child with the submesh container name is destroyed. The loop
                // breaks right after, so it never walks child indices that shifted when that child
                // was removed.
                if (terrain.gameObject.transform.GetChild(c).gameObject.name == WorldCreatorMenu.SubMeshesContainerString)
                {
                    UnityEngine.Object.DestroyImmediate(terrain.gameObject.transform.GetChild(c).gameObject);
                    break;
                }
            }

            GameObject subMeshesObject = null;
            // A container is made only when there are prototypes. GenerateSubMeshes is only called
            // inside the per-prototype loop, so it never receives the null value.
            if (prototypes.Length > 0)
            {
                subMeshesObject = new GameObject(WorldCreatorMenu.SubMeshesContainerString);
                subMeshesObject.transform.parent = terrain.gameObject.transform;
                subMeshesObject.isStatic = true;
            }

            for (t = 0; t < prototypes.Length; t++)
            {
                currentTree = uiObjects.SettingTrees.Trees[t];

                if (!currentTree.IsEnabled)
                    continue;
                if (currentTree.Prefab == null)
                    continue;

                // Renders this tree's heatmap into the shared render texture; the next lines copy
                // it back to the CPU.
                _heatmapGenerator.Generate(_heatmapGenerator.CreateDescription(currentTree), WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture, true);

                // ReadPixels copies from the active render texture, so that texture must be set
                // first. GetPixels then returns the pixels row by row starting at the bottom row,
                // which makes a pixel's index row * width + column.
                RenderTexture.active = WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture;
                Texture2D dest = WorldCreator.Window.UIGenerate.Description.HeatmapReadTexture;
                dest.ReadPixels(new Rect(0, 0, dest.width, dest.height), 0, 0);
                dest.Apply();
                Color[] cols = dest.GetPixels();

                // The tree is sampled on a Density by Density grid over the normalized terrain,
                // with one candidate per cell; Density 64 gives 4096 candidates in cells 1/64
                // wide.
                for (z = 0; z < currentTree.Density; z++)
                {
                    EditorUtility.DisplayProgressBar(WorldCreator.Localization.ObjectsGenerator.VegetationTreesProgressTitle, WorldCreator.Localization.ObjectsGenerator.VegetationTreesProgressDesc, (float)z / (float)currentTree.Density);
                    for (x = 0; x < currentTree.Density; x++)
                    {
                        // Random.Range with two ints returns an integer from 0 to 99. This first
                        // test uses the unmasked occurrence: with Occurence 60, a draw below 40 is
                        // skipped before any jitter or heatmap lookup. When the mask is at most 1,
                        // the masked threshold below is never lower, so this early skip changes no
                        // outcome, only how many Random draws are made.
                        float rndOccurence = Random.Range(0, 100);
                        float tOccurence = 100f - uiObjects.SettingTrees.Trees[t].Occurence;
                        if (rndOccurence < tOccurence) continue;
                        // Jitters the candidate by up to half a cell around the cell centre, then
                        // divides by Density. For Density 64, cell x 10 and jitter 0.2, this gives
                        // (10 + 0.5 + 0.2) / 64 ≈ 0.167.
                        Vector3 tPosition = new Vector3(x + 0.5f + Random.Range(-0.5f, 0.5f), 0f, z + 0.5f + Random.Range(-0.5f, 0.5f)) / currentTree.Density;

                        // The jitter stays inside the cell, so the value already lies in 0..1; the
                        // clamp guards the heatmap index computed next.
                        tPosition.x = Mathf.Clamp(tPosition.x, 0f, 1f);
                        tPosition.z = Mathf.Clamp(tPosition.z, 0f, 1f);

                        // Normalized z picks the pixel row and x picks the column, each scaled to
                        // 0..size-1 and rounded. With a 512 texture, z 0.5 gives row 256 (255.5
                        // rounded) and x 0.167 gives column 85.
                        int xHeat = (int)Mathf.Round(tPosition.z * (dest.height - 1));
                        int zHeat = (int)Mathf.Round(tPosition.x * (dest.width - 1));
                        float densityMask = cols[xHeat * dest.width + zHeat].r;
                        // Final test with the masked occurrence. Occurence 60 and mask 0.5 give a
                        // threshold of 70, so draws 70 to 99 pass, 30 in 100. A mask of 0 gives a
                        // threshold of 100, and nothing passes.
                        tOccurence = 100f - uiObjects.SettingTrees.Trees[t].Occurence * densityMask;
                        if (rndOccurence >= tOccurence)
                        {
                            // Radius is divided by the terrain's real width to match the
                            // normalized position, so a radius of 5 on a terrain 1000 wide becomes
                            // 0.005.
                            var placementPoint = new PlacementPoint(tPosition.x, tPosition.z, currentTree.Radius / WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth);
                            // Candidates the grid rejects are dropped without a retry. The grid
                            // already holds trees placed by earlier prototypes in this call and
                            // anything from GenerateMeshes since the last Clear.
                            if (_placementGrid.CanAddPlacementPoint(placementPoint))
                            {
                                // h is used only as the y argument passed to GenerateSubMeshes.
                                float h = terrain.terrainData.GetHeight(Mathf.RoundToInt(tPosition.x * terrain.terrainData.heightmapHeight), Mathf.RoundToInt(tPosition.z * terrain.terrainData.heightmapWidth));
                                TreeInstance instance = new TreeInstance();
                                // One random offset shifts red, green and blue equally; each
                                // channel is then clamped to 0..1 and scaled to a byte. Color.r
                                // 0.4 with offset 0.1 gives 0.5, which becomes 127 after
                                // truncation.
                                float rndColor = Random.Range(uiObjects.SettingTrees.Trees[t].ColorRange.MinValue, uiObjects.SettingTrees.Trees[t].ColorRange.MaxValue);
                                instance.color = new Color32(
                                    (byte)(255f * MathHelper.ClampF(uiObjects.SettingTrees.Trees[t].Color.r + rndColor, 0f, 1f)),
                                    (byte)(255f * MathHelper.ClampF(uiObjects.SettingTrees.Trees[t].Color.g + rndColor, 0f, 1f)),
                                    (byte)(255f * MathHelper.ClampF(uiObjects.SettingTrees.Trees[t].Color.b + rndColor, 0f, 1f)),
                                    255
                                );
                                instance.lightmapColor = new Color32(255, 255, 255, 255);
                                instance.position = tPosition;
                                instance.prototypeIndex = t;

                                // Rotation is a random angle from the Rotation range, taken in
                                // degrees and converted to radians.
                                if (uiObjects.SettingTrees.Trees[t].RandomRotation)
                                    instance.rotation = Random.Range(uiObjects.SettingTrees.Trees[t].Rotation.MinValue, uiObjects.SettingTrees.Trees[t].Rotation.MaxValue) * Mathf.Deg2Rad;
                                else
                                    instance.rotation = Random.Range(uiObjects.SettingTrees.Trees[t].Rotation.MinValue, uiObjects.SettingTrees.Trees[t].Rotation.MaxValue) * Mathf.Deg2Rad;

                                // When locked, a single HeightScale draw sets both height and
                                // width, and the WidthScale range is ignored; otherwise each scale
                                // comes from its own range.
                                if (!uiObjects.SettingTrees.Trees[t].LockHeightScaleToWidthScale)
                                {
                                    instance.heightScale = Random.Range(uiObjects.SettingTrees.Trees[t].HeightScale.MinValue, uiObjects.SettingTrees.Trees[t].HeightScale.MaxValue);
                                    instance.widthScale = Random.Range(uiObjects.SettingTrees.Trees[t].WidthScale.MinValue, uiObjects.SettingTrees.Trees[t].WidthScale.MaxValue);
                                }
                                else
                                {
                                    float rndScale = Random.Range(uiObjects.SettingTrees.Trees[t].HeightScale.MinValue, uiObjects.SettingTrees.Trees[t].HeightScale.MaxValue);
                                    instance.heightScale = rndScale;
                                    instance.widthScale = rndScale;
                                }
                                terrain.AddTreeInstance(instance);
                                // Submeshes are spawned for each placed tree from the same Random
                                // sequence, so adding or removing submeshes shifts the positions
                                // of every later tree.
                                if (currentTree.SubMeshes.Count > 0)
                                    GenerateSubMeshes(terrain, currentTree, tPosition.x, h, tPosition.z, uiObjects.SettingTrees.Seed, subMeshesObject);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Generates the detail prototypes (the details are at the terrain layer 0)
        /// </summary>
        /// <param name="terrain"></param>
        /// <param name="uiGeneral"></param>
        /// <param name="uiObjects"></param>
        public void GenerateDetails(Terrain terrain, UIGeneral uiGeneral, UIObjects uiObjects)
        {
            EditorUtility.DisplayProgressBar(WorldCreator.Localization.ObjectsGenerator.VegetationTreesProgressTitle, WorldCreator.Localization.ObjectsGenerator.VegetationDetailsProgressDesc, 0f);

            Random.seed = uiObjects.SettingDetails.Seed;

            // Same heatmap target check as in GenerateTrees, since this generator can also run on
            // its own.
            if (!WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture || WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture.width != WorldCreator.Window.UIGeneral.Settings.ControlmapResolution)
            {
                WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture = new RenderTexture(WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, 0, RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.Linear);
                WorldCreator.Window.UIGenerate.Description.HeatmapReadTexture = new Texture2D(WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, TextureFormat.RGBAHalf, false, true);
            }

            int d;
            // The terrain's detail prototypes are replaced with exactly one grass entry per detail
            // description, disabled ones included, so layer d matches description d. Any mesh
            // prototypes appended by GenerateDetailMeshes are dropped by this assignment.
            var prototypes = new DetailPrototype[uiObjects.SettingDetails.Details.Count];
            DetailDescription currentDetail;
            for (d = 0; d < prototypes.Length; d++)
            {
                currentDetail = uiObjects.SettingDetails.Details[d];
                prototypes[d] = new DetailPrototype();
                prototypes[d].minHeight = currentDetail.HeightScale.MinValue;
                prototypes[d].maxHeight = currentDetail.HeightScale.MaxValue;
                prototypes[d].minWidth = currentDetail.WidthScale.MinValue;
                prototypes[d].maxWidth = currentDetail.WidthScale.MaxValue;
                prototypes[d].dryColor = currentDetail.ColorDry;
                prototypes[d].healthyColor = currentDetail.ColorHealthy;
                prototypes[d].noiseSpread = currentDetail.NoiseSpread;
                prototypes[d].usePrototypeMesh = false;
                prototypes[d].prototypeTexture = (Texture2D)currentDetail.Texture;
                prototypes[d].renderMode = currentDetail.Billboard ? DetailRenderMode.GrassBillboard : DetailRenderMode.Grass;
            }
            terrain.terrainData.detailPrototypes = prototypes;

            Texture2D dest;
            for (d = 0; d < uiObjects.SettingDetails.Details.Count; d++)
            {
                // The layer is read before the enabled check. A disabled description's layer is
                // skipped entirely and never written back.
                int[,] detailmap = terrain.terrainData.GetDetailLayer(0, 0, terrain.terrainData.detailWidth, terrain.terrainData.detailHeight, d);
                DetailDescription detail = uiObjects.SettingDetails.Details[d];
                if (!detail.IsEnabled) continue;
                // Renders this detail's heatmap and copies it to the read texture, in the same way
                // as for trees.
                _heatmapGenerator.Generate(_heatmapGenerator.CreateDescription(detail), WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture, true);

                RenderTexture.active = WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture;
                dest = WorldCreator.Window.UIGenerate.Description.HeatmapReadTexture;
                dest.ReadPixels(new Rect(0, 0, dest.width, dest.height), 0, 0);
                dest.Apply();
                Color[] cols = dest.GetPixels();
                int xHeatmap;
                int zHeatmap;
                float densityMask;
                for (int zDensity = 0; zDensity < terrain.terrainData.detailHeight; zDensity++)
                {
                    // Progress spans all descriptions: with 4 details and detailHeight 512, row
                    // 100 of layer 1 reports (512 + 100) / 2048 ≈ 0.30.
                    EditorUtility.DisplayProgressBar(WorldCreator.Localization.ObjectsGenerator.VegetationTreesProgressTitle, WorldCreator.Localization.ObjectsGenerator.VegetationDetailsProgressDesc, (float)(d * (terrain.terrainData.detailHeight) + zDensity) / (float)(uiObjects.SettingDetails.Details.Count * (terrain.terrainData.detailHeight)));
                    // Detail rows map to heatmap pixels by proportional floor; with detailHeight
                    // 1024 and a 512 heatmap, detail row 301 maps to 150.
                    zHeatmap = (int)Mathf.Floor((float)zDensity / (float)terrain.terrainData.detailHeight * dest.height);
                    for (int xDensity = 0; xDensity < terrain.terrainData.detailWidth; xDensity++)
                    {
                        xHeatmap = (int)Mathf.Floor((float)xDensity / (float)terrain.terrainData.detailWidth * dest.width);
                        // xHeatmap selects the pixel row and zHeatmap the column. xDensity is
                        // likewise the first index of the detail map, so both arrays are indexed
                        // in the same order.
                        densityMask = cols[xHeatmap * dest.width + zHeatmap].r;
                        // Density is Occurence times 14, scaled by the mask and truncated;
                        // Occurence 1 with mask 0.6 gives (int)8.4 = 8, and a mask of 0 gives 0.
                        int density = (int)((detail.Occurence * 14f) * densityMask);
                        detailmap[xDensity, zDensity] = density;
                    }//x
                }//z

                // Writes the whole layer back at offset 0,0 under the same index it was read from.
                terrain.terrainData.SetDetailLayer(0, 0, d, detailmap);
            }//d
        }

        /// <summary>
        /// Generates the terrain detail prototype (the mesh detail)
        /// </summary>
        /// <param name="terrain"></param>
        /// <param name="uiGeneral"></param>
        /// <param name="uiObjects"></param>
        public void GenerateDetailMeshes(Terrain terrain, UIGeneral uiGeneral, UIObjects uiObjects)
        {
            Random.seed = uiObjects.SettingDetailMeshes.Seed;

            // Starts from the terrain's current prototypes so the grass entries written by
            // GenerateDetails can be kept.
            DetailPrototype[] prototypes = terrain.terrainData.detailPrototypes;

            if (!WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture || WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture.width != WorldCreator.Window.UIGeneral.Settings.ControlmapResolution)
            {
                WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture = new RenderTexture(WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, 0, RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.Linear);
                WorldCreator.Window.UIGenerate.Description.HeatmapReadTexture = new Texture2D(WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, TextureFormat.RGBAHalf, false, true);
            }

            int d;
            DetailDescription currentDetail;
            // If the count differs from grass plus mesh descriptions, a new array is made and the
            // grass entries are rebuilt from the detail settings; right after GenerateDetails with
            // 3 details and 2 meshes, 3 differs from 5. If the count matches, the existing grass
            // entries stay as they are and only the mesh slots are replaced.
            if (prototypes == null || prototypes.Length != uiObjects.SettingDetailMeshes.DetailMeshes.Count + uiObjects.SettingDetails.Details.Count)
            {
                prototypes = new DetailPrototype[uiObjects.SettingDetailMeshes.DetailMeshes.Count + uiObjects.SettingDetails.Details.Count];



                for (d = 0; d < uiObjects.SettingDetails.Details.Count; d++)
                {
                    currentDetail = uiObjects.SettingDetails.Details[d];

                    prototypes[d] = new DetailPrototype();
                    prototypes[d].minHeight = currentDetail.HeightScale.MinValue;
                    prototypes[d].maxHeight = currentDetail.HeightScale.MaxValue;
                    prototypes[d].minWidth = currentDetail.WidthScale.MinValue;
                    prototypes[d].maxWidth = currentDetail.WidthScale.MaxValue;
                    prototypes[d].dryColor = currentDetail.ColorDry;
                    prototypes[d].healthyColor = currentDetail.ColorHealthy;
                    prototypes[d].noiseSpread = currentDetail.NoiseSpread;
                    prototypes[d].usePrototypeMesh = false;
                    prototypes[d].prototypeTexture = (Texture2D)currentDetail.Texture;
                    prototypes[d].renderMode = currentDetail.Billboard ? DetailRenderMode.GrassBillboard : DetailRenderMode.Grass;
                }
            }

            // Mesh prototypes occupy the slots after the grass ones, so with 3 details, mesh
            // description 0 becomes prototype 3.
            int prototypeIndex = uiObjects.SettingDetails.Details.Count;
            DetailMeshDescription currentDetailMesh;
            while (prototypeIndex < uiObjects.SettingDetails.Details.Count + uiObjects.SettingDetailMeshes.DetailMeshes.Count)
            {
                currentDetailMesh = uiObjects.SettingDetailMeshes.DetailMeshes[prototypeIndex - uiObjects.SettingDetails.Details.Count];

                prototypes[prototypeIndex] = new DetailPrototype();
                prototypes[prototypeIndex].minHeight = currentDetailMesh.HeightScale.MinValue;
                prototypes[prototypeIndex].maxHeight = currentDetailMesh.HeightScale.MaxValue;
                prototypes[prototypeIndex].minWidth = currentDetailMesh.WidthScale.MinValue;
                prototypes[prototypeIndex].maxWidth = currentDetailMesh.WidthScale.MaxValue;
                prototypes[prototypeIndex].dryColor = currentDetailMesh.ColorDry;
                prototypes[prototypeIndex].healthyColor = currentDetailMesh.ColorHealthy;
                prototypes[prototypeIndex].noiseSpread = currentDetailMesh.NoiseSpread;
                // Mesh prototypes use the prefab itself as the detail and are rendered vertex-lit.
                prototypes[prototypeIndex].usePrototypeMesh = true;
                prototypes[prototypeIndex].renderMode = DetailRenderMode.VertexLit;
                prototypes[prototypeIndex].prototype = currentDetailMesh.Prefab;

                prototypeIndex++;
            }

            terrain.terrainData.detailPrototypes = prototypes;

            // Terrain prototypes are generated

            int totalSteps = (uiObjects.SettingDetailMeshes.DetailMeshes.Count + uiObjects.SettingDetails.Details.Count) * terrain.terrainData.detailHeight;

            Texture2D dest;
            // Only the mesh layers are walked here; the grass layers before them are left
            // untouched.
            for (int layerIndex = uiObjects.SettingDetails.Details.Count; layerIndex < uiObjects.SettingDetails.Details.Count + uiObjects.SettingDetailMeshes.DetailMeshes.Count; layerIndex++)
            {
                int[,] detailmap = terrain.terrainData.GetDetailLayer(0, 0, terrain.terrainData.detailWidth, terrain.terrainData.detailHeight, layerIndex);
                DetailMeshDescription detail = uiObjects.SettingDetailMeshes.DetailMeshes[layerIndex - uiObjects.SettingDetails.Details.Count];
                if (!detail.IsEnabled) continue;
                _heatmapGenerator.Generate(_heatmapGenerator.CreateDescription(detail), WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture, true);

                RenderTexture.active = WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture;
                dest = WorldCreator.Window.UIGenerate.Description.HeatmapReadTexture;
                dest.ReadPixels(new Rect(0, 0, dest.width, dest.height), 0, 0);
                dest.Apply();
                Color[] cols = dest.GetPixels();
                for (int zDensity = 0; zDensity < terrain.terrainData.detailHeight; zDensity++)
                {
                    // Progress uses the absolute layer index over a total that also counts grass
                    // layers, so this pass reports from Details.Count / total up to 1. With 3
                    // details, 2 meshes and detailHeight 512, row 0 of layer 3 reports 1536 / 2560
                    // = 0.6.
                    EditorUtility.DisplayProgressBar(WorldCreator.Localization.ObjectsGenerator.VegetationTreesProgressTitle, WorldCreator.Localization.ObjectsGenerator.VegetationDetailMeshesProgressDesc, (float)(layerIndex * (terrain.terrainData.detailHeight) + zDensity) / (float)(totalSteps));
                    int zHeatmap = (int)Mathf.Floor((float)zDensity / (float)terrain.terrainData.detailHeight * dest.height);
                    for (int xDensity = 0; xDensity < terrain.terrainData.detailWidth; xDensity++)
                    {
                        int xHeatmap = (int)Mathf.Floor((float)xDensity / (float)terrain.terrainData.detailWidth * dest.width);

                        float densityMask = cols[xHeatmap * dest.width + zHeatmap].r;
                        // Unlike the grass layers there is no factor of 14: Occurence 10 with mask
                        // 0.55 gives (int)5.5 = 5.
                        int density = (int)((detail.Occurence) * densityMask);
                        detailmap[xDensity, zDensity] = density;
                    }//x
                }//z


                // Writes the mesh layer back under its absolute index, after the grass layers.
                terrain.terrainData.SetDetailLayer(0, 0, layerIndex, detailmap);
            }//d
        }

        /// <summary>
        /// Generates all meshes on the terrain (the meshes are placed randomly so no colliding meshes are generated)
        /// </summary>
        /// <param name="terrain"></param>
        /// <param name="uiGeneral"></param>
        /// <param name="uiObjects"></param>
        public void GenerateMeshes(Terrain terrain, UIGeneral uiGeneral, UIObjects uiObjects)
        {
            MeshDescription currentMesh;

            // Removes the first existing meshes container and stops, in the same way as the
            // submesh cleanup in GenerateTrees.
            for (int c = 0; c < terrain.gameObject.transform.childCount; c++)
            {
                if (terrain.gameObject.transform.GetChild(c).gameObject.name == WorldCreatorMenu.MeshesContainerString)
                {
                    UnityEngine.Object.DestroyImmediate(terrain.gameObject.transform.GetChild(c).gameObject);
                    break;
                }
            }

            // The method returns only after the removal, so an empty mesh list still clears the
            // previous output.
            if (uiObjects.SettingMeshes.Meshes.Count == 0)
                return;

            if (!WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture || WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture.width != WorldCreator.Window.UIGeneral.Settings.ControlmapResolution)
            {
                WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture = new RenderTexture(WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, 0, RenderTextureFormat.ARGBHalf, RenderTextureReadWrite.Linear);
                WorldCreator.Window.UIGenerate.Description.HeatmapReadTexture = new Texture2D(WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, WorldCreator.Window.UIGeneral.Settings.ControlmapResolution, TextureFormat.RGBAHalf, false, true);
            }

            // Seeds with the mesh seed so the mesh layout is reproducible independently of the
            // tree and detail seeds.
            UnityEngine.Random.seed = uiObjects.SettingMeshes.Seed;

            int x;
            int z;
            GameObject container = new GameObject(WorldCreatorMenu.MeshesContainerString);
            container.transform.parent = terrain.gameObject.transform;
            container.isStatic = true;

            GameObject containerMesh;
            GameObject mesh;
            float yHeightmap;
            float scale;
            float yScale;
            float xyScale;
            // Meshes use a fixed 256 by 256 candidate grid instead of a per-description density,
            // so progress counts 256 rows per description.
            int totalSteps = uiObjects.SettingMeshes.Meshes.Count * 256;


            for (int s = 0; s < uiObjects.SettingMeshes.Meshes.Count; s++)
            {
                currentMesh = uiObjects.SettingMeshes.Meshes[s];
                // Disabled descriptions and those without a prefab get neither a heatmap nor a
                // child container.
                if (currentMesh.IsEnabled && currentMesh.Prefab != null)
                {

                    _heatmapGenerator.Generate(_heatmapGenerator.CreateDescription(currentMesh), WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture, true);

                    RenderTexture.active = WorldCreator.Window.UIGenerate.Description.HeatmapRenderTexture;
                    Texture2D dest = WorldCreator.Window.UIGenerate.Description.HeatmapReadTexture;
                    dest.ReadPixels(new Rect(0, 0, dest.width, dest.height), 0, 0);
                    dest.Apply();
                    Color[] cols = dest.GetPixels();
                    
                    mesh = currentMesh.Prefab;
                    // Each description gets its own child named from the prefab name, the postfix
                    // and the list index s, so two descriptions using the same prefab still get
                    // distinct names.
                    containerMesh = new GameObject(mesh.name + WorldCreatorMenu.MeshesContainerStringPostfix + s);
                    containerMesh.isStatic = true;
                    containerMesh.transform.parent = container.transform;


                    for (z = 0; z < 256; z++)
                    {
                        EditorUtility.DisplayProgressBar(WorldCreator.Localization.ObjectsGenerator.VegetationTreesProgressTitle, WorldCreator.Localization.ObjectsGenerator.VegetationMeshesProgressDesc, (float)(z + s * 256) / (float)totalSteps);
                        for (x = 0; x < 256; x++)
                        {
                            // Same two-stage occurrence test as for trees: an unmasked early skip,
                            // then the masked threshold after the heatmap lookup.
                            float rndOccurence = Random.Range(0, 100);
                            float tOccurence = 100f - currentMesh.Occurence;
                            if (rndOccurence < tOccurence) continue;

                            // Jitters within a cell 1/256 wide; cell x 100 with jitter -0.3 gives
                            // (100 + 0.5 - 0.3) / 256 ≈ 0.391.
                            Vector3 tPosition = new Vector3(x + 0.5f + Random.Range(-0.5f, 0.5f), 0f, z + 0.5f + Random.Range(-0.5f, 0.5f)) / 256f;

                            tPosition.x = Mathf.Clamp(tPosition.x, 0f, 1f);
                            tPosition.z = Mathf.Clamp(tPosition.z, 0f, 1f);

                            // Row and column both scale by height - 1. The read texture is created
                            // square, so this equals width - 1 for it.
                            int xHeat = (int)Mathf.Round(tPosition.z * (dest.height - 1));
                            int zHeat = (int)Mathf.Round(tPosition.x * (dest.height - 1));
                            float densityMask = cols[xHeat * dest.width + zHeat].r;

                            tOccurence = 100f - currentMesh.Occurence * densityMask;

                            if (rndOccurence >= tOccurence)
                            {
                                // Radius is normalized by the real terrain width, as for trees, so
                                // it can be compared with the normalized positions in the grid.
                                var placementPoint = new PlacementPoint(tPosition.x, tPosition.z, currentMesh.Radius / WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth);

                                // Checked against the same grid as the trees, so unless Clear runs
                                // in between, meshes are also tested against trees placed earlier.
                                if (_placementGrid.CanAddPlacementPoint(placementPoint))
                                {
                                    // GetInterpolatedHeight takes normalized coordinates and
                                    // returns height relative to the terrain. World y adds the
                                    // terrain's own y and HeightOffset, while x and z are scaled
                                    // by terrain size and offset by the terrain position: a
                                    // terrain at x 100 with size 1000 puts x 0.25 at 350.
                                    yHeightmap = terrain.terrainData.GetInterpolatedHeight(tPosition.x, tPosition.z);
                                    var meshPosition = new Vector3(terrain.gameObject.transform.position.x + tPosition.x * terrain.terrainData.size.x, terrain.gameObject.transform.position.y + yHeightmap + currentMesh.HeightOffset, terrain.gameObject.transform.position.z + tPosition.z * terrain.terrainData.size.z);

                                    // Instantiated at the origin and then moved.
                                    // transform.position is in world space, so the container
                                    // parent does not offset the computed position.
                                    GameObject sub = (GameObject)UnityEngine.Object.Instantiate(mesh, Vector3.zero, Quaternion.identity);
                                    sub.transform.parent = containerMesh.transform;
                                    sub.transform.position = new Vector3(meshPosition.x, meshPosition.y, meshPosition.z);
                                    // When locked, one WidthScale draw is applied to all three
                                    // axes; trees use the HeightScale range instead when locked.
                                    if (!currentMesh.LockHeightScaleToWidthScale)
                                    {
                                        xyScale = UnityEngine.Random.Range(currentMesh.WidthScale.MinValue, currentMesh.WidthScale.MaxValue);
                                        yScale = UnityEngine.Random.Range(currentMesh.HeightScale.MinValue, currentMesh.HeightScale.MaxValue);
                                        sub.transform.localScale = new Vector3(xyScale, yScale, xyScale);
                                    }
                                    else
                                    {
                                        scale = UnityEngine.Random.Range(currentMesh.WidthScale.MinValue, currentMesh.WidthScale.MaxValue);
                                        sub.transform.localScale = new Vector3(scale, scale, scale);
                                    }
                                    // Yaw is in whole degrees from 0 to 359, since the int
                                    // overload of Random.Range excludes 360.
                                    sub.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);
                                    sub.isStatic = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Generates all submeshes on the terrain (the submeshes are placed based on the tree position by a given range which is being stored in treeDescription)
        /// </summary>
        /// <param name="terrain"></param>
        /// <param name="treeDescription"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="seed"></param>
        /// <param name="subMeshesObject"></param>
        public void GenerateSubMeshes(Terrain terrain, TreeDescription treeDescription, float x, float y, float z, int seed, GameObject subMeshesObject)
        {
            SubMeshDescription currentSubMesh;

            for (int sm = 0; sm < treeDescription.SubMeshes.Count; sm++)
            {
                // Progress here is per submesh description of the current tree and overwrites the
                // tree loop's value until the next row updates it.
                EditorUtility.DisplayProgressBar(WorldCreator.Localization.ObjectsGenerator.VegetationTreesProgressTitle, WorldCreator.Localization.ObjectsGenerator.VegetationSubMeshesProgressDesc, (float)sm / treeDescription.SubMeshes.Count);
                // The count is drawn before the enabled check, so a disabled submesh still
                // consumes one Random value.
                float count = UnityEngine.Random.Range(treeDescription.SubMeshes[sm].Count.MinValue, treeDescription.SubMeshes[sm].Count.MaxValue);
                currentSubMesh = treeDescription.SubMeshes[sm];
                if (!currentSubMesh.IsEnabled)
                    continue;

                // Same occurrence scheme as trees: Chance 25 gives a threshold of 75, so draws 75
                // to 99 pass, 25 in 100.
                float rndChance = UnityEngine.Random.Range(0, 100);
                float tChance = 100f - currentSubMesh.Chance;
                if (rndChance < tChance)
                    continue;

                // Create my new object
                GameObject subMeshParent = new GameObject(treeDescription.Prefab.name);
                // A new static parent named after the tree prefab is created for each placed tree
                // and each submesh description that passes the chance test, under the shared
                // submeshes container.
                subMeshParent.isStatic = true;
                subMeshParent.transform.parent = subMeshesObject.transform;

                // m counts up while below count, so a fractional count rounds up: 2.3 gives three
                // instances (m = 0, 1, 2), and 0 gives none.
                for (int m = 0; m < count; m++)
                {
                    float range = UnityEngine.Random.Range(treeDescription.SubMeshes[sm].Range.MinValue, treeDescription.SubMeshes[sm].Range.MaxValue);

                    // Position with generated range from center position of tree
                    Vector3 pos = new Vector3(x + range / terrain.terrainData.heightmapHeight, 0, z + range / terrain.terrainData.heightmapWidth);
                    // The offset is range divided by the heightmap resolution on both axes, which
                    // is a diagonal step in normalized units. On a 513 heightmap, range 10 gives
                    // about 0.0195 per axis, about 0.0276 from the tree.
                    Vector3 center = new Vector3(x, y, z);
                    Vector3 dir = pos - center;
                    // Rotating that offset about the tree by a random yaw spreads instances on a
                    // circle around it. The centre's y is subtracted and added back, so pos.y ends
                    // at 0, and only x and z are used afterwards.
                    dir = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0) * dir;
                    pos = dir + center;

                    // Samples the heightmap at the floored index of the rotated position; the
                    // result plus the terrain's y and HeightOffset gives the instance's world y.
                    float yHeightmap = terrain.terrainData.GetHeight(Mathf.RoundToInt(Mathf.Floor(pos.x * terrain.terrainData.heightmapHeight)), Mathf.RoundToInt(Mathf.Floor(pos.z * terrain.terrainData.heightmapWidth)));

                    float widthScale;
                    float yScale;
                    Vector3 world = new Vector3(terrain.gameObject.transform.position.x + pos.x * terrain.terrainData.size.x, terrain.gameObject.transform.position.y + yHeightmap + currentSubMesh.HeightOffset, terrain.gameObject.transform.position.z + pos.z * terrain.terrainData.size.z);
                    // The parent is set to the same position on every pass, so children attached
                    // in earlier passes do not move.
                    subMeshParent.transform.position = new Vector3(x * terrain.terrainData.size.x, y, z * terrain.terrainData.size.z);
                    GameObject sub = (GameObject)UnityEngine.Object.Instantiate(currentSubMesh.Prefab, Vector3.zero, Quaternion.identity);
                    sub.transform.position = world;
                    // When locked, one WidthScale draw is applied to all three axes; otherwise
                    // width and height are drawn separately.
                    if (!currentSubMesh.LockHeightScaleToWidthScale)
                    {
                        widthScale = UnityEngine.Random.Range(currentSubMesh.WidthScale.MinValue, currentSubMesh.WidthScale.MaxValue);
                        yScale = UnityEngine.Random.Range(currentSubMesh.HeightScale.MinValue, currentSubMesh.HeightScale.MaxValue);
                        sub.transform.localScale = new Vector3(widthScale, yScale, widthScale);
                    }
                    else
                    {
                        float completeScale = UnityEngine.Random.Range(currentSubMesh.WidthScale.MinValue, currentSubMesh.WidthScale.MaxValue);
                        sub.transform.localScale = new Vector3(completeScale, completeScale, completeScale);
                    }
                    // Parenting after the world position is set keeps that world position, because
                    // assigning Transform.parent preserves world placement.
                    sub.transform.parent = subMeshParent.transform;
                    // Random yaw in whole degrees from 0 to 359, in the same way as for meshes.
                    sub.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);
                    sub.isStatic = true;
                }
            }
        }
    }
}
