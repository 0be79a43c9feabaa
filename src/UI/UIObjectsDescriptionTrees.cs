/*
 * Serializable UI selection state for trees, with a parallel set for a sub-mesh of the selected
 * tree: index, previous index, item and previews.
 */
namespace WorldCreatorEngine.UI
{
    using System;

    using UnityEngine;

    using WorldCreatorEngine.Settings;

    [Serializable]
    public class UIObjectsDescriptionTrees
    {
        public int SelectedIndex;

        public int SelectedIndexPrevious;

        public TreeDescription SelectedTree;

        public Texture[] TexturePreviews;

        public int SelectedSubMeshIndex;

        public int SelectedSubMeshIndexPrevious;

        public SubMeshDescription SelectedSubMesh;

        public Texture[] TexturePreviewsSubMesh;

        /// <summary>
        /// Resets both levels to index 0 and no selection, while both previous indices and both
        /// preview arrays stay unchanged.
        /// </summary>
        public void Clear()
        {
            this.SelectedIndex = 0;
            this.SelectedTree = null;
            this.SelectedSubMeshIndex = 0;
            this.SelectedSubMesh = null;
        }
    }
}
