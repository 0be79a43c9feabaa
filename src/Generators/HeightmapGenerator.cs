/*
 * Builds a Unity editor terrain by running heightmap filters over a square grid whose active size
 * doubles each pass, from 1 up to the heightmap resolution. GenerateHeightmap drives the pipeline
 * in a fixed order: it prepares buffers, creates or replaces the TerrainData asset, runs the mask
 * and filter passes, normalizes the heights to 0..1, pads the edges and writes the result into the
 * terrain. An optional input terrain or texture is first reduced to power-of-two levels and then
 * blended into each pass. Generate then reads the heights back into a float texture and, depending
 * on the GeneratorType flags, hands the terrain to the texturing and object generators.
 */
using System;
using System.Collections.Generic;
using UnityEditor;
using UnityEngine;
using WorldCreatorEngine.Editor;
using WorldCreatorEngine.Filters.Basic;
using WorldCreatorEngine.UI;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Masks;
using WorldCreatorEngine.Processors;
using WorldCreatorEngine.Utilities;

namespace WorldCreatorEngine.Generators
{
    /// <summary>
    /// Owns one texturing generator and one objects generator for its lifetime, and shares the
    /// height buffers, the running extremes and the input levels among its methods through fields.
    /// </summary>
    internal sealed class HeightmapGenerator : IGenerator
    {
        /// <summary>
        /// The working height grid, with a side of HeightmapResolution + 1. Filters receive it as
        /// pd.Source. After GenerateHeightmapTexture runs, it holds the heights read back from the
        /// terrain instead.
        /// </summary>
        private float[,] _heightmap;
        /// <summary>
        /// Passed to filters as pd.Tmp. This class never reads it itself.
        /// </summary>
        private float[,] _heightmapTmp;
        /// <summary>
        /// The blend base between masks. It holds the heightmap as it stood after the previous mask
        /// in the current pass, so each later mask can be faded in by its weight.
        /// </summary>
        private float[,] _heightmapTmp2;
        /// <summary>
        /// Running extremes over every pass. GenerateHeightmap resets them to opposite infinities,
        /// GeneratePerlin widens them, and NormalizeHeights maps their range onto 0..1.
        /// </summary>
        private float _hmMin;
        private float _hmMax;
        private Terrain _terrain;
        /// <summary>
        /// Cached and rebuilt only when its width no longer matches the resolution.
        /// </summary>
        private Texture2D _heightmapTexture;
        private readonly UIGeneral _uiGeneral;
        private readonly UITexturing _uiTexturing;
        private readonly UIObjects _uiObjects;

        private readonly TexturingGenerator _texturingGenerator;
        private readonly ObjectsGenerator _objectsGenerator;
        /// <summary>
        /// Reduced copies of the input heights. Entry n is a square with a side of 2^(n+1), so it
        /// matches the grid size of pass n + 1 in GeneratePerlin.
        /// </summary>
        private readonly List<float[,]> _hms;

        public HeightmapGenerator(UIGeneral uiGeneral, UITexturing uiTexturing, UIObjects uiObjects)
        {
            _uiGeneral = uiGeneral;
            _uiTexturing = uiTexturing;
            _uiObjects = uiObjects;
            _hms = new List<float[,]>();

            // These generators are created once here and reused by every Generate call.
            _texturingGenerator = new TexturingGenerator();
            _objectsGenerator = new ObjectsGenerator();
        }


        #region Properties
        public UIObjects Vegetation
        {
            get { return _uiObjects; }
        }

        public UIGeneral General
        {
            get { return _uiGeneral; }
        }

        public UITexturing Texturing
        {
            get { return _uiTexturing; }
        }

        /// <summary>
        /// Before generation this is the working grid. After Generate it is the
        /// (resolution+1)-square height array read back from the terrain.
        /// </summary>
        public float[,] SourceData
        {
            get { return _heightmap; }
        }

        public Texture2D Heightmap
        {
            get { return _heightmapTexture; }
        }
        #endregion

