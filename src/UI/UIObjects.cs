/*
 * Draws the objects section of an editor window as a scrollable panel whose toolbar picks one of
 * four tabs: trees, details, meshes or detail meshes. A shared description object keeps the scroll
 * position and the selected tab index between draws. The constructor creates a description part
 * and a setting part for each tab, and all of them are serialized with the class. A helper copies
 * the selected terrain's splat textures into the texturing settings when the relief terrain pack
 * material is active.
 */
using System;
using UnityEngine;
using UnityEditor;
using WorldCreatorEngine.Editor;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Utilities;

namespace WorldCreatorEngine.UI
{
	/// <summary>
	/// Handles the objects settings
	/// </summary>
	[Serializable]
	public sealed partial class UIObjects
	{
		#region Fields (9)

		/// <summary>
		/// Holds the toolbar items plus the scroll position and tab index that Draw reads and
		/// writes back on every pass.
		/// </summary>
		[SerializeField]
		UIObjectsDescription description = new UIObjectsDescription();
		[SerializeField]
		private UIObjectsDescriptionDetailMeshes descriptionDetailMeshes;
		[SerializeField]
		private UIObjectsDescriptionDetails descriptionDetails;
		[SerializeField]
		private UIObjectsDescriptionMeshes descriptionMeshes;
		[SerializeField]
		private UIObjectsDescriptionTrees descriptionTrees;
		[SerializeField]
		private UIObjectsSettingDetailMeshes settingDetailMeshes;
		[SerializeField]
		private UIObjectsSettingDetails settingDetails;
		[SerializeField]
		private UIObjectsSettingMeshes settingMeshes;
		[SerializeField]
		private UIObjectsSettingTrees settingTrees;

		/// <summary>
		/// Both properties read the static window on each access, so WorldCreator.Window must
		/// already be set when they are used.
		/// </summary>
		private static UIGeneral UIGeneral { get { return WorldCreator.Window.UIGeneral; } }
		private static UITexturing UITexturing { get { return WorldCreator.Window.UITexturing; } }

		#endregion Fields

		#region Constructors (1)

		/// <summary>
		/// Handle the creation of UI parts
		/// </summary>
		public UIObjects()
		{
			descriptionDetailMeshes = new UIObjectsDescriptionDetailMeshes();
			descriptionDetails = new UIObjectsDescriptionDetails();
			descriptionMeshes = new UIObjectsDescriptionMeshes();
			descriptionTrees = new UIObjectsDescriptionTrees();

			settingDetailMeshes = new UIObjectsSettingDetailMeshes();
			settingDetails = new UIObjectsSettingDetails();
			settingMeshes = new UIObjectsSettingMeshes();
			settingTrees = new UIObjectsSettingTrees();
		}

		#endregion Constructors

		#region Properties (5)

		/// <summary>
		/// Returns the description part.
		/// </summary>
		public UIObjectsDescription Description
		{
			get { return description; }
		}

		/// <summary>
		/// Gets or sets the setting tree part.
		/// </summary>
		public UIObjectsSettingTrees SettingTrees
		{
			get { return settingTrees; }
			set { settingTrees = value; }
		}

		/// <summary>
		/// Gets or sets the setting details part.
		/// </summary>
		public UIObjectsSettingDetails SettingDetails
		{
			get { return settingDetails; }
			set { settingDetails = value; }
		}

		/// <summary>
		/// Gets or sets the setting detail meshes part.
		/// </summary>
		public UIObjectsSettingDetailMeshes SettingDetailMeshes
		{
			get { return settingDetailMeshes; }
			set { settingDetailMeshes = value; }
		}

		/// <summary>
		/// Gets or sets the setting meshes part.
		/// </summary>
		public UIObjectsSettingMeshes SettingMeshes
		{
			get { return settingMeshes; }
			set { settingMeshes = value; }
		}

		#endregion Properties

		#region Methods (3)

		/// <summary>
		/// Draw the objects settings.
		/// </summary>
		public void Draw()
		{
			EditorGUILayout.BeginVertical();
			// The returned position is stored back so scrolling carries over between repaints.
			description.ScrollPosition = EditorGUILayout.BeginScrollView(description.ScrollPosition);
			UIHelper.MessageGUI(Strings.WarningBetaSoftware(), MessageType.Info, true, false, string.Empty);
			// Toolbar returns the clicked index, or the current one if nothing is clicked, so
			// storing it keeps the tab selected; index order follows ToolbarItems.
			description.SelectedToolbarItemIndex = GUILayout.Toolbar(description.SelectedToolbarItemIndex,
				description.ToolbarItems, GUILayout.Height(25));
			// Any index outside 0 to 3 still shows the message and toolbar but draws no tab
			// content.
			switch (description.SelectedToolbarItemIndex)
			{
				case 0: //Trees
					GUITrees();
					break;

				case 1: //Details
					GUIDetails();
					break;

				case 2: //Meshes
					GUIMeshes();
					break;

				case 3: //Detail meshes
					GUIDetailMeshes();
					break;
			}
			// Groups close in reverse order of opening: the scroll view first, then the vertical
			// group.
			EditorGUILayout.EndScrollView();
			EditorGUILayout.EndVertical();
			// Takes up the leftover space below the panel.
			GUILayout.FlexibleSpace();
		}

		/// <summary>
		/// Load all used textures.
		/// </summary>
		private void LoadTexturesForReliefTerrainPack()
		{
			if (UIGeneral.Settings.MaterialType == MaterialType.ReliefTerrainPack)
			{
				// Each index must also exist in the terrain's splat prototypes; for example, three
				// descriptions need at least three prototypes, and description 2 gets prototype
				// 2's texture.
				for (int i = 0; i < UITexturing.Settings.TextureDescriptions.Count; i++)
				{
					UITexturing.Settings.TextureDescriptions[i].MapDiffuse = WindowMain.SelectedTerrain.GetComponent<Terrain>().terrainData.splatPrototypes[i].texture;
				}
			}
		}

		#endregion Methods
	}
}
