using UnityEngine;

namespace WorldCreatorEngine.Utilities
{
	/// <summary>
	/// Texts of the main window's tabs (WindowMain.MainStrings)
	/// </summary>
	public class Strings
	{
		/// <summary>
		/// These are const, so their text is copied into every assembly that uses them. Changing
		/// one needs those assemblies rebuilt before the new text shows.
		/// </summary>
		public const string UIDialogYes = "Yes";
		public const string UIDialogNo = "No";
		public const string UIObjectsRandomSeed = "Randomize Seed";
		public const string UIObjectsSeed = "Seed";
		public const string UIObjectsAdd = "Add Tree";
		public const string UIObjectsDuplicate = "Duplicate";
		public const string UIObjectsRemoveAll = "Remove All";
		public const string UIObjectsRemove = "Remove";
		public const string UIObjectsRemoveConfirm = "Removing all?";
		public const string UIObjectsRemoveSubTreesConfirm = "Removing all sub trees?";
		public const string UIObjectsIsEnabled = "Enabled";
		/// <summary>
		/// The Settings and Positioning texts each appear under two names. Changing one constant
		/// alters only the labels drawn from it.
		/// </summary>
		public const string UIObjectsSettingsMessage = "Settings";
		public const string UIObjectsSettings = "Settings";
		public const string UIObjectsPositioningMessage = "Positioning";
		public const string UIObjectsColorMapFilter = "Positioning";
		public const string UIObjectsEnableTextureDistribution = "Texture Distribution";
		public const string UIObjectsMaskType = "Mask Type";
		public const string UIObjectsMask = "Mask";
		public const string UIObjectsMaskTextureChanged = "Texture has been made readable automatically, you can prevent this by setting the Read/Write flag in the texture settings.";
		public const string UIObjectsMaskNoisemapResolution = "Noisemap Resolution";
		public const string UIObjectsMaskNoiseScale = "Noise Scale";
		public const string UIObjectsMaskNoiseSeed = "Noise Seed";
		public const string UIObjectsMaskNoiseOctaves = "Noise Octaves";
		public const string UIObjectsMaskNoiseDepth = "Noise Depth";
		public const string UIObjectsInvert = "Invert Mask";
		public const string UIObjectsMaskThreshold = "Mask Threshold";
		public const string UIObjectsFilterMeanSeaLevel = "Mean Sea Level Type";
		public const string UIObjectsFilterMeanSeaLevelOffset = "Mean Sea Level Offset";
		public const string UIObjectsFilterTerrainHeight = "Terrain Height";
		public const string UIObjectsFilterTerrainSmoothness = "Terrain Height Smoothness";
		public const string UIObjectsSunMissingMessage = "You need to set a sun transform when sun follow is enabled otherwise this will be ignored.";
		public const string UIObjectsUseSunDirection = "Follow Sun";
		public const string UIObjectsFilterInvertSunDirection = "Invert Sun";
		public const string UIObjectsThreshold = "Threshold";
		public const string UIObjectsFilterTerrainSlope = "Terrain Slope";
		public const string UIObjectsTerrainSlopeSmoothness = "Terrain Slope Smoothness";
		public const string UIObjectsFilterCavityType = "Cavity Type";
		public const string UIObjectsCavityFilterCavitySteps = "Cavity Steps";
		public const string UIObjectsCavityFilterCavityStepSize = "Cavity Step Size";
		public const string UIObjectsCavityFilterCavityStrength = "Cavity Strength";
		public const string UIObjectsChance = "Occurence";
		public const string UIObjectsDensity = "Density";
		public const string UIObjectsSubTreesMessage = "Sub Trees";
		public const string UIObjectsWarning = "Sub trees are placed around each tree of this kind and may overlap other objects.";
		public const string UIObjectsSubTrees = "Sub Trees";
		public const string UIObjectsSubTreesPrefab = "Prefab";
		public const string UIObjectsSubHeightOffset = "Height Offset";
		public const string UIObjectsLockHeightScale = "Lock HS to WS";
		public const string UIObjectsHeightScale = "Height Scale";
		public const string UIObjectsWidthScale = "Width Scale";
		public const string UIObjectsSubTreesOffset = "Offset";
		public const string UIObjectsSubTreesChange = "Chance";
		public const string UIObjectsSubTreesCount = "Count";
		public const string UIObjectsPrefab = "Prefab";
		public const string UIObjectsColor = "Color";
		public const string UIObjectsColorRange = "Color Range";
		public const string UIObjectsRandomRotation = "Random Rotation";
		public const string UIObjectsRotation = "Rotation";
		public const string UIObjectsRadius = "Radius";

		/// <summary>
		/// This is a method rather than a const, so the text is read at run time and is not copied
		/// into callers.
		/// </summary>
		public static string WarningBetaSoftware()
		{
			return "The objects generation is beta software: save your project before you generate.";
		}
	}

	/// <summary>
	/// Styles of the editor's controls
	/// </summary>
	public static class PlatformHelper
	{
		public static class EditorGUI
		{
			/// <summary>
			/// Each read builds a new style from the current GUI skin's style of that name. Changes
			/// to the returned style don't persist, and it should be read inside OnGUI, where
			/// GUI.skin is available.
			/// </summary>
			public static GUIStyle StyleLabelFoldout { get { return new GUIStyle("label"); } }
			public static GUIStyle StyleSelectionGrid { get { return new GUIStyle("button"); } }
		}
	}
}

namespace WorldCreatorEngine
{
	/// <summary>
	/// Names of the objects that World Creator makes in the scene
	/// </summary>
	public static class WorldCreatorMenu
	{
		public const string SubMeshesContainerString = "terrain_trees";
		public const string MeshesContainerString = "Meshes";
		public const string MeshesContainerStringPostfix = "_";
	}

	/// <summary>
	/// The folder inside Assets/WorldCreator/ that holds the terrains' assets and project files
	/// </summary>
	public static class Resource
	{
		/// <summary>
		/// Ends in a slash so a name can be appended directly, e.g. "Terrains/" + "Island" gives
		/// "Terrains/Island".
		/// </summary>
		public const string ResourceFolder = "Terrains/";
	}
}
