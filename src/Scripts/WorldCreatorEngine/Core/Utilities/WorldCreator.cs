using WorldCreatorEngine.Editor;

namespace WorldCreatorEngine
{
	public static class WorldCreator
	{
		#region Fields (8) 

		public static WindowMain Window;

		// Constants
		public static int MaxHeightmapResolution;
		public static int MaxControlmapResolution;
		public static int MaxDetailmapResolution;

		public static float UnityTerrainWidth;
		public static float UnityTerrainHeight;

		public static bool IsProfessionalVersion;
		public static string InvoiceID;

		#endregion Fields 

		#region Constructors (1) 

		static WorldCreator()
		{
			MaxHeightmapResolution = 8192;
			IsProfessionalVersion = true;
			MaxControlmapResolution = 2048;
			MaxDetailmapResolution = 2048;
		}

		#endregion Constructors 
	}
}
