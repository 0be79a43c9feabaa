/*
 * Serializable editor state for the general panel: selection indexes, foldout flags, a scroll
 * position and mask names, kept next to the selected filter and mask objects, with nothing here
 * keeping indexes and objects in step.
 */
using System;
using WorldCreatorEngine.Filters;
using WorldCreatorEngine.Masks;
using UnityEngine;

namespace WorldCreatorEngine.UI
{
	[Serializable]
	public sealed class UIGeneralDescription
	{
		#region Fields (10) 

		public int SelectedMaskOperationIndex;
		public bool IsFilterLevelStrengthFoldout;
		public bool IsInputTerrainLevelStrengthFoldout;
		public bool IsMaterialSettingsFoldout;

		public int SelectedMaskIndex;
		public int SelectedFilterIndex;

		public Vector2 ScrollPosition;

		public string[] MaskNames;
		public IFilter SelectedFilter;
		public Mask SelectedMask;

		#endregion Fields 
	}
}
