/*
 * Holds the serializable settings for one sub-mesh: a prefab, a chance, count, range and scale
 * ranges, a height offset and an enabled flag. All defaults come from the constructor.
 */
using System;
using UnityEngine;
using WorldCreatorEngine.Utilities;

namespace WorldCreatorEngine.Settings
{
    [Serializable]
    public class SubMeshDescription
    {
        public GameObject Prefab;
        public float Chance;
        public FloatRange Count;
        public FloatRange Range;
        public FloatRange HeightScale;
        public FloatRange WidthScale;
        public bool LockHeightScaleToWidthScale;
        public float HeightOffset;
        public bool IsEnabled;

        public SubMeshDescription()
        {
            Prefab = null;
            Chance = 50;
            // Count has bounds 1 to 10 with 1 to 3 selected, and Range has bounds 0 to 2 with 1 to
            // 1.5 selected.
            Count = new FloatRange(1, 10, 1, 3);
            Range = new FloatRange(0.0f, 2.0f, 1.0f, 1.5f);
            HeightScale = new FloatRange(0.1f, 10.0f, 0.9f, 1.1f);
            WidthScale = new FloatRange(0.1f, 10.0f, 0.9f, 1.1f);
            LockHeightScaleToWidthScale = true;
            HeightOffset = 0.0f;
            IsEnabled = true;
        }
    }
}
