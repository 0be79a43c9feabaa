/*
 * Builds heatmap parameters from the editor's texture, tree, detail, detail-mesh and mesh
 * settings, then renders a heatmap by blitting a shader material into a render texture supplied by
 * the caller. Each CreateDescription overload copies the shared heightmap and mean sea level from
 * global editor state, plus the item's filter settings, into a HeatmapDescription. Generate then
 * pushes every field of that description into the material and draws it. When a description asks
 * for a distribution texture, Generate first turns one splat layer of the selected terrain into a
 * cached float texture. That texture is stored in the UIGenerate description and rebuilt only when
 * the requested layer index changes.
 */
using UnityEngine;
using WorldCreatorEngine.Editor;
using WorldCreatorEngine.Settings;
using Enumerations = WorldCreatorEngine.Enumerations;

namespace WorldCreatorEngine.Utilities
{
    /// <summary>
    /// This heatmap generator is used to generate a heat map for different settings. The heat map will be used to generate a
    /// terrain.
    /// </summary>
    public class HeatmapGenerator
    {
        /// <summary>
        /// The heat map material
        /// </summary>
        public Material heatMaterial;

        /// <summary>
        /// The generated heat map
        /// </summary>
        public RenderTexture Texture;

        /// <summary>
        /// Initializes a new instance
        /// </summary>
        public HeatmapGenerator()
        {
            // The material is loaded once per instance from a Resources path and reused by every
            // Generate call, which only sets its properties before each blit.
            heatMaterial = Resources.Load<Material>("Materials/HeatmapMaterial");
        }

        /// <summary>
        /// A temp function to calculate at runtime the distribution textures
        /// </summary>
        private void GenerateDistributionTextureTemp(int index)
        {
            // The cached texture is rebuilt only when the layer index changes; if the terrain's
            // alphamaps change while the index stays the same, the old texture is kept.
            if (WorldCreator.Window.UIGenerate.Description.TempTextureIndex == index)
            {
                return;
            }

            // The distribution texture comes from the alphamaps of the terrain selected in the
            // main window, not from the heightmap in the description.
            var terrain = WindowMain.SelectedTerrain.GetComponent<Terrain>();
            var tempTextureToUse = WorldCreator.Window.UIGenerate.Description.TextureTempHeatmap;

            // GetAlphamaps returns a [y, x, layer] array of splat weights, read here for the whole
            // alphamap area.
            var map = terrain.terrainData.GetAlphamaps(
                0,
                0,
                terrain.terrainData.alphamapWidth,
                terrain.terrainData.alphamapHeight);

            var colors = WorldCreator.Window.UIGenerate.Description.TempColorArray;

            // An index beyond the terrain's layer count returns without touching the cached
            // texture or TempTextureIndex.
            if (map.GetLength(2) <= index)
            {
                return;
            }

            // The color buffer is stored in shared state and reallocated only when the alphamap
            // size changes; a 512 by 512 alphamap needs 262144 entries.
            if (colors == null || colors.Length != terrain.terrainData.alphamapWidth * terrain.terrainData.alphamapHeight)
            {
                colors = WorldCreator.Window.UIGenerate.Description.TempColorArray =
                    new Color[terrain.terrainData.alphamapWidth * terrain.terrainData.alphamapHeight];
            }

            // The texture is rebuilt on a size change as a single-channel float texture with no
            // mipmaps and linear color, so the shader gets the weight without sRGB conversion.
            if (tempTextureToUse == null || tempTextureToUse.width != terrain.terrainData.alphamapWidth ||
                tempTextureToUse.height != terrain.terrainData.alphamapHeight)
            {
                tempTextureToUse = WorldCreator.Window.UIGenerate.Description.TextureTempHeatmap =
                    new Texture2D(
                        terrain.terrainData.alphamapWidth,
                        terrain.terrainData.alphamapHeight,
                        TextureFormat.RFloat,
                        false,
                        true);
            }

            for (int y = 0; y < tempTextureToUse.height; y++)
            {
                for (int x = 0; x < tempTextureToUse.width; x++)
                {
                    // Rows are filled in order, placing pixel (x, y) at y * width + x as SetPixels
                    // expects; for width 512, x 3 and y 2 the index is 1027. The layer weight goes
                    // into red, and green and blue stay zero.
                    colors[y * tempTextureToUse.width + x] = new Color(map[y, x, index], 0, 0);
                }
            }

            tempTextureToUse.SetPixels(colors);
            // Apply uploads the pixels to the GPU; without it the shader would still sample the
            // old contents.
            tempTextureToUse.Apply();

            // The index is recorded only after a full rebuild, so the check at the top skips
            // repeated requests for the same layer.
            WorldCreator.Window.UIGenerate.Description.TempTextureIndex = index;
        }

