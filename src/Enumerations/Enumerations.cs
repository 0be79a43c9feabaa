using System;

namespace WorldCreatorEngine.Enumerations
{
	/// <summary>
	/// Enum CavityType.
	/// </summary>
	public enum CavityType
	{
		None = 0,
		Convex = 1,
		Concave = 2,
	}

	/// <summary>
	/// Enum ControlmapResolutionType.
	/// </summary>
	public enum ControlmapResolutionType
	{
		/// <summary>
		/// The names follow 16 &lt;&lt; value; for example, Resolution_256 = 4 gives 16 &lt;&lt; 4
		/// = 256. A new entry keeps that pattern only if it takes the next number.
		/// </summary>
		Resolution_16 = 0,
		Resolution_32 = 1,
		Resolution_64 = 2,
		Resolution_128 = 3,
		Resolution_256 = 4,
		Resolution_512 = 5,
		Resolution_1024 = 6,
		Resolution_2048 = 7,
	}

	/// <summary>
	/// Enum DetailmapResolutionType.
	/// </summary>
	public enum DetailmapResolutionType
	{
		/// <summary>
		/// The sizes follow the same rule as ControlmapResolutionType, 16 &lt;&lt; value, so the
		/// two enums agree entry for entry.
		/// </summary>
		Resolution_16 = 0,
		Resolution_32 = 1,
		Resolution_64 = 2,
		Resolution_128 = 3,
		Resolution_256 = 4,
		Resolution_512 = 5,
		Resolution_1024 = 6,
		Resolution_2048 = 7,
	}

	/// <summary>
	/// Enum FilterType.
	/// </summary>
	public enum FilterType
	{
		Standard = 0,
		Erosion = 1,
		Sedimentation = 2,
		Fancy = 3,
	}

	/// <summary>
	/// Enum GeneratorType.
	/// </summary>
	[Flags]
	public enum GeneratorType
	{
		/// <summary>
		/// Each member is its own bit so members can be combined. All is 0x3F; a new member needs
		/// the next free bit, 0x40, and must also be added to All.
		/// </summary>
		None = 0x0,
		Terrain = 0x1,
		Texturing = 0x2,
		Trees = 0x4,
		Details = 0x8,
		DetailMeshes = 0x10,
		Meshes = 0x20,
		All = Terrain | Texturing | Trees | Details | DetailMeshes | Meshes,
	}

	/// <summary>
	/// Enum HeightmapResolutionTypeProfessional.
	/// </summary>
	public enum HeightmapResolutionTypeProfessional
	{
		/// <summary>
		/// The names follow 64 &lt;&lt; value; for example, Resolution_4096 = 6 gives 64 &lt;&lt; 6
		/// = 4096. The numbers match HeightmapResolutionTypeStandard for every shared size, and
		/// only 8192 = 7 is extra.
		/// </summary>
		Resolution_64 = 0,
		Resolution_128 = 1,
		Resolution_256 = 2,
		Resolution_512 = 3,
		Resolution_1024 = 4,
		Resolution_2048 = 5,
		Resolution_4096 = 6,
		Resolution_8192 = 7,
	}

	/// <summary>
	/// Enum HeightmapResolutionTypeStandard.
	/// </summary>
	public enum HeightmapResolutionTypeStandard
	{
		Resolution_64 = 0,
		Resolution_128 = 1,
		Resolution_256 = 2,
		Resolution_512 = 3,
		Resolution_1024 = 4,
		Resolution_2048 = 5,
		Resolution_4096 = 6,
	}

	/// <summary>
	/// Enum ImageFormat.
	/// </summary>
	public enum ImageFormat
	{
		PNG = 0,
		JPEG = 1,
	}

	/// <summary>
	/// Enum InputTerrainOperationType.
	/// </summary>
	public enum InputTerrainOperationType
	{
		Addition = 0,
		Subtraction = 1,
		InverseSubtraction = 2,
		Average = 3,
		Difference = 4,
	}

	/// <summary>
	/// Enum InputTerrainType.
	/// </summary>
	public enum InputTerrainType
	{
		UnityTerrain = 0,
		Texture = 1,
	}

	/// <summary>
	/// Enum MaterialType.
	/// </summary>
	public enum MaterialType
	{
		BuiltInStandard = 0,
		BuiltInLegacyDiffuse = 1,
		BuiltInLegacySpecular = 2,
		Gradient = 3,
		ReliefTerrainPack = 4,
		Custom = 5,
	}

	/// <summary>
	/// Enum MeanSeaLevelType.
	/// </summary>
	public enum MeanSeaLevelType
	{
		Unused = 0,
		Below = 1,
		Above = 2,
		Below_Locked = 3,
		Above_Locked = 4,
	}

	/// <summary>
	/// Enum NoisemapResolution.
	/// </summary>
	public enum NoisemapResolution
	{
		/// <summary>
		/// The sizes follow 64 &lt;&lt; value; for example, Resolution_1024 = 4 gives 64 &lt;&lt;
		/// 4.
		/// </summary>
		Resolution_64 = 0,
		Resolution_128 = 1,
		Resolution_256 = 2,
		Resolution_512 = 3,
		Resolution_1024 = 4,
	}

	/// <summary>
	/// Enum ProcessorType.
	/// </summary>
	public enum ProcessorType
	{
		CPU = 0,
		GPU = 1,
	}

	/// <summary>
	/// Enum TextureType.
	/// </summary>
	public enum TextureType
	{
		Unused = 0,
		Static = 1,
		Dynamic = 2,
	}
}
