/*
 * Serializable UI selection state for meshes: the current and previous index, the selected item
 * and preview textures.
 */
namespace WorldCreatorEngine.UI
{
    using System;

    using UnityEngine;

    using WorldCreatorEngine.Settings;

    [Serializable]
    public class UIObjectsDescriptionMeshes
    {
        public int SelectedIndex;

        public int SelectedIndexPrevious;

        public MeshDescription SelectedMesh;

        public Texture[] TexturePreviews;

        /// <summary>
        /// Leaves SelectedIndexPrevious and TexturePreviews unchanged.
        /// </summary>
        public void Clear()
        {
            this.SelectedIndex = 0;
            this.SelectedMesh = null;
        }
    }

}
