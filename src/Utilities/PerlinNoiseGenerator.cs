/*
 * Fills a Texture2D with noise rendered on the GPU. The constructor loads a shader material from
 * Resources once per instance. WriteToTexture sets the noise parameters on that material, blits it
 * into the given RenderTexture, and copies the result back into the destination texture.
 */
using UnityEngine;

namespace WorldCreatorEngine.Utilities
{
    public class PerlinNoiseGenerator
    {
        #region Fields

        private Material _material;

        #endregion

        #region Constructors

        public PerlinNoiseGenerator()
        {
            _material = Resources.Load<Material>("Materials/Generator");
        }

        #endregion

        #region Methods

        public void WriteToTexture(RenderTexture texture, Texture2D destination, float scale, int seed, int octaves, float depth)
        {
            _material.SetFloat("_Scale", scale);
            _material.SetInt("_Seed", seed);
            _material.SetInt("_Octaves", octaves);
            _material.SetFloat("_Depth", depth);

            Graphics.Blit(null, texture, _material);

            // ReadPixels reads from the active render texture, so this must be set first; it is
            // not restored afterwards.
            RenderTexture.active = texture;

            destination.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0);
            // ReadPixels changes only the CPU-side copy, so Apply is needed to upload the pixels
            // to the GPU.
            destination.Apply();
        }

        #endregion
    }
}
