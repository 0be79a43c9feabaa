/*
 * Serializable tree settings: a random-seed flag, a seed and the tree descriptions.
 */
namespace WorldCreatorEngine.UI
{
    using System;
    using System.Collections.Generic;

    using WorldCreatorEngine.Settings;

    [Serializable]
    public class UIObjectsSettingTrees
    {
        public bool RandomSeed;

        public int Seed;

        public List<TreeDescription> Trees = new List<TreeDescription>();

        public void Clear()
        {
            this.RandomSeed = false;
            this.Seed = 0;

            // Each tree's SubMeshes is cleared before the list is, so TreeDescription objects held
            // elsewhere are emptied too, and a null entry throws here.
            foreach (TreeDescription treeDescription in this.Trees)
            {
                treeDescription.SubMeshes.Clear();
            }

            this.Trees.Clear();

            this.Trees = new List<TreeDescription>();
        }
    }

}
