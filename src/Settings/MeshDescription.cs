/*
 * Holds the serializable settings for one mesh entry: the prefab, a height offset and radius,
 * terrain height and slope ranges, width and height scale ranges, and per-axis rotation ranges
 * with a random flag. It also carries masks, noise masks, cavity and sea-level modes, sun
 * following and a coast offset. The constructor fills the defaults, and Duplicate copies them
 * field by field into a new instance, so both have to be updated together when a field is added.
 */
using System;
using UnityEngine;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Utilities;

namespace WorldCreatorEngine.Settings
{
    [Serializable]
    public sealed class MeshDescription
    {
        /// <summary>
        /// These assignments override the field initializers, which run before the constructor
        /// body. Radius is not set here and starts at 0.
        /// </summary>
        public MeshDescription()
        {
            TerrainHeight = new FloatRange(0.0f, 1.0f, 0.0f, 1.0f);
            HeightScale = new FloatRange(0.1f, 10.0f, 0.9f, 1.1f);
            WidthScale = new FloatRange(0.1f, 10.0f, 0.9f, 1.1f);
            TerrainSlope = new FloatRange(0.0f, 90.0f, 0.0f, 90.0f);
            // FloatRange takes the outer bounds first and then the selected low and high values.
            RotationX = new FloatRange(0.0f, 360.0f, 0.0f, 0.0f);
            // Y selects 45 to 315 within the 0 to 360 bounds, a span 270 wide, while the X and Z
            // spans stay at 0.
            RotationY = new FloatRange(0.0f, 360.0f, 45.0f, 315.0f);
            RotationZ = new FloatRange(0.0f, 360.0f, 0f, 0.0f);

            TerrainHeightSmoothness = 0;
            TerrainSlopeSmoothness = 0.1f;
            HeightOffset = 0.0f;
            LockHeightScaleToWidthScale = true;
            IsRotationRandom = true;
            Occurence = 1.0f;
            InvertMask = false;
            MaskThreshold = 0.3f;
            IsEnabled = true;
            FollowSun = false;
            InvertSunDirection = false;
            FollowSunThreshold = 0.75f;

            MeanSeaLevelType = MeanSeaLevelType.Unused;

            MaskType = TextureType.Unused;
            MaskNoisemapResolution = 512;
            MaskNoiseScale = 8;
            MaskNoiseSeed = 245123;
            MaskNoiseOctaves = 10;
            MaskNoiseDepth = 0.0f;

            CavityType = CavityType.None;
            CavitySteps = 5;
            CavityStepSize = 10;
            CavityStrength = 1.0f;

            CoastOffset = 0;
        }

        public float HeightOffset;
        public FloatRange HeightScale;
        public bool IsRotationRandom = true;
        public bool LockHeightScaleToWidthScale = true;
        public bool InvertMask;
        /// <summary>
        /// This field, the noise textures and the texture-distribution fields get their defaults
        /// only here at declaration; the constructor leaves them alone.
        /// </summary>
        public Texture2D Mask = null;
        public float MaskThreshold = 0.3f;
        public GameObject Prefab;
        public float Occurence = 1.0f;
        public FloatRange RotationX;
        public FloatRange RotationY;
        public FloatRange RotationZ;
        public FloatRange TerrainHeight;
        public float TerrainHeightSmoothness = 0;
        public FloatRange TerrainSlope;
        public float TerrainSlopeSmoothness = 0.1f;
        public FloatRange WidthScale;
        /// <summary>
        /// Radius has no initializer and is not set by the constructor, so it starts at 0 until
        /// something assigns it.
        /// </summary>
        public float Radius;
        public bool IsEnabled = true;
        public bool FollowSun = false;
        public bool InvertSunDirection = false;
        public float FollowSunThreshold = 0.75f;
        public MeanSeaLevelType MeanSeaLevelType = MeanSeaLevelType.Unused;
        public TextureType MaskType = TextureType.Unused;
        public float MaskNoiseScale = 8;
        public int MaskNoiseSeed = 245123;
        public int MaskNoiseOctaves = 10;
        public float MaskNoiseDepth = 0.0f;
        public int MaskNoisemapResolution = 512;
        /// <summary>
        /// Duplicate copies neither this field nor NoiseRenderTextureMask, so a copy starts with
        /// both null.
        /// </summary>
        public Texture2D NoiseTextureMask = null;
        public RenderTexture NoiseRenderTextureMask = null;
        public CavityType CavityType = CavityType.None;
        public int CavitySteps = 5;
        public float CavityStepSize = 10;
        public float CavityStrength = 1.0f;
        public bool EnableTextureDistribution = false;
        public int SelectedTextureDistributionIndex = 0;
        public float CoastOffset = 0;