        #region Private Functionality
        /// <summary>
        /// Allocates the three height grids and packs them with the resolution, the seed and a
        /// ValueGenerator seeded from it into the description that every filter receives.
        /// </summary>
        private IProcessDescription PrepareGenerationCPU()
        {
            if (_heightmap == null || _uiGeneral.Settings.HeightmapResolution != _heightmap.GetLength(0))
            {
                // The extra row and column give the grid resolution + 1 samples per side. Filters
                // work on the first resolution samples, and FillSides later fills the last row and
                // column.
                _heightmap = new float[_uiGeneral.Settings.HeightmapResolution + 1, _uiGeneral.Settings.HeightmapResolution + 1];
                _heightmapTmp = new float[_uiGeneral.Settings.HeightmapResolution + 1, _uiGeneral.Settings.HeightmapResolution + 1];
                _heightmapTmp2 = new float[_uiGeneral.Settings.HeightmapResolution + 1, _uiGeneral.Settings.HeightmapResolution + 1];
            }

            ProcessDescriptionCPU pd = new ProcessDescriptionCPU
            {
                Source = _heightmap,
                Tmp = _heightmapTmp,
                Resolution = _uiGeneral.Settings.HeightmapResolution,
                Seed = _uiGeneral.Settings.Seed
            };
            pd.ValueGenerator = new ValueGenerator(pd.Seed);

            // Generation is one pass with one worker, on the calling thread.
            pd.PassIndex = 0;
            pd.WorkerCount = 1;

            return pd;
        }

        /// <summary>
        /// Resamples a heightmap into a series of power-of-two levels
        /// </summary>
        private void DesampleHeightmap(IProcessDescription pd, float[,] source, float strength)
        {
            // i doubles before it is used, so the first level has a side of 2. ti indexes the
            // level being written into _hms.
            int i = 1;
            int x, y;
            int ti = 0;
            float v;

            float max = float.MinValue;
            float min = float.MaxValue;

            _hms.Clear();
            // Stops once the side reaches the larger source dimension. For a 513-square source,
            // the levels are 2, 4 … 512 and then 1024, which gives ten entries.
            while (i < Mathf.Max(source.GetLength(1), source.GetLength(0)))
            {
                i *= 2;

                // Grows the list so index ti exists. The slot is replaced below by a fresh i-by-i
                // array.
                if (_hms.Count <= ti)
                    _hms.Add(new float[i, i]);
                
                // The number of source samples per target cell along each axis. Example: 513 / 4
                // gives 128.25.
                float stepX = (float)source.GetLength(1) / (float)i;
                float stepY = (float)source.GetLength(0) / (float)i;

                // Truncated block size for box averaging. A value of 0 means the level is finer
                // than the source, as with 513 / 1024, so the bilinear branch is used.
                int sampleWidth = (int)(stepX);
                int sampleHeight = (int)(stepY);

                float iStepX = 1f / stepX;
                float iStepY = 1f / stepY;

                int dx = i;
                int dy = i;

                _hms[ti] = new float[dy, dx];

                // Weight for each sample in the box average. The Max guard keeps it finite when a
                // block size is 0, where the bilinear branch does not use it.
                float sampleMod = 1f / Mathf.Max(1, sampleWidth * sampleHeight);
                for (y = 0; y < dy; y++)
                {
                    // Dividing by iStepY is the same as multiplying by stepY. Example: y = 3 at
                    // step 0.501 gives p 1.503, so q = 1 and pDec = 0.503.
                    float p = (float)y / (float)iStepY;
                    int q = (int)p;

                    float pDec = p - q;

                    // Clamped so the neighbour row stays inside the source on the last row.
                    int q1 = Mathf.Min(q + 1, source.GetLength(0) - 1);

                    for (x = 0; x < dx; x++)
                    {
                        v = 0;

                        if (sampleHeight == 0 || sampleWidth == 0)
                        {
                            float p2 = (float)x / (float)iStepX;
                            int q2 = (int)p2;
                            float p2Dec = p2 - q2;

                            int q3 = Mathf.Min(q2 + 1, source.GetLength(1) - 1);

                            var v1 = source[q, q2];
                            var v2 = source[q, q3];
                            var v3 = source[q1, q2];
                            var v4 = source[q1, q3];


                            // Interpolates along x in rows q and q1, then between those rows by
                            // pDec.
                            v = Mathf.Lerp(Mathf.Lerp(v1, v2, p2Dec), Mathf.Lerp(v3, v4, p2Dec), pDec);
                            if (v > max)
                                max = v;

                            if (v < min)
                                min = v;
                        }
                        else
                        {
                            // Averages a sampleHeight × sampleWidth block starting at
                            // (y*sampleHeight, x*sampleWidth). For a 513 source at level 4, the
                            // blocks are 128 square and cover rows 0..511, so the final row and
                            // column are not read.
                            for (int sy = 0; sy < sampleHeight; sy++)
                            {
                                for (int sx = 0; sx < sampleWidth; sx++)
                                {
                                    var val = source[y * sampleHeight + sy, x * sampleWidth + sx];
                                    if (val > max)
                                        max = val;

                                    if (val < min)
                                        min = val;

                                    v += val * sampleMod;
                                }
                            }
                        }

                        // Stored at level ti, scaled by strength.
                        _hms[ti][y, x] = v * strength;
                    }
                }


                ti++;
            }
        }


