using UnityEngine;

namespace WorldCreatorEngine.Utilities
{
	public static class Texture2DHelper
	{
		#region Methods (1) 

		// Public Methods (1) 

		/// <summary>
		/// Creates the texture.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		/// <param name="col">The col.</param>
		/// <returns>Returns a texture with a pre-defined color.</returns>
		public static Texture2D CreateTexture(int width, int height, Color col)
		{
			// One entry per texel, width * height in all; for example, 4 x 2 gives 8 entries, the
			// count SetPixels expects for the full texture.
			var pix = new Color[width * height];

			for (var i = 0; i < pix.Length; i++)
			{
				pix[i] = col;
			}

			var result = new Texture2D(width, height);
			result.SetPixels(pix);
			// The pixels set above do not reach the GPU copy until Apply runs.
			result.Apply();
			return result;
		}

		#endregion Methods 
	}
}
