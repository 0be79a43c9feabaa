/*
 * Serializable toolbar state for the objects panel: four fixed tab labels, the index of the chosen
 * tab and a scroll position.
 */
using System;
using UnityEngine;

namespace WorldCreatorEngine.UI
{
	[Serializable]
	public class UIObjectsDescription
	{
		#region Fields (3) 

		public readonly string[] ToolbarItems = { "Trees", "Details", "Meshes", "Detail Meshes" };
		public int SelectedToolbarItemIndex;
		public Vector2 ScrollPosition;
		#endregion Fields 
	}
}
