/*
 * Serializable mesh settings: a random-seed flag, a seed and the mesh descriptions.
 */
namespace WorldCreatorEngine.UI
{
    using System;
    using System.Collections.Generic;

    using WorldCreatorEngine.Settings;

    [Serializable]
    public class UIObjectsSettingMeshes
    {
        public bool RandomSeed;

        public int Seed;

        public List<MeshDescription> Meshes = new List<MeshDescription>();

        public void Clear()
        {
            this.RandomSeed = false;
            this.Seed = 0;

            // Emptying the old list first also empties it for any other holder of that reference.
            this.Meshes.Clear();

            this.Meshes = new List<MeshDescription>();
        }
    }
}