        /// <summary>
        /// The main heightmap generator for all layers and masks
        /// </summary>
        private void GeneratePerlin(IProcessDescription pd)
        {
            // With no masks there is no terrain filter at Masks[0].Filters[0], so nothing runs.
            if (_uiGeneral.Settings.Masks.Count == 0)
                return;

            Mask mask;

            float progress = 0;
            // The pass grid starts at 1 × 1 and doubles after each terrain-filter run.
            pd.StepSize = 1;
            pd.CurrentWidth = WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
            pd.CurrentHeight = WorldCreator.Window.UIGeneral.Settings.TerrainRealHeight;
            int j;

            Texture2D tex;
            float val;

            #region Input Terrain
            int i, k;
            float[,] inputHeights = null;

            var inputTerrain = General.Settings.InputTerrain;
            tex = General.Settings.InputTerrainTexture;
            // Input blending is set up only when the selected input type has its matching source
            // assigned.
            if ((inputTerrain != null && General.Settings.InputTerrainType == InputTerrainType.UnityTerrain) || (tex != null && General.Settings.InputTerrainType == InputTerrainType.Texture))
            {
                EditorUtility.DisplayProgressBar("Generating Terrain", "Preparing Spline Datas", progress);
                if (General.Settings.InputTerrainType == InputTerrainType.UnityTerrain)
                {
                    // Reads heightmapWidth - 1 by heightmapHeight - 1 samples, starting at the
                    // origin.
                    inputHeights = inputTerrain.terrainData.GetHeights(0, 0, inputTerrain.terrainData.heightmapWidth - 1, inputTerrain.terrainData.heightmapHeight - 1);
                }
                else
                {
                    // Unity's GetPixels lays rows out from the bottom up, so row 0 of inputHeights
                    // is the bottom row of the texture. Grayscale becomes the height.
                    var pix = tex.GetPixels();
                    inputHeights = new float[tex.height, tex.width];
                    for (i = 0; i < tex.height; i++)
                        for (k = 0; k < tex.width; k++)
                            inputHeights[i, k] = pix[i * tex.width + k].grayscale;
                }


                progress += 0.05f;
                EditorUtility.DisplayProgressBar("Generating Terrain", "Preparing Spline Datas", progress);
                // Splits the input into power-of-two levels in _hms at full strength. Per-level
                // strength is applied later, during blending.
                DesampleHeightmap(pd, inputHeights, 1f);
                progress += 0.05f;
            }
            #endregion

            #region Calculate Progress
            // Counts the progress-bar steps: one per pass for the terrain filter, plus one per
            // enabled filter whose level weight is above epsilon. lv is that pass's level, 1 for a
            // grid of 2.
            int cnt = 0, ix = 1;
            while (ix < pd.Resolution)
            {
                cnt++;
                ix *= 2;
                int lv = (int)Mathf.Log(ix, 2);
                for (i = 0; i < _uiGeneral.Settings.Masks.Count; i++)
                {
                    mask = _uiGeneral.Settings.Masks[i];
                    if (!mask.IsEnabled)
                        continue;
                    for (k = 0; k < mask.Filters.Count; k++)
                    {
                        var filter = mask.Filters[k];
                        // The first filter of the first mask is the terrain filter. It is already
                        // counted once per pass, so it is skipped here.
                        if ((i == 0) && (k == 0))
                            continue;
                        if (!filter.IsEnabled || filter.Levels[lv - 1].AsFloat() <= float.Epsilon)
                            continue;

                        cnt++;
                    }
                }
            }
            // Splits whatever progress remains after input preparation evenly across the counted
            // steps.
            float perLevel = (1f - progress) / cnt;
            #endregion
            
            // The first filter of the first mask shapes the base terrain on every pass.
            var terrainFilter = _uiGeneral.Settings.Masks[0].Filters[0];
            // For a resolution of 512, the passes run at step sizes 1, 2 … 256, and each is
            // doubled straight after the terrain filter. That gives x = 1..9, and the final grid
            // is 512 × 512.
            while (pd.StepSize < pd.Resolution)
            {
                EditorUtility.DisplayProgressBar("Generating Terrain", "Size: " + pd.StepSize, progress);
                progress += perLevel;

                pd.Filter = terrainFilter;
                terrainFilter.Process(pd); //Initial terrain shape
                pd.StepSize *= 2;
                // The level index of the grown grid. It selects _hms[x - 1] and Levels[x - 1],
                // whose sides equal StepSize.
                int x = (int)Mathf.Log(pd.StepSize, 2);

                //If we have inputHeights, do stuff
                if (inputHeights != null && x <= _hms.Count)
                {
                    // The user's strength for this level, combined below with the global input
                    // strength.
                    var strength = General.Settings.InputTerrainLevelStrengths[x - 1].AsFloat();
                    for (i = 0; i < pd.StepSize; i++)
                    {
                        for (j = 0; j < pd.StepSize; j++)
                        {
                            val = _hms[x - 1][i, j];
                            var src = _heightmap[i, j];

                            float value = 0f;

                            // Combines the current height (src) with the input level's height
                            // (val) according to the chosen operation.
                            switch (General.Settings.InputTerrainOperationType)
                            {
                                case InputTerrainOperationType.Addition:
                                    value = src + val;
                                    break;
                                case InputTerrainOperationType.Average:
                                    value = (src + val) * 0.5f;
                                    break;
                                case InputTerrainOperationType.Difference:
                                    value = Mathf.Abs(src - val);
                                    break;
                                case InputTerrainOperationType.Subtraction:
                                    value = src - val;
                                    break;
                                case InputTerrainOperationType.InverseSubtraction:
                                    value = val - src;
                                    break;
                            }

                            // Mathf.Lerp clamps t to 0..1. Example: Average with src 0.4 and val
                            // 0.8 gives 0.6, and t = 0.5 moves src halfway to 0.5.
                            _heightmap[i, j] = Mathf.Lerp(src, value, General.Settings.InputTerrainStrength * strength);
                        }
                    }
                }

                //Masks
                for (i = 0; i < _uiGeneral.Settings.Masks.Count; i++)
                {
                    mask = _uiGeneral.Settings.Masks[i];
                    if (!mask.IsEnabled)
                        continue;

                    // Mask 0 starts at filter 1 because its filter 0 already ran as the terrain
                    // filter.
                    for (k = i == 0 ? 1 : 0; k < _uiGeneral.Settings.Masks[i].Filters.Count; k++)
                    {
                        var filter = _uiGeneral.Settings.Masks[i].Filters[k];
                        // A filter runs in a pass only when it is enabled and its weight for level
                        // x is above epsilon.
                        if (!filter.IsEnabled || filter.Levels[x - 1].AsFloat() <= float.Epsilon)
                            continue;

                        pd.Filter = filter;
                        if (filter != null)
                        {
                            EditorUtility.DisplayProgressBar("Generating Terrain", "Processing: " + filter.Name + "; Size: " + pd.StepSize, progress);
                            progress += perLevel;
                            filter.Process(pd);
                        }
                    }


                    // The first mask scales the heights directly. Every later mask blends against
                    // the snapshot kept in _heightmapTmp2.
                    if (i == 0)
                    {
                        //Terrain
                        if (mask.Texture != null)
                        {
                            // A half-texel UV offset, applied to both axes, so grid samples map to
                            // texel centres when sampled bilinearly.
                            float onePixelX = -0.5f / mask.Texture.width;
                            float onePixelY = -0.5f / mask.Texture.height;
                            for (j = 0; j < pd.StepSize; j++)
                            {
                                float v2 = (float)j / pd.StepSize;

                                for (int u = 0; u < pd.StepSize; u++)
                                {
                                    float v1 = (float)u / pd.StepSize;
                                    var clr = mask.Texture.GetPixelBilinear(v1 + onePixelX, v2 + onePixelY);
                                    var alpha = clr.r;
                                    if (mask.InvertMask)
                                        alpha = 1f - alpha;

                                    // Moves the height toward height × alpha by Weight, then
                                    // applies the multiplier. Example: a height of 0.8 with alpha
                                    // 0.25, Weight 1 and multiplier 1 gives 0.2.
                                    _heightmap[j, u] = Mathf.Lerp(_heightmap[j, u], _heightmap[j, u] * alpha, mask.Weight) * mask.HeightMultiplicator;
                                }
                            }
                        }

                        //For first length, we don't need this here - only if multiple masks exist
                        if (_uiGeneral.Settings.Masks.Count > 1)
                        {
                            // Snapshots the result of mask 0 as the base that the next mask blends
                            // from.
                            for (j = 0; j < pd.StepSize; j++)
                                for (k = 0; k < pd.StepSize; k++)
                                    _heightmapTmp2[j, k] = _heightmap[j, k];
                        }
                    }
                    else
                    {
                        //If we don't use a mask texture, we just blend it over the heightmap
                        if (mask.Texture == null)
                        {
                            for (j = 0; j < pd.StepSize; j++)
                            {
                                for (k = 0; k < pd.StepSize; k++)
                                {
                                    // Fades this mask's filter changes in by Weight. Example: base
                                    // 0.5, filtered 0.9 and Weight 0.25 give 0.6. The result
                                    // becomes the base for the next mask.
                                    _heightmap[j, k] = _heightmapTmp2[j, k] + (_heightmap[j, k] - _heightmapTmp2[j, k]) * mask.Weight;
                                    _heightmapTmp2[j, k] = _heightmap[j, k];
                                }
                            }

                        }
                        //If we use a mask texture, apply it softer with the alpha channel
                        else
                        {
                            float onePixelX = -0.5f / mask.Texture.width;
                            float onePixelY = -0.5f / mask.Texture.height;
                            for (int u = 0; u < pd.StepSize; u++)
                            {
                                float v1 = (float)u / pd.StepSize;

                                for (j = 0; j < pd.StepSize; j++)
                                {
                                    float v2 = (float)j / pd.StepSize;

                                    var clr = mask.Texture.GetPixelBilinear(v2 + onePixelX, v1 + onePixelY);
                                    var alpha = clr.r;
                                    if (mask.InvertMask)
                                        alpha = 1f - alpha;
                                    // Like the untextured blend, but the multiplier is applied to
                                    // the filtered height first, and the fade is further scaled by
                                    // the red channel of the texture at this cell.
                                    _heightmap[u, j] = _heightmapTmp2[u, j] + (_heightmap[u, j] * mask.HeightMultiplicator - _heightmapTmp2[u, j]) * mask.Weight * alpha;
                                    _heightmapTmp2[u, j] = _heightmap[u, j];
                                }
                            }
                        }
                    }
                }

                //Update the min and max values
                for (k = 0; k < pd.StepSize; k++)
                {
                    // The extremes only grow across passes. After the last pass they cover the
                    // whole resolution-square area used for normalization.
                    for (j = 0; j < pd.StepSize; j++)
                    {
                        if (_heightmap[k, j] > _hmMax)
                            _hmMax = _heightmap[k, j];

                        if (_heightmap[k, j] < _hmMin)
                            _hmMin = _heightmap[k, j];
                    }
                }
            }
        }