        /// <summary>
        /// Creates the heatmap description for the terrain layer
        /// </summary>
        /// <param name="texDesc">The texture description</param>
        public Settings.HeatmapDescription CreateDescription(
            Settings.TextureDescription texDesc)
        {
            var desc = new Settings.HeatmapDescription();
            // The heightmap comes from the generator and may be null; in that case Generate
            // returns without drawing.
            desc.HeightMap = WindowMain.Generator.Heightmap;
            desc.MeanSeaLevel = WorldCreator.Window.UIGeneral.Settings.MeanSeaLevel;

            desc.CavityStepSize = texDesc.CavityStepSize;
            desc.CavitySteps = texDesc.CavitySteps;
            desc.CavityStrength = texDesc.CavityStrength;

            // The enum is mapped to the integer sign the shader expects: 0 for none, 1 for convex
            // and -1 for concave. Any other value leaves CavityType as the new description set it.
            switch (texDesc.CavityType)
            {
                case Enumerations.CavityType.None:
                    desc.CavityType = 0;
                    break;
                case Enumerations.CavityType.Convex:
                    desc.CavityType = 1;
                    break;
                case Enumerations.CavityType.Concave:
                    desc.CavityType = -1;
                    break;
            }

            // For texture layers, the follow-sun flag and sun direction come from the texture
            // description itself, while the other overloads take the direction from the scene's
            // sun object.
            desc.FollowSun = texDesc.FollowSun;

            desc.FollowSunSmoothness = texDesc.FollowSunSmoothness;
            // Only texture layers carry height noise and their own weight multiplier, and
            // distribution textures are always turned off for them.
            desc.HeightNoise = texDesc.HeightNoise;
            desc.HeightNoiseFactor = texDesc.HeightNoiseFactor;
            desc.InvertMask = texDesc.InvertMask;
            desc.InvertSunDirection = texDesc.InvertSunDirection;
            desc.Mask = texDesc.Mask;
            desc.MaskThreshold = texDesc.MaskThreshold;
            desc.MeanSeaLevelType = texDesc.MeanSeaLevelType;
            desc.SunDirection = texDesc.Direction;
            desc.TerrainHeight = texDesc.TerrainHeight;
            desc.TerrainHeightSmoothness = texDesc.TerrainHeightSmoothness;
            desc.TerrainSlope = texDesc.TerrainSlope;
            desc.TerrainSlopeSmoothness = texDesc.TerrainSlopeSmoothness;
            desc.WeightMultiplicator = texDesc.WeightMultiplicator;
            desc.DistributionTextureEnabled = false;

            return desc;
        }

        /// <summary>
        /// Creates the heatmap description for a tree prefab
        /// </summary>
        /// <param name="treeDesc">The tree prototype description</param>
        public Settings.HeatmapDescription CreateDescription(Settings.TreeDescription treeDesc)
        {
            var desc = new Settings.HeatmapDescription();
            desc.HeightMap = WindowMain.Generator.Heightmap;
            desc.MeanSeaLevel = WorldCreator.Window.UIGeneral.Settings.MeanSeaLevel;

            desc.CavityStepSize = treeDesc.CavityStepSize;
            desc.CavitySteps = treeDesc.CavitySteps;
            desc.CavityStrength = treeDesc.CavityStrength;

            switch (treeDesc.CavityType)
            {
                case Enumerations.CavityType.None:
                    desc.CavityType = 0;
                    break;
                case Enumerations.CavityType.Convex:
                    desc.CavityType = 1;
                    break;
                case Enumerations.CavityType.Concave:
                    desc.CavityType = -1;
                    break;
            }

            // Without a sun object, FollowSun is forced off, and SunDirection and
            // FollowSunSmoothness keep the values the new description started with.
            if (WorldCreator.Window.UIGeneral.Settings.Sun != null)
            {
                desc.FollowSun = treeDesc.FollowSun;
                desc.SunDirection =
                    WorldCreator.Window.UIGeneral.Settings.Sun.transform.forward;
                // The item's FollowSunThreshold fills the smoothness field, which Generate sends
                // to the shader as _FollowSunTreshold.
                desc.FollowSunSmoothness = treeDesc.FollowSunThreshold;
            }
            else
            {
                desc.FollowSun = false;
            }

            // Height noise is turned off and the weight is fixed at 1 for trees.
            desc.HeightNoise = null;
            desc.HeightNoiseFactor = 0;
            desc.InvertMask = treeDesc.InvertMask;
            desc.InvertSunDirection = treeDesc.InvertSunDirection;
            desc.Mask = treeDesc.Mask;
            desc.MaskThreshold = treeDesc.MaskThreshold;
            desc.MeanSeaLevelType = treeDesc.MeanSeaLevelType;

            desc.TerrainHeight = treeDesc.TerrainHeight;
            desc.TerrainHeightSmoothness = treeDesc.TerrainHeightSmoothness;
            desc.TerrainSlope = treeDesc.TerrainSlope;
            desc.TerrainSlopeSmoothness = treeDesc.TerrainSlopeSmoothness;
            desc.WeightMultiplicator = 1f;
            // Trees can limit placement to a terrain splat layer; the index picks the alphamap
            // layer that GenerateDistributionTextureTemp turns into the custom texture.
            desc.DistributionTextureEnabled = treeDesc.EnableTextureDistribution;
            desc.DistributionTextureIndex = treeDesc.SelectedTextureDistributionIndex;

            return desc;
        }