        /// <summary>
        /// Prefab and Mask are shared by reference and plain values are copied. All seven
        /// FloatRange fields, including the three rotations, are rebuilt from Min, Max, MinValue
        /// and MaxValue, so the copy has its own ranges.
        /// </summary>
        public MeshDescription Duplicate()
        {
            var mesh = new MeshDescription();

            mesh.Prefab = Prefab;
            mesh.HeightOffset = HeightOffset;
            mesh.HeightScale = new FloatRange(HeightScale.Min, HeightScale.Max, HeightScale.MinValue,
                HeightScale.MaxValue);
            mesh.InvertMask = InvertMask;
            // IsEnabled is forced to true instead of being taken from the source.
            mesh.IsEnabled = true;
            mesh.LockHeightScaleToWidthScale = LockHeightScaleToWidthScale;
            mesh.Mask = Mask;
            mesh.MaskThreshold = MaskThreshold;
            mesh.Occurence = Occurence;
            // Radius is carried over here even though the constructor never sets it.
            mesh.Radius = Radius;
            mesh.IsRotationRandom = IsRotationRandom;
            mesh.RotationX = new FloatRange(RotationX.Min, RotationX.Max, RotationX.MinValue, RotationX.MaxValue);
            mesh.RotationY = new FloatRange(RotationY.Min, RotationY.Max, RotationY.MinValue, RotationY.MaxValue);
            mesh.RotationZ = new FloatRange(RotationZ.Min, RotationZ.Max, RotationZ.MinValue, RotationZ.MaxValue);
            mesh.TerrainHeight = new FloatRange(TerrainHeight.Min, TerrainHeight.Max, TerrainHeight.MinValue,
                TerrainHeight.MaxValue);
            mesh.TerrainSlope = new FloatRange(TerrainSlope.Min, TerrainSlope.Max, TerrainSlope.MinValue,
                TerrainSlope.MaxValue);
            mesh.WidthScale = new FloatRange(WidthScale.Min, WidthScale.Max, WidthScale.MinValue, WidthScale.MaxValue);
            mesh.FollowSun = FollowSun;
            mesh.InvertSunDirection = InvertSunDirection;
            mesh.FollowSunThreshold = FollowSunThreshold;
            mesh.MeanSeaLevelType = MeanSeaLevelType;
            mesh.MaskType = MaskType;
            mesh.MaskNoisemapResolution = MaskNoisemapResolution;
            mesh.MaskNoiseScale = MaskNoiseScale;
            mesh.MaskNoiseSeed = MaskNoiseSeed;
            mesh.MaskNoiseOctaves = MaskNoiseOctaves;
            mesh.MaskNoiseDepth = MaskNoiseDepth;
            mesh.CavityType = CavityType;
            mesh.CavitySteps = CavitySteps;
            mesh.CavityStepSize = CavityStepSize;
            mesh.CavityStrength = CavityStrength;

            mesh.TerrainHeightSmoothness = TerrainHeightSmoothness;
            mesh.TerrainSlopeSmoothness = TerrainSlopeSmoothness;

            mesh.EnableTextureDistribution = EnableTextureDistribution;
            mesh.SelectedTextureDistributionIndex = SelectedTextureDistributionIndex;

            mesh.CoastOffset = CoastOffset;

            return mesh;
        }
    }
}
