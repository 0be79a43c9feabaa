/*
 * Holds every general terrain-generation setting as public fields and fills them with starting
 * values: resolution choice lists, per-level input terrain strengths, material, tessellation and
 * gradient parameters, and one default mask. The constructor sets everything. Clear restores a
 * subset and rebuilds the level strengths and heightmap list. ResetInputTerrainLevelStrengths
 * rebuilds only the level strengths. UpdateFilterProcessorType pushes a processor type into every
 * filter of every mask and remembers it for CurrentlySetProcessorType.
 */
namespace WorldCreatorEngine.UI
{
    using System;
    using System.Collections.Generic;
    using WorldCreatorEngine;

    using WorldCreatorEngine.Enumerations;
    using WorldCreatorEngine.Filters;
    using WorldCreatorEngine.Filters.Values;
    using WorldCreatorEngine.Masks;

    using UnityEngine;

    /// <summary>
    /// Marking the class serializable lets Unity save its public fields when an instance sits
    /// inside a serialized object.
    /// </summary>
    [System.Serializable]
    public sealed class UIGeneralSettings
    {
        public float BasemapDistance;
        public bool CastShadows;
        public int ControlmapResolution;
        public float CurrentSizeRatio;
        public Material CustomMaterial;
        public float DetailDensity;
        public int DetailDistance;
        public int DetailmapResolution;
        public bool FixedSizeRatio;
        public int HeightmapResolution;
        public Terrain InputTerrain;
        public Light Sun;
        public float MeanSeaLevel;
        public GameObject SeaPlane;
        public InputTerrainOperationType InputTerrainOperationType;
        public float InputTerrainStrength;
        public Texture2D InputTerrainTexture;
        public InputTerrainType InputTerrainType;
        public bool IsRandomSeed;
        public bool IsRealtimeTerrainGenerationEnabled;
        public bool IsUseGPU;
        public bool ShowInformation;
        public List<Mask> Masks;
        public float MaterialDepthFactor;
        public float MaterialGradientHeightCorrection;
        public float MaterialGradientLerpFactor;
        public float MaterialGradientSharpness;
        public Texture2D MaterialGradientTexture;
        public float MaterialTessellationDisplacementStrength;
        public float MaterialTessellationMaxDistance;
        public float MaterialTessellationMinDistance;
        public float MaterialTessellationStrength;
        public MaterialType MaterialType;
        public float PixelError;
        public int Seed;
        public int TerrainDimension;
        public int TerrainRealHeight;
        public int TerrainRealWidth;
        public bool IsVisualizeHeatmaps;
        public Color HeatMaterialBasicColor;
        public Color HeatMaterialHeatColor;

        /// <summary>
        /// Unity's serializer skips private fields without SerializeField, so this value is not
        /// saved with the public settings. It holds the enum's default until
        /// UpdateFilterProcessorType is called.
        /// </summary>
        private ProcessorType currentlySetProcessorType;

        /// <summary>
        /// These initializers run before the constructor body, so the constructor's loops fill
        /// lists that already exist.
        /// </summary>
        public List<int> AvailableControlmapResolutions = new List<int>();
        public List<int> AvailableDetailMapResolutions = new List<int>();
        public List<int> AvailableHeightmapResolutions = new List<int>();
        public List<IFilterValue> InputTerrainLevelStrengths = new List<IFilterValue>();

        public ProcessorType CurrentlySetProcessorType
        {
            get { return this.currentlySetProcessorType; }
        }