        /// <summary>
        /// Generates a new terrain or uses the selected one. Generates new resources.
        /// </summary>
        private void CreateTerrain()
        {
            // Either reuses the selected object's Terrain or builds a new object with a collider
            // and a terrain. In both cases it attaches a fresh TerrainData and saves it as an
            // asset under the resource folder.
            string terrainName;
            if (WindowMain.SelectedTerrain != null)
            {
                _terrain = WindowMain.SelectedTerrain.GetComponent<Terrain>();
                if (WindowMain.SelectedTerrain.GetComponent<Terrain>().terrainData != null)
                {
                    terrainName = WindowMain.SelectedTerrain.GetComponent<Terrain>().terrainData.name;
                }
                else
                {
                    // Without terrain data, the asset name comes from the reference filename with
                    // ".asset.xml" removed.
                    terrainName = System.IO.Path.GetFileName(WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>().Filename).Replace(".asset.xml", string.Empty);
                }
            }
            else
            {
                // The new object becomes the selection, so later steps and Generate operate on it.
                WindowMain.SelectedTerrain = new GameObject("World Creator Terrain");
                WindowMain.SelectedTerrain.AddComponent<TerrainCollider>();
                _terrain = WindowMain.SelectedTerrain.AddComponent<Terrain>();
                terrainName = "WorldCreator" + WindowMain.SelectedTerrain.GetInstanceID();
            }
            
            _terrain.materialType = Terrain.MaterialType.BuiltInLegacyDiffuse;
            _terrain.heightmapPixelError = 1;

            //Create the terrain and set the size
            var tData = new TerrainData();
            // Width is used for both horizontal axes, so the terrain is square. The values were
            // set in Generate from the real size.
            tData.size = new Vector3(WorldCreator.UnityTerrainWidth, WorldCreator.UnityTerrainHeight, WorldCreator.UnityTerrainWidth);
            tData.heightmapResolution = _uiGeneral.Settings.HeightmapResolution;
            tData.baseMapResolution = 512;
            tData.alphamapResolution = _uiGeneral.Settings.ControlmapResolution;
            tData.SetDetailResolution(_uiGeneral.Settings.DetailmapResolution, 8);
            tData.wavingGrassAmount = 0.15f;
            tData.wavingGrassStrength = 0.5f;
            tData.wavingGrassSpeed = 1;

            // The collider and the terrain share the same new TerrainData, replacing any earlier
            // data.
            WindowMain.SelectedTerrain.GetComponent<TerrainCollider>().terrainData = tData;
            WindowMain.SelectedTerrain.GetComponent<Terrain>().terrainData = tData;
            TexturingGenerator.ResetMaterial();

            //Manage world creator reference
            var reference = WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>();
            // A reference is created only once per object. Its absolute Path is where the XML is
            // saved, and its project-relative Filename is the name used when terrain data is
            // missing.
            if (reference == null)
            {
                WindowMain.SelectedTerrain.AddComponent<WorldCreatorReference>();
                WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>().Path = Application.dataPath + "/WorldCreator/" + Resource.ResourceFolder + "WorldCreator" + WindowMain.SelectedTerrain.GetInstanceID() + ".asset.xml";
                WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>().Filename = "WorldCreator/" + Resource.ResourceFolder + "WorldCreator" + WindowMain.SelectedTerrain.GetInstanceID() + ".asset.xml";
            }
            // This replaces the pixel error of 1 set above with the user's setting.
            WindowMain.SelectedTerrain.GetComponent<Terrain>().heightmapPixelError = _uiGeneral.Settings.PixelError;
            WindowMain.SelectedTerrain.GetComponent<Terrain>().basemapDistance = _uiGeneral.Settings.BasemapDistance;

            // The folder must exist before the XML save and the asset creation below.
            System.IO.Directory.CreateDirectory(Application.dataPath + "/WorldCreator/" + Resource.ResourceFolder);
            ProjectHelper.SaveAsXML(WindowMain.SelectedTerrain.GetComponent<WorldCreatorReference>().Path);
            AssetDatabase.CreateAsset(_terrain.terrainData, "Assets/WorldCreator/" + Resource.ResourceFolder + terrainName + ".asset");
        }

