/*
 * Inspector for WorldCreatorReference: on enable it loads an icon embedded in this assembly and
 * assigns it to the target by reflection, while the inspector only shows the stored path and
 * filename.
 */
using System.IO;
using System.Reflection;

using UnityEditor;
using UnityEngine;

namespace WorldCreatorEngine.Utilities
{
	[CustomEditor(typeof(WorldCreatorReference))]
	public class WorldCreatorReferenceEditor : UnityEditor.Editor
	{
		#region Fields (1) 

		private Texture2D hierarchyIcon;

		#endregion Fields 

		#region Methods (3) 

		// Public Methods (2) 

		public void OnEnable()
		{
			var script = (WorldCreatorReference)target;

			// Cached per editor instance; if loading fails the field stays null, so the next
			// OnEnable tries again.
			if (hierarchyIcon == null)
			{
				hierarchyIcon = GetEmbeddedImage(Assembly.GetExecutingAssembly(), GetType(), "Hierarchy.png");

				if (hierarchyIcon != null)
				{
					// SetIconForObject is non-public in EditorGUIUtility, so it is reached by
					// reflection with static, non-public invoke flags.
					typeof(EditorGUIUtility).InvokeMember("SetIconForObject", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, null, new object[]
					{
						script, 
						hierarchyIcon
					});
				}
			}
		}

		public override void OnInspectorGUI()
		{
			var script = (WorldCreatorReference)target;

			// Description
			var desc = "<color=#" + UIHelper.RichTextDescriptionColor + ">An asset that is stored in the Assets-folder can be referenced by this script.</color>";

			GUILayout.Box(desc, new GUIStyle(GUI.skin.box) { richText = true }, GUILayout.ExpandWidth(true));

			// Path
			GUILayout.BeginVertical("box");
			GUILayout.Label("Path");
			GUILayout.Label(script.Path);
			GUILayout.EndVertical();

			// Filename
			GUILayout.BeginVertical("box");
			GUILayout.Label("Filename");
			GUILayout.Label(script.Filename);
			GUILayout.EndVertical();
		}

		// Protected Methods (1) 

		protected Texture2D GetEmbeddedImage(Assembly assembly, System.Type type, string name)
		{
			// The name joins the type's namespace and the icon folder, e.g.
			// WorldCreatorEngine.Utilities.Resources.Icons.Hierarchy.png here; a missing resource
			// gives a null stream and a null result.
			using (var loadedImage = assembly.GetManifestResourceStream(type.Namespace + ".Resources.Icons." + name))
			{
				if (loadedImage != null)
				{
					// The 2x2 size is a placeholder that LoadImage replaces with the decoded
					// image's size.
					var texture = new Texture2D(2, 2);

					var buffer = new byte[loadedImage.Length];
					loadedImage.Read(buffer, 0, (int)loadedImage.Length);

					texture.LoadImage(buffer);
					return texture;
				}
			}

			return null;
		}

		#endregion Methods 
	}
}
