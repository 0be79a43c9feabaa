/*
 * Holds serializable editor state for texturing: one class tracks the current texture selection,
 * the preview textures and the texture-switch mode, and the other owns the list of texture
 * descriptions. Each class has a Clear method that resets its own state.
 */
using System.Collections.Generic;
using UnityEngine;
using WorldCreatorEngine.Settings;

namespace WorldCreatorEngine.UI
{
    [System.Serializable]
    public sealed class UITexturingDescription
    {
        public Vector2 ScrollPosition;

        public Texture[] TexturePreviews;
        public TextureDescription SelectedTexture;
        public int SelectedIndex;
        public int SelectedIndexPrevious;
        public bool IsSwitchTexturesActive;
        public int SelectedTextureToSwitch;

        /// <summary>
        /// This function clear all settings
        /// </summary>
        public void Clear()
        {
            // Only the selection and switch state is reset; ScrollPosition and TexturePreviews
            // keep their current values.
            SelectedIndex = 0;
            SelectedIndexPrevious = 0;
            SelectedTextureToSwitch = 0;
            SelectedTexture = null;
            IsSwitchTexturesActive = false;
        }
    }

    [System.Serializable]
    public sealed class UITexturingSettings
    {
        public List<TextureDescription> TextureDescriptions;

        public UITexturingSettings()
        {
            TextureDescriptions = new List<TextureDescription>();
        }

        /// <summary>
        /// This function clear all settings
        /// </summary>
        public void Clear()
        {
            TextureDescriptions.Clear();
            // The list is emptied in place before it is replaced, so any other holder of the old
            // list reference also sees an empty list.
            TextureDescriptions = new List<TextureDescription>();
        }
    }
}