        /// <summary>
        /// Maps the range [_hmMin, _hmMax] onto 0..1 in place, across the full
        /// (resolution+1)-square grid.
        /// </summary>
        private void NormalizeHeights()
        {
            //After we created the heightmap, normalize it and set land height
            for (int i = 0; i < _heightmap.GetLength(1); i++)
            {
                EditorUtility.DisplayProgressBar("Generating Terrain", "Optimizing...", (float)i / _heightmap.GetLength(1));
                for (int k = 0; k < _heightmap.GetLength(0); k++)
                {
                    // Example: with a min of -0.2 and a max of 1.8, a height of 0.8 becomes 0.5.
                    _heightmap[i, k] = (_heightmap[i, k] - _hmMin) / (_hmMax - _hmMin);
                }
            }
        }

        /// <summary>
        /// Copies the second-to-last column and row into the last ones, which the passes never
        /// write, and then pushes the whole grid into the terrain's data.
        /// </summary>
        private void FillSides()
        {
            for (int i = 0; i <= _uiGeneral.Settings.HeightmapResolution; i++)
            {
                _heightmap[i, _uiGeneral.Settings.HeightmapResolution] = _heightmap[i, _uiGeneral.Settings.HeightmapResolution - 1];
            }

            for (int i = 0; i <= _uiGeneral.Settings.HeightmapResolution; i++)
            {
                _heightmap[_uiGeneral.Settings.HeightmapResolution, i] = _heightmap[_uiGeneral.Settings.HeightmapResolution - 1, i];
            }

            EditorUtility.DisplayProgressBar("Generating Terrain", "Applying heightmap...", 0);
            // SetHeights takes the grid from the origin and expects normalized heights, which is
            // why NormalizeHeights runs first.
            _terrain.terrainData.SetHeights(0, 0, _heightmap);
            EditorUtility.DisplayProgressBar("Generating Terrain", "Applying heightmap...", 1);
        }