        /// <summary>
        /// Creates the heatmap description for a detail prototype description
        /// </summary>
        /// <param name="detailDesc">The detail prototype description</param>
        public Settings.HeatmapDescription CreateDescription(Settings.DetailDescription detailDesc)
        {
            // Same mapping as the tree overload, read from a detail description.
            var desc = new Settings.HeatmapDescription();
            desc.HeightMap = WindowMain.Generator.Heightmap;
            desc.MeanSeaLevel = WorldCreator.Window.UIGeneral.Settings.MeanSeaLevel;

            desc.CavityStepSize = detailDesc.CavityStepSize;
            desc.CavitySteps = detailDesc.CavitySteps;
            desc.CavityStrength = detailDesc.CavityStrength;

            switch (detailDesc.CavityType)
            {
                case Enumerations.CavityType.None:
                    desc.CavityType = 0;
                    break;
                case Enumerations.CavityType.Convex:
                    desc.CavityType = 1;
                    break;
                case Enumerations.CavityType.Concave:
                    desc.CavityType = -1;
                    break;
            }

            if (WorldCreator.Window.UIGeneral.Settings.Sun != null)
            {
                desc.FollowSun = detailDesc.FollowSun;
                desc.SunDirection =
                    WorldCreator.Window.UIGeneral.Settings.Sun.transform.forward;
                desc.FollowSunSmoothness = detailDesc.FollowSunThreshold;
            }
            else
            {
                desc.FollowSun = false;
            }

            desc.HeightNoise = null;
            desc.HeightNoiseFactor = 0;
            desc.InvertMask = detailDesc.InvertMask;
            desc.InvertSunDirection = detailDesc.InvertSunDirection;
            desc.Mask = detailDesc.Mask;
            desc.MaskThreshold = detailDesc.MaskThreshold;
            desc.MeanSeaLevelType = detailDesc.MeanSeaLevelType;

            desc.TerrainHeight = detailDesc.TerrainHeight;
            desc.TerrainHeightSmoothness = detailDesc.TerrainHeightSmoothness;
            desc.TerrainSlope = detailDesc.TerrainSlope;
            desc.TerrainSlopeSmoothness = detailDesc.TerrainSlopeSmoothness;
            desc.WeightMultiplicator = 1f;
            desc.DistributionTextureEnabled = detailDesc.EnableTextureDistribution;
            desc.DistributionTextureIndex = detailDesc.SelectedTextureDistributionIndex;

            return desc;
        }

