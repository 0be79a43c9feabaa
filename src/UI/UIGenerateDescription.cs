/*
 * Serializable holder for the heatmap preview, render and readback textures, plus a temporary
 * texture and color buffer.
 */
using System;
using UnityEngine;

namespace WorldCreatorEngine.UI
{
	[Serializable]
	public sealed class UIGenerateDescription
	{
		#region Fields (6) 

		public RenderTexture HeatmapPreviewTexture;
		public RenderTexture HeatmapRenderTexture;
		public Texture2D HeatmapReadTexture;

		public Texture2D TextureTempHeatmap;
		/// <summary>
		/// Starts at -1, an index that no array holds.
		/// </summary>
		public int TempTextureIndex = -1;
		public Color[] TempColorArray;
		#endregion Fields 
	}
}
