using UnityEngine;

namespace WorldCreatorEngine.Data
{
	/// <summary>
	/// Labels of the detail meshes tab (the same texts as the other objects tabs)
	/// </summary>
	public static class Labels
	{
		/// <summary>
		/// These are const, so their text is compiled into every assembly that uses them, and
		/// changing a label means rebuilding those callers.
		/// </summary>
		public const string LABEL_RANDOM_SEED = "Randomize Seed";
		public const string LABEL_SEED = "Seed";
		public const string LABEL_ADD_DETAIL_MESH = "Add Detail Mesh";
		public const string LABEL_DETAIL_MESH_IS_ENABLED = "Enabled";
		public const string LABEL_DETAIL_MESH = "Main";
		public const string LABEL_PREFAB = "Prefab";
		public const string LABEL_BILLBOARD = "Billboard";
		public const string LABEL_COLOR_HEALTHY = "Color Healthy";
		public const string LABEL_COLOR_DRY = "Color Dry";
		/// <summary>
		/// The text is abbreviated, and the constant name spells out which two scales are locked.
		/// </summary>
		public const string LABEL_LOCK_HEIGHT_SCALE_TO_WIDTH_SCALE = "Lock HS to WS";
		public const string LABEL_HEIGHT_SCALE = "Height Scale";
		public const string LABEL_WIDTH_SCALE = "Width Scale";
		public const string LABEL_SPAWN = "Positioning";
		public const string LABEL_TEXTURE_DISTRIBUTION = "Texture Distribution";
		public const string LABEL_MASK = "Mask Type";
		public const string LABEL_TEXTURE = "Mask";
		public const string LABEL_NOISEMAP_RESOLUTION = "Noisemap Resolution";
		public const string LABEL_SCALE = "Noise Scale";
		public const string LABEL_OCTAVES = "Noise Octaves";
		public const string LABEL_DEPTH = "Noise Depth";
		public const string LABEL_MASK_INVERT = "Invert Mask";
		public const string LABEL_MASK_THRESHOLD = "Mask Threshold";
		public const string LABEL_MEAN_SEA_LEVEL_TYPE = "Mean Sea Level Type";
		public const string LABEL_COAST_OFFSET = "Mean Sea Level Offset";
		public const string LABEL_TERRAIN_HEIGHT = "Terrain Height";
		public const string LABEL_TERRAIN_HEIGHT_SMOOTHNESS = "Terrain Height Smoothness";
		public const string LABEL_FOLLOW_SUN = "Follow Sun";
		public const string LABEL_INVERT_SUN_DIRECTION = "Invert Sun";
		public const string LABEL_SUN_THRESHOLD = "Follow Sun Soothness";
		public const string LABEL_TERRAIN_SLOPE = "Terrain Slope";
		public const string LABEL_TERRAIN_SLOPE_SMOOTHNESS = "Terrain Slope Smoothness";
		public const string LABEL_CAVITY_TYPE = "Cavity Type";
		public const string LABEL_CAVITY_STEPS = "Cavity Steps";
		public const string LABEL_CAVITY_STEP_SIZE = "Cavity Step Size";
		public const string LABEL_CAVITY_STRENGTH = "Cavity Strength";
		public const string LABEL_NOISE_SPREAD = "Noise Spread";
		public const string LABEL_OCCURENCE = "Occurence";
	}

	/// <summary>
	/// Info and prompt texts that sit alongside the labels above.
	/// </summary>
	public static class Messages
	{
		public const string MESSAGE_OBJECTS_INFO = "Detail meshes are drawn by the terrain's detail system: keep them small, such as rocks and plants.";
		/// <summary>
		/// These two reuse the texts of LABEL_DETAIL_MESH and LABEL_SPAWN.
		/// </summary>
		public const string MESSAGE_OBJECTS_DETAIL_MESH_INFO = "Main";
		public const string MESSAGE_OBJECTS_SPAWN_INFO = "Positioning";
		public const string MESSAGE_OBJECTS_SUN_MISSING = "You need to set a sun transform when sun follow is enabled otherwise this will be ignored.";
		public const string MESSAGE_OBJECTS_MASK_IMPORT = "Texture has been made readable automatically, you can prevent this by setting the Read/Write flag in the texture settings.";
		public const string MESSAGE_OBJECTS_CLEAR = "Removing all?";
	}

	/// <summary>
	/// Button captions are kept apart from labels, so the same word can differ between a button and
	/// a field.
	/// </summary>
	public static class Buttons
	{
		public const string BUTTON_ADD = "Duplicate";
		public const string BUTTON_REMOVE = "Remove";
		public const string BUTTON_CLEAR = "Remove All";
		public const string BUTTON_YES = "Yes";
		public const string BUTTON_NO = "No";
	}

	public static class ControlNames
	{
		/// <summary>
		/// The value is a control name rather than display text, so it can change without any
		/// visible change.
		/// </summary>
		public const string CONTROL_NAME_DETAIL_MESH_SELECTED = "AddDetailMesh";
	}

	public static class StyleGroup
	{
		/// <summary>
		/// A new GUIStyle is built on every access, so edits to one returned style never carry over
		/// to the next call.
		/// </summary>
		public static GUIStyle StyleFoldout { get { return new GUIStyle("box"); } }
	}
}
