/*
 * Serializable detail mesh settings: a random-seed flag, a seed and the detail mesh descriptions.
 */
namespace WorldCreatorEngine.UI
{
    using System;
    using System.Collections.Generic;

    using WorldCreatorEngine.Settings;

    [Serializable]
    public class UIObjectsSettingDetailMeshes
    {
        public bool RandomSeed;

        public int Seed;

        public List<DetailMeshDescription> DetailMeshes = new List<DetailMeshDescription>();

        public void Clear()
        {
            this.RandomSeed = false;
            this.Seed = 0;

            // Emptying the old list first also empties it for any other holder of that reference.
            this.DetailMeshes.Clear();

            this.DetailMeshes = new List<DetailMeshDescription>();
        }
    }

}
