/*
 * Global static settings: the main window reference, resolution limits, terrain size, an edition
 * flag, and constant progress-dialog strings. The static constructor sets the resolution limits
 * and the edition flag once, on first use of the class.
 */
using WorldCreatorEngine.Editor;

namespace WorldCreatorEngine
{
	public static class WorldCreator
	{
		#region Fields (8) 

		/// <summary>
		/// Read by UIHelper.MessageGUI for the ShowInformation setting, so it must be assigned
		/// before any unforced info message draws.
		/// </summary>
		public static WindowMain Window;

		// Constants
		public static int MaxHeightmapResolution;
		public static int MaxControlmapResolution;
		public static int MaxDetailmapResolution;

		/// <summary>
		/// Not set in the static constructor, so both read 0 until other code assigns them.
		/// </summary>
		public static float UnityTerrainWidth;
		public static float UnityTerrainHeight;

		public static bool IsProfessionalVersion;
		public static string InvoiceID;

		// The licensing server that checks invoice IDs
		public static string LicensingServer = "http://licensing.example/";

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// 8192 matches the largest HeightmapResolutionTypeProfessional entry, and 2048 the largest
		/// control map and detail map entries.
		/// </summary>
		static WorldCreator()
		{
			MaxHeightmapResolution = 8192;
			IsProfessionalVersion = true;
			MaxControlmapResolution = 2048;
			MaxDetailmapResolution = 2048;
		}

		#endregion Constructors 

		public static class Localization
		{
			public static class ObjectsGenerator
			{
				public const string VegetationTreesProgressTitle = "World Creator - Objects";
				public const string VegetationTreesProgressDesc = "Placing trees...";
				public const string VegetationDetailsProgressDesc = "Placing details...";
				public const string VegetationDetailMeshesProgressDesc = "Placing detail meshes...";
				public const string VegetationMeshesProgressDesc = "Placing meshes...";
				public const string VegetationSubMeshesProgressDesc = "Placing sub trees...";
			}
		}

		public static class Lookup
		{
			public const string ProcessTexturingStart = "World Creator - Texturing";
			public const string ProcessTexturingProgress = "Generating splat maps...";
		}
	}
}