        /* constructor */
        public UIGeneralSettings()
        {
            // Builds one strength entry per power-of-two level from 1 up to log2 of the maximum
            // heightmap resolution. For a maximum of 4096 that gives 12 entries.
            for (int i = 1; i <= (int)Math.Log(Convert.ToDouble(WorldCreator.MaxHeightmapResolution), 2); i++)
            {
                // The label is "2^" followed by 2 to the power i, so i = 3 produces the label
                // "2^8".
                IFilterValue filterValue = new FilterValueFloat("2" + "^" + Math.Pow(2, i), 0, 1, 1);
                this.InputTerrainLevelStrengths.Add(filterValue);
            }

            // Adds 2^(i+6) for i below log2(max) - 5, so the list runs from 64 upward. For a
            // maximum of 4096 the loop runs 7 times: 64, 128, 256, 512, 1024, 2048, 4096.
            for (int i = 0; i < (int)Math.Log(WorldCreator.MaxHeightmapResolution, 2) - 5; i++)
            {
                this.AvailableHeightmapResolutions.Add((int)Math.Pow(2, i + 6));
            }

            // Control and detail lists start at 16 (2^(i+4)) and run up to the maximum. For a
            // maximum of 512 there are 6 entries, 16 through 512.
            for (int i = 0; i < (int)Math.Log(WorldCreator.MaxControlmapResolution, 2) - 3; i++)
            {
                this.AvailableControlmapResolutions.Add((int)Math.Pow(2, i + 4));
            }

            for (int i = 0; i < (int)Math.Log(WorldCreator.MaxDetailmapResolution, 2) - 3; i++)
            {
                this.AvailableDetailMapResolutions.Add((int)Math.Pow(2, i + 4));
            }

            InputTerrain = null;
            Sun = null;

            // Index 3 of the heightmap list is always 512. This needs a maximum heightmap
            // resolution of at least 512, or the lookup throws ArgumentOutOfRangeException.
            this.TerrainDimension = Convert.ToInt32(this.AvailableHeightmapResolutions[3]);
            this.HeightmapResolution = this.AvailableHeightmapResolutions[3];
            // Index 5 of the control and detail lists is 512 too, so their maximums must also be
            // at least 512.
            this.ControlmapResolution = this.AvailableControlmapResolutions[5];
            this.DetailmapResolution = this.AvailableDetailMapResolutions[5];
            this.TerrainRealWidth = 1000;
            this.TerrainRealHeight = 208;
            this.PixelError = 2;
            this.BasemapDistance = 2000;
            this.MaterialType = MaterialType.BuiltInStandard;
            this.InputTerrainStrength = 1.0f;
            this.InputTerrainOperationType = InputTerrainOperationType.Addition;
            // 1750 / 8400 is about 0.2083, close to the 208 / 1000 height-to-width pair set just
            // above.
            this.CurrentSizeRatio = 1750F / 8400F;
            this.FixedSizeRatio = true;
            this.CastShadows = true;
            this.DetailDensity = 0.5f;
            this.DetailDistance = 100;

            // overall visulization
            this.IsVisualizeHeatmaps = false;

            // tessellation and depth properties
            this.MaterialTessellationMinDistance = 10f;
            this.MaterialTessellationMaxDistance = 100f;
            this.MaterialTessellationStrength = 4f;
            this.MaterialTessellationDisplacementStrength = 1f;
            this.MaterialDepthFactor = 0.03f;

            // gradient parameters
            this.MaterialGradientHeightCorrection = 0f;
            this.MaterialGradientLerpFactor = 0f;
            this.MaterialGradientSharpness = 1f;

            // misc
            this.IsRealtimeTerrainGenerationEnabled = false;
            this.MeanSeaLevel = 0;
            this.HeatMaterialBasicColor = Color.black;
            this.HeatMaterialHeatColor = Color.red;
            this.SeaPlane = null;
            this.IsUseGPU = false;
            this.IsRandomSeed = false;

            //define masks list and add default mask
            this.Masks = new List<Mask>();
            // Every instance starts with exactly one mask holding one basic filter, so the mask
            // list is never empty after construction.
            var defaultMask = new Mask();
            defaultMask.Filters.Add(new Filters.Basic.FilterBasic() as IFilter);
            this.Masks.Add(defaultMask);
        }

