/*
 * Holds the serializable settings for one detail layer: its texture, its healthy and dry tints,
 * the allowed terrain height and slope ranges, and its width and height scale ranges. It also
 * carries mask and noise-mask options, cavity options, a sea-level mode, sun following and a coast
 * offset. The constructor sets the defaults, and Duplicate builds a copy field by field, so a
 * newly added field has to be assigned in both places to survive duplication.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Utilities;

namespace WorldCreatorEngine.Settings
{
    [Serializable]
    public sealed class DetailDescription
    {
        /// <summary>
        /// These values repeat the field initializers. The constructor body runs after the
        /// initializers, so the values here win, and a default changed only at a field declaration
        /// has no effect for fields that are also set here.
        /// </summary>
        public DetailDescription()
        {
            ColorHealthy = Color.white;
            ColorDry = Color.gray;
            // FloatRange takes the outer bounds first and then the selected span, matching the
            // Min, Max, MinValue, MaxValue order that Duplicate passes. Here the full height range
            // from 0 to 1 is selected.
            TerrainHeight = new FloatRange(0.0f, 1.0f, 0.0f, 1.0f);
            // The bounds are 0.1 to 10 with 0.9 to 1.1 selected, so the default selected span
            // stays within ten percent of 1.
            HeightScale = new FloatRange(0.1f, 10.0f, 0.9f, 1.1f);
            WidthScale = new FloatRange(0.1f, 10.0f, 0.9f, 1.1f);
            TerrainSlope = new FloatRange(0.0f, 90.0f, 0.0f, 90.0f);
            TerrainHeightSmoothness = 0.0f;
            TerrainSlopeSmoothness = 0.1f;
            LockHeightScaleToWidthScale = true;
            Billboard = false;
            Occurence = 15.0f;
            NoiseSpread = 0.1f;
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

        public Color ColorDry;
        public Color ColorHealthy;
        public FloatRange HeightScale;
        public bool Billboard = false;
        public bool LockHeightScaleToWidthScale = true;
        public bool InvertMask;
        /// <summary>
        /// This field, like the noise textures and the texture-distribution fields, gets its
        /// default only from its initializer; the constructor leaves them at null, false or zero.
        /// </summary>
        public Texture2D Mask = null;
        public float MaskThreshold = 0.3f;
        public float NoiseSpread = 0.1f;
        public float Occurence = 15.0f;
        public FloatRange TerrainHeight;
        public float TerrainHeightSmoothness = 0;
        public FloatRange TerrainSlope;
        public float TerrainSlopeSmoothness = 0.1f;
        public Texture Texture;
        public FloatRange WidthScale;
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
        /// Duplicate does not copy this field or NoiseRenderTextureMask, so a duplicate starts with
        /// both noise mask textures null.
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
        /// The copy shares Unity object references such as Texture and Mask with the source, and
        /// Color values are copied. Each FloatRange is rebuilt from its four members, so the copy
        /// gets its own range.
        /// </summary>
        public DetailDescription Duplicate()
        {
            var detail = new DetailDescription();

            detail.Texture = Texture;

            detail.ColorDry = ColorDry;
            detail.ColorHealthy = ColorHealthy;
            detail.HeightScale = new FloatRange(HeightScale.Min, HeightScale.Max, HeightScale.MinValue,
                HeightScale.MaxValue);
            detail.InvertMask = InvertMask;
            // The copy is always enabled, whatever the source's IsEnabled value is.
            detail.IsEnabled = true;
            detail.LockHeightScaleToWidthScale = LockHeightScaleToWidthScale;
            detail.Mask = Mask;
            detail.MaskThreshold = MaskThreshold;
            detail.Occurence = Occurence;
            detail.Billboard = Billboard;
            detail.NoiseSpread = NoiseSpread;
            detail.TerrainHeight = new FloatRange(TerrainHeight.Min, TerrainHeight.Max, TerrainHeight.MinValue,
                TerrainHeight.MaxValue);
            detail.TerrainSlope = new FloatRange(TerrainSlope.Min, TerrainSlope.Max, TerrainSlope.MinValue,
                TerrainSlope.MaxValue);
            detail.WidthScale = new FloatRange(WidthScale.Min, WidthScale.Max, WidthScale.MinValue, WidthScale.MaxValue);
            detail.FollowSun = FollowSun;
            detail.InvertSunDirection = InvertSunDirection;
            detail.FollowSunThreshold = FollowSunThreshold;

            detail.MeanSeaLevelType = MeanSeaLevelType;
            detail.MaskType = MaskType;
            detail.MaskNoisemapResolution = MaskNoisemapResolution;
            detail.MaskNoiseScale = MaskNoiseScale;
            detail.MaskNoiseSeed = MaskNoiseSeed;
            detail.MaskNoiseOctaves = MaskNoiseOctaves;
            detail.MaskNoiseDepth = MaskNoiseDepth;
            detail.CavityType = CavityType;
            detail.CavitySteps = CavitySteps;
            detail.CavityStepSize = CavityStepSize;
            detail.CavityStrength = CavityStrength;

            detail.TerrainHeightSmoothness = TerrainHeightSmoothness;
            detail.TerrainSlopeSmoothness = TerrainSlopeSmoothness;

            detail.EnableTextureDistribution = EnableTextureDistribution;
            detail.SelectedTextureDistributionIndex = SelectedTextureDistributionIndex;

            detail.CoastOffset = CoastOffset;

            return detail;
        }
    }
}