        #endregion
        #region Public Functionality
        /// <summary>
        /// Generates specific features from provided UI data.
        /// </summary>
        public void Generate(GeneratorType type)
        {
            // Runs the stages selected by the GeneratorType bit flags, in a fixed order: terrain,
            // heightmap texture, texturing, then objects.
            if (WindowMain.SelectedTerrain != null)
            {
                WindowMain.SelectedTerrain.GetComponent<Terrain>().enabled = true;
            }

            // One Unity unit covers 32 / resolution real units. Example: a real width of 1024 at
            // resolution 512 gives a width of 64.
            WorldCreator.UnityTerrainWidth = (32f / _uiGeneral.Settings.HeightmapResolution) * WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
            // (height / width) × width works out to the real height, as a float.
            WorldCreator.UnityTerrainHeight = ((float)WorldCreator.Window.UIGeneral.Settings.TerrainRealHeight / WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth) * WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;

            //Generate a heightmap
            if ((type & GeneratorType.Terrain) != 0)
                GenerateHeightmap();

            // If no terrain exists yet, which happens when the Terrain flag is not set and nothing
            // is selected, every later stage is skipped.
            if (WindowMain.SelectedTerrain == null)
                return;

            _terrain = WindowMain.SelectedTerrain.GetComponent<Terrain>();
            // Refreshes the height texture on every call that reaches this point, even when
            // heights were not regenerated.
            GenerateHeightmapTexture();

            //Use the heightmap to create a texture
            if ((type & GeneratorType.Texturing) != 0)
            {
                // Texturing runs only when at least one texture description exists, and material
                // values are applied before it.
                if (_uiTexturing.Settings.TextureDescriptions.Count != 0)
                {
                    ApplyMaterialValues();
                    _texturingGenerator.GenerateTexturing(_terrain, _uiGeneral, _uiTexturing);
                }
            }
            
            //Do the objects stuff. Each kind can be generated independently.
            _objectsGenerator.Clear();
            // The objects generator was cleared just before, on every call. Each object kind is
            // then regenerated only when its flag is set.
            if ((type & GeneratorType.Trees) != 0)
                _objectsGenerator.GenerateTrees(_terrain, _uiGeneral, _uiObjects);
            if ((type & GeneratorType.Details) != 0)
                _objectsGenerator.GenerateDetails(_terrain, _uiGeneral, _uiObjects);
            if ((type & GeneratorType.DetailMeshes) != 0)
                _objectsGenerator.GenerateDetailMeshes(_terrain, _uiGeneral, _uiObjects);
            if ((type & GeneratorType.Meshes) != 0)
                _objectsGenerator.GenerateMeshes(_terrain, _uiGeneral, _uiObjects);
        }