        /// <summary>
        /// Creates the heatmap description for a detail mesh prototype description
        /// </summary>
        /// <param name="detailDesc">The detail mesh prototype description</param>
        public Settings.HeatmapDescription CreateDescription(Settings.DetailMeshDescription detailDesc)
        {
            // Same mapping as the detail overload, read from a detail mesh description.
            var desc = new Settings.HeatmapDescription();
            desc.HeightMap = WindowMain.Generator.Heightmap;
            desc.MeanSeaLevel = WorldCreator.Window.UIGeneral.Settings.MeanSeaLevel;

            desc.CavityStepSize = detailDesc.CavityStepSize;
            desc.CavitySteps = detailDesc.CavitySteps;
            desc.CavityStrength = detailDesc.CavityStrength;

            switch (detailDesc.CavityType)
            {
                case Enumerations.CavityType.None:
                    desc.CavityType = 0;
                    break;
                case Enumerations.CavityType.Convex:
                    desc.CavityType = 1;
                    break;
                case Enumerations.CavityType.Concave:
                    desc.CavityType = -1;
                    break;
            }

            if (WorldCreator.Window.UIGeneral.Settings.Sun != null)
            {
                desc.FollowSun = detailDesc.FollowSun;
                desc.SunDirection =
                    WorldCreator.Window.UIGeneral.Settings.Sun.transform.forward;
                desc.FollowSunSmoothness = detailDesc.FollowSunThreshold;
            }
            else
            {
                desc.FollowSun = false;
            }

            desc.HeightNoise = null;
            desc.HeightNoiseFactor = 0;
            desc.InvertMask = detailDesc.InvertMask;
            desc.InvertSunDirection = detailDesc.InvertSunDirection;
            desc.Mask = detailDesc.Mask;
            desc.MaskThreshold = detailDesc.MaskThreshold;
            desc.MeanSeaLevelType = detailDesc.MeanSeaLevelType;

            desc.TerrainHeight = detailDesc.TerrainHeight;
            desc.TerrainHeightSmoothness = detailDesc.TerrainHeightSmoothness;
            desc.TerrainSlope = detailDesc.TerrainSlope;
            desc.TerrainSlopeSmoothness = detailDesc.TerrainSlopeSmoothness;
            desc.WeightMultiplicator = 1f;
            desc.DistributionTextureEnabled = detailDesc.EnableTextureDistribution;
            desc.DistributionTextureIndex = detailDesc.SelectedTextureDistributionIndex;

            return desc;
        }

        /// <summary>
        /// Creates the heatmap description for a mesh prototype description
        /// </summary>
        /// <param name="meshDesc">The mesh prototype description</param>
        public Settings.HeatmapDescription CreateDescription(Settings.MeshDescription meshDesc)
        {
            // Same mapping as the tree overload, read from a mesh description.
            var desc = new Settings.HeatmapDescription();
            desc.HeightMap = WindowMain.Generator.Heightmap;
            desc.MeanSeaLevel = WorldCreator.Window.UIGeneral.Settings.MeanSeaLevel;

            desc.CavityStepSize = meshDesc.CavityStepSize;
            desc.CavitySteps = meshDesc.CavitySteps;
            desc.CavityStrength = meshDesc.CavityStrength;

            switch (meshDesc.CavityType)
            {
                case Enumerations.CavityType.None:
                    desc.CavityType = 0;
                    break;
                case Enumerations.CavityType.Convex:
                    desc.CavityType = 1;
                    break;
                case Enumerations.CavityType.Concave:
                    desc.CavityType = -1;
                    break;
            }

            if (WorldCreator.Window.UIGeneral.Settings.Sun != null)
            {
                desc.FollowSun = meshDesc.FollowSun;
                desc.SunDirection =
                    WorldCreator.Window.UIGeneral.Settings.Sun.transform.forward;

                desc.FollowSunSmoothness = meshDesc.FollowSunThreshold;
            }
            else
            {
                desc.FollowSun = false;
            }

            desc.HeightNoise = null;
            desc.HeightNoiseFactor = 0;
            desc.InvertMask = meshDesc.InvertMask;
            desc.InvertSunDirection = meshDesc.InvertSunDirection;
            desc.Mask = meshDesc.Mask;
            desc.MaskThreshold = meshDesc.MaskThreshold;
            desc.MeanSeaLevelType = meshDesc.MeanSeaLevelType;

            desc.TerrainHeight = meshDesc.TerrainHeight;
            desc.TerrainHeightSmoothness = meshDesc.TerrainHeightSmoothness;
            desc.TerrainSlope = meshDesc.TerrainSlope;
            desc.TerrainSlopeSmoothness = meshDesc.TerrainSlopeSmoothness;
            desc.WeightMultiplicator = 1f;
            desc.DistributionTextureEnabled = meshDesc.EnableTextureDistribution;
            desc.DistributionTextureIndex = meshDesc.SelectedTextureDistributionIndex;

            return desc;
        }

