/*
 * Serializable detail settings: a random-seed flag, a seed and the detail descriptions.
 */
namespace WorldCreatorEngine.UI
{
    using System;
    using System.Collections.Generic;

    using WorldCreatorEngine.Settings;

    [Serializable]
    public class UIObjectsSettingDetails
    {
        public bool RandomSeed;

        public int Seed;

        public List<DetailDescription> Details = new List<DetailDescription>();

        public void Clear()
        {
            this.RandomSeed = false;
            this.Seed = 0;

            // Emptying the old list first also empties it for any other holder of that reference.
            this.Details.Clear();

            this.Details = new List<DetailDescription>();
        }
    }

}
