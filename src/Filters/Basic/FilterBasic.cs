/*
 * Defines the "Generated Flats" filter. Reset builds one "Transform %" value and one strength
 * level per power of two up to the maximum heightmap resolution. Process hands the work to
 * whichever CPU or GPU processor SetProcessor last installed, and those processors read the levels
 * by index.
 */
namespace WorldCreatorEngine.Filters.Basic
{
    #region Namespaces

    using WorldCreatorEngine.Enumerations;
    using WorldCreatorEngine.Filters.Values;
    using WorldCreatorEngine.Processors;

    using System;
    using System.Reflection;

    #endregion

    /// <summary>
    /// The basic filter class.
    /// </summary>
    public sealed class FilterBasic : FilterBase
    {
        /// <summary>
        /// Default level strengths, taken in order: the level named Level 2^i starts at entry i -
        /// 1.
        /// </summary>
        private readonly float[] strengths = new[]
        {
            100f, 100f, 100f, 98f, 75f, 70f, 50f, 40f, 35f, 27f, 22f, 17f, 13f, 10f, 9f, 7f, 5f, 4f, 4f, 3f
        };

        public FilterBasic()
        {
            Name = "Generated Flats";
            Library = "WorldCreator Basic";
            processor = new FilterBasicProcessorCPU();
            Reset();
        }

        public override void OnEnable()
        {
            Preview = GetEmbeddedImage(Assembly.GetExecutingAssembly(), GetType(), "PreviewBasic.png");
        }

        public override void Reset()
        {
            Levels.Clear();
            Values.Clear();

            Values.Add(new FilterValueFloat("Transform %", "Slope, Crease, Fold, etc.", 0, 500, 100));

            // The loop runs floor(log2(MaxHeightmapResolution)) times. For example, 1024 gives ten
            // levels, "Level 2" through "Level 1024", which take the first ten default strengths.
            for (int i = 1; i <= (int)Math.Log(Convert.ToDouble(WorldCreatorEngine.WorldCreator.MaxHeightmapResolution), 2); i++)
            {
                IFilterValue strengthValue = new FilterValueFloat("Level " + Math.Pow(2, i), 0, 500, strengths[i - 1]);
                Levels.Add(strengthValue);
            }
        }

        /// <summary>
        /// Resets the filter's level strengths using the default values.
        /// </summary>
        public override void ResetLevelStrengths()
        {
            Levels.Clear();

            // Builds the levels the same way as Reset but leaves Values untouched.
            for (int i = 1; i <= (int)Math.Log(Convert.ToDouble(WorldCreatorEngine.WorldCreator.MaxHeightmapResolution), 2); i++)
            {
                IFilterValue strengthValue = new FilterValueFloat("Level " + Math.Pow(2, i), 0, 500, strengths[i - 1]);

                Levels.Add(strengthValue);
            }
        }

        public override void SetProcessor(ProcessorType type)
        {
            // The current processor is disposed and replaced only when its kind differs from the
            // requested type, so repeated calls with the same type keep the existing instance.
            if (type == ProcessorType.CPU && !(processor is FilterBasicProcessorCPU))
            {
                processor.Dispose();
                processor = new FilterBasicProcessorCPU();
            }
            else if (type == ProcessorType.GPU && !(processor is FilterBasicProcessorGPU))
            {
                processor.Dispose();
                processor = new FilterBasicProcessorGPU();
            }
        }

        public override void Process(IProcessDescription desc)
        {
            processor.Process(desc, isMultiThreaded);
        }
    }
}
