/*
 * Holds the state shared by filters: labels, the enable flag, named values and per-level
 * strengths, height and slope ranges with smoothness, sea-level mode, coast offset and the current
 * processor. Subclasses fill Values and Levels in Reset, choose a processor in SetProcessor and
 * forward Process to it. Values and levels are looked up by exact name.
 */
namespace WorldCreatorEngine.Filters
{
    #region Namespaces

    using UnityEngine;
    using WorldCreatorEngine.Enumerations;
    using WorldCreatorEngine.Processors;
    using WorldCreatorEngine.Utilities;
    using WorldCreatorEngine.Filters.Values;

    using System;
    using System.Collections.Generic;
    using System.Reflection;

    #endregion

    /// <summary>
    /// The filter base class that implements the IFilter interface.
    /// </summary>
    public abstract class FilterBase : IFilter
    {
        protected FilterType filterType;
        /// <summary>
        /// These flags are protected so subclasses can set them, while IsMultiThreaded and
        /// IsGPUPowered expose them read-only.
        /// </summary>
        protected bool isGPUPowered;
        protected bool isMultiThreaded;
        /// <summary>
        /// Subclasses create and replace the processor. FilterBasic passes isMultiThreaded to it on
        /// every Process call.
        /// </summary>
        protected IProcessor processor;

        private string description;
        private bool isEnabled;
        private List<IFilterValue> levels;
        private string library;
        private MeanSeaLevelType meanSeaLevelType;
        private float coastOffset;
        private string name;
        private Texture preview;
        private FloatRange terrainHeight;
        private float terrainHeightSmoothness;
        private FloatRange terrainSlope;
        private float terrainSlopeSmoothness;
        private List<IFilterValue> values;

        /// <summary>
        /// Defaults are enabled, multithreaded and GPU capable, with sea level unused. The height
        /// range is built from 0 and 1, the slope range from 0 and 90, and both smoothness values
        /// are zero.
        /// </summary>
        protected FilterBase()
        {
            values = new List<IFilterValue>();
            levels = new List<IFilterValue>();

            isEnabled = true;
            isMultiThreaded = true;
            isGPUPowered = true;

            meanSeaLevelType = MeanSeaLevelType.Unused;

            terrainHeight = new FloatRange(0, 1, 0, 1);
            terrainHeightSmoothness = 0;

            terrainSlope = new FloatRange(0, 90, 0, 90);
            terrainSlopeSmoothness = 0;

            filterType = FilterType.Standard;
            coastOffset = 0;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string Library
        {
            get
            {
                return library;
            }
            set
            {
                library = value;
            }
        }

        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }

        public FilterType FilterType
        {
            get
            {
                return filterType;
            }
        }

        public bool IsMultiThreaded
        {
            get
            {
                return isMultiThreaded;
            }
        }

        public bool IsGPUPowered
        {
            get
            {
                return isGPUPowered;
            }
        }

        /// <summary>
        /// The setter replaces the whole list, whereas FilterBasic changes it in place with Clear
        /// and Add.
        /// </summary>
        public List<IFilterValue> Values
        {
            get
            {
                return values;
            }
            set
            {
                values = value;
            }
        }

        /// <summary>
        /// Order matters here: the processors index Levels by log2 of the step size.
        /// </summary>
        public List<IFilterValue> Levels
        {
            get
            {
                return levels;
            }
            set
            {
                levels = value;
            }
        }

        public Texture Preview
        {
            get
            {
                return preview;
            }
            set
            {
                preview = value;
            }
        }

        public float TerrainHeightSmoothness
        {
            get
            {
                return terrainHeightSmoothness;
            }
            set
            {
                terrainHeightSmoothness = value;
            }
        }

        public float TerrainSlopeSmoothness
        {
            get
            {
                return terrainSlopeSmoothness;
            }
            set
            {
                terrainSlopeSmoothness = value;
            }
        }

        /// <summary>
        /// Gets or sets the terrain height.
        /// </summary>
        public FloatRange TerrainHeight
        {
            get
            {
                return terrainHeight;
            }
            set
            {
                terrainHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets the terrain slope.
        /// </summary>
        public FloatRange TerrainSlope
        {
            get
            {
                return terrainSlope;
            }
            set
            {
                terrainSlope = value;
            }
        }

        public MeanSeaLevelType MeanSeaLevelType
        {
            get
            {
                return meanSeaLevelType;
            }
            set
            {
                meanSeaLevelType = value;
            }
        }

        public float CoastOffset
        {
            get
            {
                return coastOffset;
            }
            set
            {
                coastOffset = value;
            }
        }

        public abstract void ResetLevelStrengths();

        public abstract void SetProcessor(ProcessorType type);

        public abstract void Process(IProcessDescription desc);

        /// <summary>
        /// Returns the first value whose name matches exactly, or null when none matches.
        /// </summary>
        public IFilterValue GetFilterValue(string name)
        {
            return values.Find(ByName(name));
        }

        public IFilterValue GetFilterLevel(string name)
        {
            return levels.Find(ByName(name));
        }

        /// <summary>
        /// FilterBasic uses OnEnable to load its preview texture separately from construction.
        /// </summary>
        public abstract void OnEnable();

        public abstract void Reset();

        /// <summary>
        /// The resource name is the type's namespace plus ".Resources." plus the file name, e.g.
        /// WorldCreatorEngine.Filters.Basic.Resources.PreviewBasic.png for FilterBasic. Returns
        /// null when no such resource is embedded.
        /// </summary>
        protected Texture2D GetEmbeddedImage(Assembly assembly, Type type, string name)
        {
            using (var stream = assembly.GetManifestResourceStream(type.Namespace + ".Resources." + name))
            {
                if (stream != null)
                {
                    // The 2x2 size is only a starting point, because LoadImage resizes the texture
                    // to the decoded image.
                    Texture2D tempTexture = new Texture2D(2, 2);
                    var streamArray = new byte[stream.Length];
                    stream.Read(streamArray, 0, (int)stream.Length);
                    tempTexture.LoadImage(streamArray);

                    return tempTexture;
                }
            }

            return null;
        }

        /// <summary>
        /// Uses an ordinal comparison, so the match is case-sensitive: "transform %" does not match
        /// "Transform %".
        /// </summary>
        public static Predicate<IFilterValue> ByName(string name)
        {
            return v => String.Compare(name, v.Name, StringComparison.Ordinal) == 0;
        }
    }
}