        public void ResetInputTerrainLevelStrengths()
        {
            // Clearing first and then adding new objects discards any strengths the user adjusted,
            // rather than resetting them in place.
            this.InputTerrainLevelStrengths.Clear();
            for (int i = 1; i <= (int)Math.Log(Convert.ToDouble(WorldCreator.MaxHeightmapResolution), 2); i++)
            {
                IFilterValue filterValue = new FilterValueFloat("2" + "^" + Math.Pow(2, i), 0, 1, 1);
                this.InputTerrainLevelStrengths.Add(filterValue);
            }
        }

        public void UpdateFilterProcessorType(ProcessorType type)
        {
            // The type is stored before the loop, so the property reports it even if the mask list
            // is empty. Filters added to masks later are not changed by this call.
            this.currentlySetProcessorType = type;

            // Walks every filter of every mask. A null Masks list or a null mask here would throw
            // NullReferenceException.
            foreach (Mask mask in this.Masks)
            {
                foreach (IFilter filter in mask.Filters)
                {
                    filter.SetProcessor(type);
                }
            }
        }

        /// <summary>
        /// clears the ui of not needed informations, region specific
        /// </summary>
        public void Clear()
        {
            // Repeats ResetInputTerrainLevelStrengths inline, giving new strength objects at their
            // starting values.
            this.InputTerrainLevelStrengths.Clear();
            for (int i = 1; i <= (int)Math.Log(Convert.ToDouble(WorldCreator.MaxHeightmapResolution), 2); i++){
                IFilterValue filterValue = new FilterValueFloat("2" + "^" + Math.Pow(2, i), 0, 1, 1);
                this.InputTerrainLevelStrengths.Add(filterValue);
            }

            // Only the heightmap list is rebuilt. The control and detail resolution lists, with
            // ControlmapResolution and DetailmapResolution, keep their current values.
            this.AvailableHeightmapResolutions.Clear();
            for (int i = 0; i < (int)Math.Log(WorldCreator.MaxHeightmapResolution, 2) - 5; i++)
            {
                this.AvailableHeightmapResolutions.Add((int)Math.Pow(2, i + 6));
            }

            // The terrain, sun and sea-plane references are dropped. The scene objects themselves
            // are not destroyed.
            InputTerrain = null;
            Sun = null;

            // Fields not assigned below survive Clear: the masks, seed, random-seed, GPU and
            // realtime flags, heat colors, custom material, textures, input terrain type and
            // processor type.
            this.TerrainDimension = Convert.ToInt32(this.AvailableHeightmapResolutions[3]);
            this.HeightmapResolution = this.AvailableHeightmapResolutions[3];
            this.TerrainRealWidth = 1000;
            this.TerrainRealHeight = 208;
            this.PixelError = 2;
            this.BasemapDistance = 2000;
            this.MaterialType = MaterialType.BuiltInStandard;
            this.InputTerrainStrength = 1.0f;
            this.InputTerrainOperationType = InputTerrainOperationType.Addition;
            this.CurrentSizeRatio = 1750F / 8400F;
            this.FixedSizeRatio = true;
            this.CastShadows = true;
            this.DetailDensity = 0.5f;
            this.DetailDistance = 100;

            // overall visulization
            this.IsVisualizeHeatmaps = false;

            // tessellation and depth properties
            this.MaterialTessellationMinDistance = 10f;
            this.MaterialTessellationMaxDistance = 100f;
            this.MaterialTessellationStrength = 4f;
            this.MaterialTessellationDisplacementStrength = 1f;
            this.MaterialDepthFactor = 0.03f;

            // gradient parameters
            this.MaterialGradientHeightCorrection = 0f;
            this.MaterialGradientLerpFactor = 0f;
            this.MaterialGradientSharpness = 1f;

            // misc
            this.MeanSeaLevel = 0;
            this.SeaPlane = null;
        }
    }
}
