/*
 * Serializable settings record with no logic of its own, grouping the inputs for one heatmap:
 * source and mask textures, sea-level mode, height and slope ranges with their smoothness,
 * sun-facing options, cavity settings and a distribution-texture choice.
 */
using System;

using UnityEngine;

using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Utilities;

namespace WorldCreatorEngine.Settings
{
	[Serializable]
	public sealed class HeatmapDescription
	{
		#region Fields (23)
		public UnityEngine.Texture2D HeightMap;
		public Texture2D Mask;

		public bool InvertMask;
		public float MaskThreshold;

		public MeanSeaLevelType MeanSeaLevelType;
		public float MeanSeaLevel;

		public Texture2D HeightNoise;
		public FloatRange TerrainHeight;

		public float HeightNoiseFactor;
		public float TerrainHeightSmoothness;

		public FloatRange TerrainSlope;
		public float TerrainSlopeSmoothness;

		public bool FollowSun;
		public float FollowSunSmoothness;

		public Vector3 SunDirection;
		public bool InvertSunDirection;

		public float WeightMultiplicator;

		/// <summary>
		/// Held as an int rather than the CavityType enum, so whoever reads it does the conversion.
		/// </summary>
		public int CavityType;
		public int CavitySteps;
		public float CavityStepSize;
		public float CavityStrength;

		public bool DistributionTextureEnabled;
		public int DistributionTextureIndex;
		#endregion Fields 
	}
}