        /// <summary>
        /// Generates the heatmap
        /// </summary>
        /// <param name="description">The description</param>
        /// <param name="renderTexture">The render texture</param>
        /// <param name="withGenerator">If using it with generator</param>
        public void Generate(Settings.HeatmapDescription description, RenderTexture renderTexture, bool withGenerator)
        {
            // Without a heightmap nothing is drawn, and Texture keeps the target from an earlier
            // call.
            if (description.HeightMap == null)
            {
                return;
            }

            // The caller owns the render texture; it is stored so that Texture points to the last
            // target drawn into.
            Texture = renderTexture;

            // Every call sets _CustomTexture, because the material is shared and would otherwise
            // keep the texture bound by an earlier call.
            if (description.DistributionTextureEnabled)
            {
                GenerateDistributionTextureTemp(description.DistributionTextureIndex);
                // If GenerateDistributionTextureTemp returned early, this binds the texture kept
                // from an earlier call, or null if none was ever built.
                heatMaterial.SetTexture("_CustomTexture", WorldCreator.Window.UIGenerate.Description.TextureTempHeatmap);
            }
            else
            {
                heatMaterial.SetTexture("_CustomTexture", null);
            }

            heatMaterial.SetTexture("_HeightMap", description.HeightMap);
            heatMaterial.SetInt("_HeightMapWidth", description.HeightMap.width);
            heatMaterial.SetTexture("_Mask", description.Mask);
            heatMaterial.SetFloat(
                "_MaskInverted",
                description.InvertMask ? 1.0f : 0.0f);
            heatMaterial.SetFloat("_MaskTreshold", description.MaskThreshold);
            heatMaterial.SetTexture("_HeightNoise", description.HeightNoise);
            heatMaterial.SetFloat("_HeightNoiseFactor", description.HeightNoiseFactor);
            heatMaterial.SetFloat("_HeightRangeMin", description.TerrainHeight.MinValue);
            heatMaterial.SetFloat("_HeightRangeMax", description.TerrainHeight.MaxValue);
            heatMaterial.SetFloat("_HeightRangeTreshold", description.TerrainHeightSmoothness);
            // The mean sea level type is sent as a sign: Above is 1, Below is -1, and anything
            // else is 0.
            heatMaterial.SetInt(
                "_HeightRangeMeanSeaLevelType",
                description.MeanSeaLevelType == Enumerations.MeanSeaLevelType.Above
                    ? 1
                    : description.MeanSeaLevelType == Enumerations.MeanSeaLevelType.Below ? -1 : 0);

            heatMaterial.SetFloat("_HeightRangeMeanSeaLevel", description.MeanSeaLevel);
            // Inverting negates the direction vector, and the cast to Vector4 sets w to 0.
            heatMaterial.SetVector(
                "_CameraForward",
                (Vector4)(description.InvertSunDirection ? -description.SunDirection : description.SunDirection));
            heatMaterial.SetInt("_FollowSun", description.FollowSun ? 1 : 0);
            heatMaterial.SetFloat("_FollowSunTreshold", description.FollowSunSmoothness);

            var terrainRealHeight = WorldCreator.Window.UIGeneral.Settings.TerrainRealHeight;
            var terrainRealWidth = WorldCreator.Window.UIGeneral.Settings.TerrainRealWidth;
            // Terrain height expressed in heightmap-pixel units: the real height divided by the
            // world width of one pixel. For example, height 600 and width 1000 with a 500-pixel
            // heightmap give 600 / 2 = 300. The float cast keeps the division from being done in
            // integers.
            var oneUnitsHeight = terrainRealHeight / ((float)terrainRealWidth / description.HeightMap.width);

            heatMaterial.SetFloat("_TerrainSlopeMin", description.TerrainSlope.MinValue);
            heatMaterial.SetFloat("_TerrainSlopeMax", description.TerrainSlope.MaxValue);
            // The conversion factor is passed in so the shader can compare slopes in degrees
            // against the TerrainSlope range.
            heatMaterial.SetFloat("_RadiansToDegree", Mathf.Rad2Deg);
            heatMaterial.SetFloat("_OneUnitsHeight", oneUnitsHeight);
            heatMaterial.SetFloat("_TerrainSlopeSmoothness", description.TerrainSlopeSmoothness);
            heatMaterial.SetFloat("_WeightMultiplicator", description.WeightMultiplicator);
            heatMaterial.SetInt("_CavityType", description.CavityType);
            heatMaterial.SetInt("_CavitySteps", description.CavitySteps);
            heatMaterial.SetFloat("_CavityStepSize", description.CavityStepSize);
            heatMaterial.SetFloat("_CavityStrength", description.CavityStrength);

            // Blit with a null source draws the material over the whole target, so each pixel is
            // computed only from the properties set above.
            Graphics.Blit(null, Texture, heatMaterial);
        }
    }
}
