/*
 * Runs the same refinement step as the CPU processor, but on the GPU. BeginProcessing derives the
 * strengths and firstNonZero from the filter. Process then passes them, along with the grid sizes
 * and the seed, to kernel 0 of the BasicTransformer compute shader, which is bound to the tmp and
 * source buffers.
 */
namespace WorldCreatorEngine.Filters.Basic
{
    using UnityEngine;
    using WorldCreatorEngine.Filters.Values;
    using WorldCreatorEngine.Processors;

    /// <summary>
    /// The GPU Basic Filter Processor class.
    /// </summary>
    public sealed class FilterBasicProcessorGPU : ProcessorBaseGPU
    {
        private float strength;
        private float strengthQuot;
        private int firstNonZero;

        private ComputeShader shader;

        public FilterBasicProcessorGPU()
        {
            // The shader is loaded from a Resources folder and is released again in Dispose.
            shader = Resources.Load<ComputeShader>("BasicTransformer");
        }

        protected override void BeginProcessing(ProcessDescriptionGPU description)
        {
            var strengthIndex = (int)Mathf.Log(description.StepSize, 2);
            var levelStrength = ((IFilterValueFloat)description.Filter.Levels[strengthIndex]).Value;
            var percentage = description.Filter.GetFilterValue("Transform %").AsFloat();

            strengthQuot = (levelStrength / 100f) * (percentage / 100f) / 1.5f;
            strength = (levelStrength / 100f);

            // Computed exactly as in the CPU processor, so both backends switch to plain random
            // values at the same step.
            firstNonZero = 1;
            foreach (IFilterValueFloat floatValue in description.Filter.Levels)
            {
                if (floatValue.Value > float.Epsilon)
                {
                    break;
                }

                firstNonZero *= 2;
            }
        }

        protected override void Process(ProcessDescriptionGPU description, bool isMultiThreaded)
        {
            shader.SetInt("width", description.Resolution);

            shader.SetInt("size", description.StepSize);
            shader.SetInt("firstNonZeroLevel", firstNonZero);
            shader.SetInt("seed", description.Seed);

            shader.SetFloat("strengthQuot", strengthQuot);
            shader.SetFloat("strength", strength);

            // Dispatches one thread group per 32 cells on each axis, rounded up, e.g. StepSize 100
            // dispatches 4 by 4 groups.
            int dimensions = Mathf.CeilToInt(description.StepSize / 32.0f);
            shader.SetBuffer(0, "source", description.Source);
            shader.SetBuffer(0, "tmp", description.Tmp);
            shader.Dispatch(0, dimensions, dimensions, 1);
        }

        public override void Dispose()
        {
            // Skips the unload when the shader did not load.
            if (shader != null)
            {
                Resources.UnloadAsset(shader);
            }
        }
    }
}
