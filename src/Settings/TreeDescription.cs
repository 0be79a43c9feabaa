/*
 * Holds the placement settings for one tree prefab. These cover the prefab itself, its color
 * variation, its size and rotation ranges, its density and occurrence, and the height, slope,
 * mask, sun, sea-level, cavity and coast filters. It also holds a sub-mesh list and a
 * texture-distribution choice. The constructor assigns defaults, and Duplicate starts from a fresh
 * default instance before copying values, so a field that Duplicate does not copy keeps its
 * default. Nothing here validates the values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Utilities;

namespace WorldCreatorEngine.Settings
{
    /// <summary>
    /// Serializable lets Unity store the public fields, including the SubMeshes list, as part of a
    /// serialized owner.
    /// </summary>
    [Serializable]
    public sealed class TreeDescription
    {
        #region Fields

        /// <summary>
        /// Duplicate copies Prefab by reference, so both descriptions place the same prefab asset.
        /// </summary>
        public GameObject Prefab;

        public Color Color;
        /// <summary>
        /// ColorRange defaults to bounds of -1 to 1 with -0.2 to 0 selected, reading the
        /// constructor arguments as Min, Max, MinValue, MaxValue.
        /// </summary>
        public FloatRange ColorRange;

        public int Density;

        /// <summary>
        /// HeightScale and WidthScale both default to bounds of 0.1 to 10 with 0.9 to 1.1 selected.
        /// </summary>
        public FloatRange HeightScale;

        /// <summary>
        /// LockHeightScaleToWidthScale defaults to true.
        /// </summary>
        public bool LockHeightScaleToWidthScale;

        public bool RandomRotation;

        public bool InvertMask;

        public Texture2D Mask;
        public float MaskThreshold;

        public float Occurence;

        /// <summary>
        /// Rotation defaults to the full 0 to 360 span, and RandomRotation starts true.
        /// </summary>
        public FloatRange Rotation;

        public FloatRange TerrainHeight;
        public float TerrainHeightSmoothness;

        public FloatRange TerrainSlope;
        public float TerrainSlopeSmoothness;

        public FloatRange WidthScale;

        /// <summary>
        /// Radius is not set in the constructor, so it starts at 0. Duplicate does copy it.
        /// </summary>
        public float Radius;
        public bool IsEnabled;

        // sun

        public bool FollowSun;
        public bool InvertSunDirection;
        public float FollowSunThreshold;

        // Mean sea level

        public MeanSeaLevelType MeanSeaLevelType;

        //mask

        public TextureType MaskType;
        public float MaskNoiseScale;
        public int MaskNoiseSeed;
        public int MaskNoiseOctaves;
        public float MaskNoiseDepth;
        public int MaskNoisemapResolution;

        /// <summary>
        /// These noise textures are neither set by the constructor nor copied by Duplicate, so a
        /// copy holds null here.
        /// </summary>
        public Texture2D NoiseTextureMask;
        public RenderTexture NoiseRenderTextureMask;

        //cavities

        public CavityType CavityType;
        public int CavitySteps;
        public float CavityStepSize;
        public float CavityStrength;

        //SUBMESH
        public List<SubMeshDescription> SubMeshes = new List<SubMeshDescription>();

        //DISTRIBUTION

        public bool EnableTextureDistribution;
        /// <summary>
        /// SelectedTextureDistributionIndex starts at 0 and is copied as-is. Nothing here checks it
        /// against any list.
        /// </summary>
        public int SelectedTextureDistributionIndex;

        //COAST

        public float CoastOffset;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Fills in defaults: density 128, occurrence 1, mask threshold 0.3 and sun threshold 0.75.
        /// The mask noise scale is 8 here, where a texture description uses 100. Mask type, sea
        /// level and cavities start Unused or None.
        /// </summary>
        public TreeDescription()
        {
            Color = Color.white;
            ColorRange = new FloatRange(-1f, 1f, -0.2f, 0f);

            TerrainHeight = new FloatRange(0f, 1f, 0f, 1f);
            HeightScale = new FloatRange(0.1f, 10f, 0.9f, 1.1f);
            WidthScale = new FloatRange(0.1f, 10f, 0.9f, 1.1f);

            TerrainSlope = new FloatRange(0f, 90f, 0f, 90f);
            Rotation = new FloatRange(0f, 360f, 0f, 360f);

            TerrainHeightSmoothness = 0f;
            TerrainSlopeSmoothness = 0.1f;

            LockHeightScaleToWidthScale = true;
            RandomRotation = true;
            Occurence = 1f;
            Density = 128;

            MaskThreshold = 0.3f;

            this.IsEnabled = true;

            // sun
            FollowSun = false;
            InvertSunDirection = false;
            // FollowSunThreshold defaults to 0.75, while the sun options themselves start off.
            FollowSunThreshold = 0.75f;

            // mean sea level

            MeanSeaLevelType = MeanSeaLevelType.Unused;

            //mask
            MaskType = TextureType.Unused;
            MaskNoisemapResolution = 512;
            MaskNoiseScale = 8f;
            MaskNoiseSeed = 245123;
            MaskNoiseOctaves = 10;
            MaskNoiseDepth = 0f;

            //cavities
            CavityType = CavityType.None;
            CavitySteps = 5;
            CavityStepSize = 10f;
            CavityStrength = 1f;

            //coast
            CoastOffset = 0f;
        }

        #endregion Constructor

        #region TreeDescription duplication

        /// <summary>
        /// Returns a copy of this description. SubMeshes is not copied, so the copy keeps the empty
        /// list from the field initializer. The noise textures keep null as well.
        /// </summary>
        public TreeDescription Duplicate()
        {
            TreeDescription description = new TreeDescription();

            description.Prefab = this.Prefab;
            description.Color = this.Color;
            description.ColorRange = new FloatRange(this.ColorRange.Min, this.ColorRange.Max, this.ColorRange.MinValue, this.ColorRange.MaxValue);
            description.Density = this.Density;
            description.HeightScale = new FloatRange(this.HeightScale.Min, this.HeightScale.Max, this.HeightScale.MinValue, this.HeightScale.MaxValue);
            description.InvertMask = this.InvertMask;
            // The copy is always enabled, even when the source description is disabled.
            description.IsEnabled = true;
            description.LockHeightScaleToWidthScale = this.LockHeightScaleToWidthScale;
            description.Mask = this.Mask;
            description.MaskThreshold = this.MaskThreshold;
            description.Occurence = this.Occurence;
            description.Radius = this.Radius;
            description.RandomRotation = this.RandomRotation;
            description.Rotation = new FloatRange(this.Rotation.Min, this.Rotation.Max, this.Rotation.MinValue, this.Rotation.MaxValue);
            // Each range is rebuilt from its four values, so the copy holds its own FloatRange
            // instances.
            description.TerrainHeight = new FloatRange(this.TerrainHeight.Min, this.TerrainHeight.Max, this.TerrainHeight.MinValue, this.TerrainHeight.MaxValue);
            description.TerrainSlope = new FloatRange(this.TerrainSlope.Min, this.TerrainSlope.Max, this.TerrainSlope.MinValue, this.TerrainSlope.MaxValue);
            description.WidthScale = new FloatRange(this.WidthScale.Min, this.WidthScale.Max, this.WidthScale.MinValue, this.WidthScale.MaxValue);

            // sun

            description.FollowSun = this.FollowSun;
            description.InvertSunDirection = this.InvertSunDirection;
            description.FollowSunThreshold = this.FollowSunThreshold;

            // Mean - Sea - Level

            description.MeanSeaLevelType = this.MeanSeaLevelType;

            //mask
            description.MaskType = this.MaskType;
            description.MaskNoisemapResolution = this.MaskNoisemapResolution;
            description.MaskNoiseScale = this.MaskNoiseScale;
            description.MaskNoiseSeed = this.MaskNoiseSeed;
            description.MaskNoiseOctaves = this.MaskNoiseOctaves;
            description.MaskNoiseDepth = this.MaskNoiseDepth;

            //cavity
            description.CavityType = this.CavityType;
            description.CavitySteps = this.CavitySteps;
            description.CavityStepSize = this.CavityStepSize;
            description.CavityStrength = this.CavityStrength;

            // The smoothness values are copied after the other groups. Their position in the list
            // does not matter because each assignment is independent.
            description.TerrainHeightSmoothness = this.TerrainHeightSmoothness;
            description.TerrainSlopeSmoothness = this.TerrainSlopeSmoothness;

            //DISTRIBUTION

            description.EnableTextureDistribution = this.EnableTextureDistribution;
            description.SelectedTextureDistributionIndex = this.SelectedTextureDistributionIndex;

            //COAST

            description.CoastOffset = this.CoastOffset;

            // Any field not assigned above keeps the constructor's default.
            return description;
        }

        #endregion TreeDescription duplication
    }
}