        public void GeneratePreview()
        {
        }

        /// <summary>
        /// Reads the terrain heights into a single-channel heightmap texture
        /// </summary>
        public void GenerateHeightmapTexture()
        {
            // Uses pd only for the resolution. It then replaces _heightmap with
            // (resolution+1)-square heights read from the current terrain.
            IProcessDescription pd = PrepareGenerationCPU();
            _heightmap = _terrain.terrainData.GetHeights(0, 0, _uiGeneral.Settings.HeightmapResolution + 1, _uiGeneral.Settings.HeightmapResolution + 1);

            if (_heightmapTexture != null)
            {
                // A texture of a different size is discarded and recreated below.
                if (_heightmapTexture.width != pd.Resolution)
                    _heightmapTexture = null;
            }
            if (_heightmapTexture == null)
            {
                // A single-channel float texture with no mipmaps, in linear colour space.
                _heightmapTexture = new Texture2D(pd.Resolution, pd.Resolution, TextureFormat.RFloat, false, true);
            }
            _heightmapTexture.filterMode = FilterMode.Trilinear;
            _heightmapTexture.wrapMode = TextureWrapMode.Clamp;
            Color[] clrs = new Color[pd.Resolution * pd.Resolution];
            for (int i = 0; i < pd.Resolution; i++)
            {
                for (int j = 0; j < pd.Resolution; j++)
                {
                    // Only the first resolution rows and columns are copied, so the padded edge is
                    // dropped. Because SetPixels fills from the bottom up, row 0 of the heights
                    // ends up as the bottom row of the texture.
                    clrs[i * pd.Resolution + j] = new Color(_heightmap[i, j], 0, 0);
                }
            }
            _heightmapTexture.SetPixels(clrs);
            _heightmapTexture.Apply();
        }

        public void ApplyMaterialValues()
        {
            // Forwards to the texturing generator, which uses the current terrain and settings.
            _texturingGenerator.ApplyMaterialValues(_terrain, _uiGeneral, _uiTexturing);
        }

        public void Dispose()
        {
            
        }

        /// <summary>
        /// Generate Only The Terrain
        /// </summary>
        public void GenerateHeightmap()
        {
            // The order matters. Buffers come first. The terrain follows, because FillSides writes
            // to its data. Then the extremes are reset before the passes widen them, the heights
            // are normalized, and finally they are padded and applied.
            IProcessDescription pd = PrepareGenerationCPU();

            CreateTerrain();

            // Starting the extremes at opposite infinities lets the first sampled height set both
            // of them.
            _hmMin = float.MaxValue;
            _hmMax = float.MinValue;
            GeneratePerlin(pd);
            NormalizeHeights();
            FillSides();
        }
        #endregion
    }
}
