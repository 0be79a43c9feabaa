/*
 * Holds the settings for one terrain texture layer as a serializable set of public fields: the
 * assigned maps, the mask and height-noise options, the height and slope ranges, and the sun,
 * sea-level, cavity and coast options. The constructor gives most value fields a default.
 * Duplicate starts from a fresh default instance and then copies values across, so a field added
 * later must be handled in both places. Nothing in this class reads or checks the values; any
 * range limits are left to the code that consumes them.
 */
using UnityEngine;
using System;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Utilities;

namespace WorldCreatorEngine.Settings
{
    /// <summary>
    /// Serializable lets Unity store instances of this class inside a serialized owner, and the
    /// public fields are what gets stored.
    /// </summary>
    [Serializable]
    public sealed class TextureDescription
    {
        #region Fields

        /// <summary>
        /// Mask and HeightNoise are asset references. Duplicate copies the references, so the
        /// original and the copy point at the same textures.
        /// </summary>
        public Texture2D Mask;
        public Texture2D HeightNoise;

        public float HeightNoiseFactor;

        /// <summary>
        /// MaskThreshold defaults to 0.3 in the constructor. InvertMask is not set there, so it
        /// starts false.
        /// </summary>
        public float MaskThreshold;
        public bool InvertMask;

        public Texture2D MapDiffuse;
        public Texture2D MapNormal;
        public Texture2D MapHeight;

        /// <summary>
        /// The FloatRange fields take four arguments in the order Min, Max, MinValue, MaxValue,
        /// which is the order Duplicate reads them back in.
        /// </summary>
        public FloatRange TerrainSlope;
        public float TerrainSlopeSmoothness;

        public float TerrainHeightSmoothness;
        public FloatRange TerrainHeight;

        public float WeightMultiplicator;

        public float TileSize;
        public float Metallic;

        public float HeightOffset;
        public float HeightScale;

        /// <summary>
        /// Direction is a Vector3 struct, so the assignment in Duplicate copies its value.
        /// </summary>
        public Vector3 Direction;

        public bool LockToResolution;
        public bool IsEnabled;

        // sun

        public bool FollowSun;
        public bool InvertSunDirection;
        public float FollowSunSmoothness;

        // Mean sea level

        public MeanSeaLevelType MeanSeaLevelType;

        //mask
        public TextureType MaskType;
        public float MaskNoiseScale;
        public int MaskNoiseSeed;
        public int MaskNoiseOctaves;
        public float MaskNoiseDepth;
        public int MaskNoisemapResolution;

        //height
        public TextureType HeightNoiseType;
        public float HeightNoiseScale;
        public int HeightNoiseSeed;
        public int HeightNoiseOctaves;
        public float HeightNoiseDepth;
        public int HeightNoisemapResolution;

        /// <summary>
        /// These noise textures and render textures are neither set by the constructor nor copied
        /// by Duplicate. A new or duplicated description therefore holds null here until other code
        /// assigns them.
        /// </summary>
        public RenderTexture NoiseRenderTextureMask;
        public Texture2D NoiseTextureMask;

        public RenderTexture NoiseRenderTextureHeight;
        public Texture2D NoiseTextureHeight;

        //cavities

        public CavityType CavityType;
        public int CavitySteps;
        public float CavityStepSize;
        public float CavityStrength;

        //coast

        public float CoastOffset;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Sets the defaults a new layer starts with: weight 1, height range 0 to 1 and slope range
        /// 0 to 90 with the full span selected, tile size 15 and mask threshold 0.3. Every optional
        /// feature starts switched off through its Unused, None or false value.
        /// </summary>
        public TextureDescription()
        {
            this.WeightMultiplicator = 1f;

            this.TerrainHeightSmoothness = 0f;
            // Slope smoothness starts at 0.1 while height smoothness starts at 0, so only the
            // slope edge is softened by default.
            this.TerrainSlopeSmoothness = 0.1f;

            this.HeightOffset = 0f;

            this.TerrainHeight = new FloatRange(0f, 1f, 0f, 1f);
            this.TerrainSlope = new FloatRange(0f, 90f, 0f, 90f);

            this.TileSize = 15f;
            this.Metallic = 0f;

            this.HeightOffset = 0f;
            this.HeightScale = 1f;

            this.MaskThreshold = 0.3f;
            this.Direction = new Vector3(1, 0, 0);
            this.HeightNoiseFactor = 0.1f;
            this.LockToResolution = false;
            this.IsEnabled = true;

            // sun
            this.FollowSun = false;
            this.InvertSunDirection = false;
            this.FollowSunSmoothness = 1f;

            // Mean see level
            this.MeanSeaLevelType = MeanSeaLevelType.Unused;

            //mask
            this.MaskType = TextureType.Unused;
            // The mask noise parameters are filled in even though MaskType starts as Unused, so a
            // later change of type finds them already set.
            MaskNoisemapResolution = 512;
            MaskNoiseScale = 100f;
            MaskNoiseSeed = 245123;
            MaskNoiseOctaves = 10;
            MaskNoiseDepth = 0f;

            //height
            this.HeightNoiseType = TextureType.Unused;
            // Height noise shares the mask noise's resolution (512), seed and octave count (10),
            // but its scale is 8 instead of 100.
            HeightNoisemapResolution = 512;
            HeightNoiseScale = 8f;
            HeightNoiseSeed = 245123;
            HeightNoiseOctaves = 10;
            HeightNoiseDepth = 0f;

            //cavities
            this.CavityType = CavityType.None;
            this.CavitySteps = 5;
            this.CavityStepSize = 10f;
            this.CavityStrength = 1f;

            //coast
            this.CoastOffset = 0f;
        }

        #endregion Constructor

        #region TextureDescription duplication

        /// <summary>
        /// Returns a new description that holds this one's settings. Because it starts from the
        /// constructor, any field not copied below keeps its default value rather than the source's
        /// value.
        /// </summary>
        public TextureDescription Duplicate()
        {
            TextureDescription description = new TextureDescription();

            description.WeightMultiplicator = this.WeightMultiplicator;
            description.TerrainHeightSmoothness = this.TerrainHeightSmoothness;
            description.TerrainSlopeSmoothness = this.TerrainSlopeSmoothness;
            description.HeightOffset = this.HeightOffset;
            // Each range is rebuilt from its four values, so the copy holds its own FloatRange
            // built from the source's bounds and selection.
            description.TerrainHeight = new FloatRange(this.TerrainHeight.Min, this.TerrainHeight.Max, this.TerrainHeight.MinValue, this.TerrainHeight.MaxValue);
            description.TerrainSlope = new FloatRange(this.TerrainSlope.Min, this.TerrainSlope.Max, this.TerrainSlope.MinValue, this.TerrainSlope.MaxValue);
            description.TileSize = this.TileSize;
            description.Metallic = this.Metallic;
            description.HeightOffset = this.HeightOffset;
            description.HeightScale = this.HeightScale;
            description.MaskThreshold = this.MaskThreshold;
            description.InvertMask = this.InvertMask;
            description.Direction = this.Direction;
            description.HeightNoiseFactor = this.HeightNoiseFactor;
            description.LockToResolution = this.LockToResolution;
            description.IsEnabled = this.IsEnabled;

            // sun
            description.FollowSun = this.FollowSun;
            description.InvertSunDirection = this.InvertSunDirection;
            description.FollowSunSmoothness = this.FollowSunSmoothness;

            // Mean see level
            description.MeanSeaLevelType = this.MeanSeaLevelType;

            //mask
            description.MaskType = this.MaskType;
            description.MaskNoisemapResolution = this.MaskNoisemapResolution;
            description.MaskNoiseScale = this.MaskNoiseScale;
            description.MaskNoiseSeed = this.MaskNoiseSeed;
            description.MaskNoiseOctaves = this.MaskNoiseOctaves;
            description.MaskNoiseDepth = this.MaskNoiseDepth;

            //height
            description.HeightNoiseType = this.HeightNoiseType;
            description.HeightNoisemapResolution = this.HeightNoisemapResolution;
            description.HeightNoiseScale = this.HeightNoiseScale;
            description.HeightNoiseSeed = this.HeightNoiseSeed;
            description.HeightNoiseOctaves = this.HeightNoiseOctaves;
            description.HeightNoiseDepth = this.HeightNoiseDepth;

            //cavities
            description.CavityType = this.CavityType;
            description.CavitySteps = this.CavitySteps;
            description.CavityStepSize = this.CavityStepSize;
            description.CavityStrength = this.CavityStrength;

            //maps
            description.MapDiffuse = this.MapDiffuse;
            // The map textures are copied by reference. Editing the pixels of one of them affects
            // both descriptions.
            description.MapHeight = this.MapHeight;
            description.MapNormal = this.MapNormal;
            description.HeightNoise = this.HeightNoise;
            description.Mask = this.Mask;

            //coast
            description.CoastOffset = this.CoastOffset;

            // The noise textures, noise render textures and any other field not assigned above
            // come back with their constructor values.
            return description;
        }

        #endregion TextureDescription duplication
    }
}
