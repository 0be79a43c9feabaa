namespace WorldCreatorEngine.Processors
{
	using System.Threading;
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Provides a method to process filters.
	/// </summary>
	public abstract class ProcessorBase : IProcessor
	{
		/// <summary>
		/// Process the specified description.
		/// </summary>
		/// <param name="description">Description.</param>
		public abstract void Process(IProcessDescription description, bool isMultiThreaded);

		/// <summary>Releases unmanaged and - optionally - managed resources</summary>
		public virtual void Dispose()
		{
		}
	}

	/// <summary>
	/// A abstract CPU Processor
	/// </summary>
	public abstract class ProcessorBaseCPU : ProcessorBase
	{
		protected int threadCount;

		/// <summary>
		/// limit thread shift size
		/// </summary>
		protected int maxStep = WorldCreator.MaxHeightmapResolution;

		private readonly List<WaitHandle> waitHandles;

		/// <summary>
		/// Initializes a new instance of the <see cref="WorldCreatorEngine.Processors.ProcessorBaseCPU" /> class.
		/// </summary>
		protected ProcessorBaseCPU()
		{
			// Leave one core for the caller, then round down to an even count, never below 1. For
			// example, 8 cores give 7 and then 6, while 2 cores give 1 and max(1, 0) = 1.
			this.threadCount = System.Environment.ProcessorCount > 1 ? System.Environment.ProcessorCount - 1 : 1;
			this.threadCount = System.Math.Max(1, this.threadCount - this.threadCount % 2);
			this.waitHandles = new List<WaitHandle>();
		}

		/// <summary>
		/// Process the specified description.
		/// </summary>
		/// <param name="description">Description.</param>
		public sealed override void Process(IProcessDescription description, bool isMultiThreaded)
		{
			// Throws InvalidCastException if a CPU processor is handed a non-CPU description.
			ProcessDescriptionCPU desc = (ProcessDescriptionCPU)description;

			// apply settings
			float minHeight = description.Filter.TerrainHeight.MinValue;
			float maxHeight = description.Filter.TerrainHeight.MaxValue;
			float smoothHeight = description.Filter.TerrainHeightSmoothness;

			float minSlope = description.Filter.TerrainSlope.MinValue;
			float maxSlope = description.Filter.TerrainSlope.MaxValue;
			float smoothSlope = description.Filter.TerrainSlopeSmoothness;

			// Height is masked only when the range is narrower than 0..1. Slope is masked only
			// when the truncated bounds differ from 0..90 degrees.
			bool applyHeight = minHeight > float.Epsilon || maxHeight < 1;
			bool applySlope = (int)minSlope != 0 || (int)maxSlope != 90;

			// generate
			// using the same loop for different executions of process.
			// if we change the source in each execution, we also need to update it to the new source.
			for (int x = 0; x < description.StepSize; x++)
			{
				for (int y = 0; y < description.StepSize; y++)
				{
					desc.Tmp[x, y] = desc.Source[x, y];
				}
			}

			for (int i = 0; i < this.GetPassCount(); i++)
			{
				// PassIndex is set before BeginProcessing so subclasses can vary their work per
				// pass.
				desc.PassIndex = i;

				int linesToDo = this.GetLineCount(desc);

				if (isMultiThreaded)
				{
					// Lines are split evenly across threads, but each bucket holds at least 32
					// lines. For example, 1024 lines on 6 threads give buckets of ceil(170.7) =
					// 171 and 6 workers. 100 lines give ceil(16.7) = 17, raised to 32, which means
					// 4 workers.
					int bucketSize = (int)Mathf.Clamp(Mathf.Ceil(linesToDo / (float)this.threadCount), 32f, int.MaxValue);
					// Because bucketSize >= lines / threadCount, the bucket count never exceeds
					// threadCount. Every queue index q therefore stays below WorkerCount, which is
					// set before BeginProcessing so per-worker state can be sized.
					desc.WorkerCount = Mathf.Clamp(Mathf.CeilToInt(linesToDo / (float)bucketSize), 1, this.threadCount);

					this.BeginProcessing(desc);

					this.waitHandles.Clear();

					int queue = 0;
					for (int j = 0; j < linesToDo; j += bucketSize)
					{
						var evt = new ManualResetEvent(false);
						waitHandles.Add(evt);

						// Copies of the loop values are captured so each queued lambda keeps its
						// own range and worker index.
						int start = j;
						int end = start + bucketSize;

						// The last bucket is cut at linesToDo, for example 1024 lines in 171-line
						// buckets end with 855..1024.
						end = Mathf.Clamp(end, 0, linesToDo);
						int q = queue;
						ThreadPool.QueueUserWorkItem(_ =>
						{
							this.ProcessScanlines(desc, start, end, q);
							evt.Set();
						});
						queue++;
					}

					// EndProcessing must not run until every bucket has signalled. The handles are
					// closed only after the wait returns.
					WaitHandle.WaitAll(this.waitHandles.ToArray());
					foreach (var handle in this.waitHandles)
						handle.Close();
					this.EndProcessing(desc);
				}
				else
				{
					this.BeginProcessing(desc);
					ProcessScanlines(desc, 0, linesToDo, 0);
					this.EndProcessing(desc);
				}
			}

			// apply slope and height
			float resDiv = (description.CurrentHeight / ((description.CurrentWidth / (float)description.StepSize)));

			// 180 / π ≈ 57.2958 degrees per radian.
			float rad2Deg = (float)(180 * (1 / System.Math.PI));

			// For the basic filter, this Tmp-to-Source blend is skipped entirely.
			if (!(this is Filters.Basic.FilterBasicProcessorCPU))
			{
				for (int x = 0; x < description.StepSize; x++)
				{
					for (int y = 0; y < description.StepSize; y++)
					{
						float applyVal = 1f;

						if (applyHeight)
						{
							float height = desc.Tmp[x, y];

							if (height < minHeight)
							{
								// Fades out linearly with the distance outside the range, divided
								// by the smoothness. For example, min 0.3, height 0.25 and
								// smoothness 0.1 give 1 − 0.5 = 0.5. A smoothness of 0 divides to
								// infinity and clamps to 0, which makes a hard cut.
								applyVal = Mathf.Clamp(1f - (minHeight - height) / smoothHeight, 0f, 1f);
							}
							else if (height > maxHeight)
							{
								applyVal = Mathf.Clamp(1f - (height - maxHeight) / smoothHeight, 0f, 1f);
							}
						}

						if (applySlope)
						{
							// Edge cells clamp to themselves, so a missing neighbour adds a
							// 0-degree term to the average.
							int ym = Mathf.Clamp(y - 1, 0, description.StepSize - 1);
							int yp = Mathf.Clamp(y + 1, 0, description.StepSize - 1);
							int xm = Mathf.Clamp(x - 1, 0, description.StepSize - 1);
							int xp = Mathf.Clamp(x + 1, 0, description.StepSize - 1);

							float centerH = desc.Tmp[x, y];

							// Slope in degrees is the mean of the four angles to the direct
							// neighbours.
							float slope = (float)(System.Math.Atan(System.Math.Abs(desc.Tmp[xm, y] - centerH) * resDiv) * rad2Deg +
													System.Math.Atan(System.Math.Abs(desc.Tmp[xp, y] - centerH) * resDiv) * rad2Deg +
													System.Math.Atan(System.Math.Abs(desc.Tmp[x, ym] - centerH) * resDiv) * rad2Deg +
													System.Math.Atan(System.Math.Abs(desc.Tmp[x, yp] - centerH) * resDiv) * rad2Deg) * 0.25f;

							if (slope < minSlope)
							{
								// Multiplying combines the slope weight with the height weight, so
								// a cell outside either range is suppressed.
								applyVal *= Mathf.Clamp(1f - (minSlope - slope) / smoothSlope, 0f, 1f);
							}
							else if (slope > maxSlope)
							{
								applyVal *= Mathf.Clamp(1f - (slope - maxSlope) / smoothSlope, 0f, 1f);
							}
						}

						// A weight of 0 keeps the original height, and 1 takes the filtered
						// height.
						desc.Source[x, y] = Mathf.Lerp(desc.Source[x, y], desc.Tmp[x, y], Mathf.Clamp(applyVal, 0f, 1f));
					}
				}
			}
		}

		/// <summary>
		/// Processing begin.
		/// </summary>
		/// <param name="description">Provides the CPU based filter parameters.</param>
		protected abstract void BeginProcessing(ProcessDescriptionCPU description);

		/// <summary>
		/// Processing end.
		/// </summary>
		/// <param name="description">Provides the CPU based filter parameters.</param>
		protected virtual void EndProcessing(ProcessDescriptionCPU description)
		{
		}

		/// <summary>
		/// Gets the number of passes.
		/// </summary>
		/// <returns>Return a count of passes.</returns>
		protected virtual int GetPassCount()
		{
			return 1;
		}

		/// <summary>
		/// Gets the number of lines to process
		/// </summary>
		/// <param name="desc">The processor description to apply</param>
		/// <returns>Returns the resolution</returns>
		protected virtual int GetLineCount(ProcessDescriptionCPU desc)
		{
			return desc.StepSize;
		}

		/// <summary>
		/// Processing a given scanline and append the result.
		/// </summary>
		/// <param name="start">Relative height beginning</param>
		/// <param name="end">Relative height end</param>
		/// <param name="description">Provides the CPU based filter parameters.</param>
		protected abstract void ProcessScanlines(ProcessDescriptionCPU description, int start, int end, int workerIndex);
	}

	/// <summary>
	/// A abstact GPU Processor
	/// </summary>
	public abstract class ProcessorBaseGPU : ProcessorBase
	{
		/// <summary>
		/// thread count used in shader, preset in shader and copied here
		/// --> IMPORTANT: remember to modify shader numbers accordingly.
		/// </summary>
		protected const int numThreads = 32;
		protected ComputeShader utilShader;

		/// <summary>
		/// Which kernel to use for generating terrain. Depends on shader filter settings.
		/// </summary>
		private int genNumKernel;

		/// <summary>
		/// limit thread shift size
		/// </summary>
		protected int maxStep = WorldCreator.MaxHeightmapResolution;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProcessorBaseGPU"/> class.
		/// </summary>
		protected ProcessorBaseGPU()
		{
			// Requires Shaders/Util in a Resources folder. Without it, the FindKernel call runs on
			// null.
			utilShader = Resources.Load<ComputeShader>("Shaders/Util");
			genNumKernel = utilShader.FindKernel("FilterHeight");
		}

		/// <summary>
		/// Processing begin.
		/// </summary>
		/// <param name="description">Provides the GPU based filter parameters.</param>
		protected abstract void BeginProcessing(ProcessDescriptionGPU description);

		/// <summary>
		/// Runs the filter specific compute work.
		/// </summary>
		/// <param name="description">Provides the GPU based filter parameters.</param>
		protected abstract void Process(ProcessDescriptionGPU description, bool isMultiThreaded);

		/// <summary>
		/// Processes the compute shader.
		/// </summary>
		public sealed override void Process(IProcessDescription description, bool isMultiThreaded)
		{
			ProcessDescriptionGPU desc = (ProcessDescriptionGPU)description;

			// apply settings
			float minHeight = description.Filter.TerrainHeight.MinValue;
			float maxHeight = description.Filter.TerrainHeight.MaxValue;
			float smoothHeight = description.Filter.TerrainHeightSmoothness;

			float minSlope = description.Filter.TerrainSlope.MinValue;
			float maxSlope = description.Filter.TerrainSlope.MaxValue;
			float smoothSlope = description.Filter.TerrainSlopeSmoothness;

			bool applyHeight = minHeight > float.Epsilon || maxHeight < 1;
			bool applySlope = (int)minSlope != 0 || (int)maxSlope != 90;

			// call overriden first to input its kernel
			this.BeginProcessing(desc);
			this.Process(desc, isMultiThreaded);

			int threadFactor = 1;

			// Kernel priority: the basic filter always rewrites with doubled width. Otherwise
			// slope wins over height when both apply, and with neither, values are only rewritten.
			if (this is Filters.Basic.FilterBasicProcessorGPU)
			{
				threadFactor = 2;
				genNumKernel = utilShader.FindKernel("RewriteAlpha");
			}
			else if (applySlope)
			{
				genNumKernel = utilShader.FindKernel("FilterSlope");
			}
			else if (applyHeight)
			{
				genNumKernel = utilShader.FindKernel("FilterHeight");
			}
			else
			{
				genNumKernel = utilShader.FindKernel("RewriteAlpha");
			}

			// "w" is the per-axis element count the kernel sees, which is StepSize, or twice that
			// for the basic filter.
			int numCount = description.StepSize * threadFactor;

			float resDiv = description.CurrentHeight / (description.CurrentWidth / (float)description.StepSize);

			// The same group count is used on x and y, so the dispatch covers a square. For
			// example, 513 elements give ceil(513 / 32) = 17 groups per axis.
			int groups = Mathf.CeilToInt(numCount / (float)numThreads);
			this.utilShader.SetBuffer(genNumKernel, "inArr", desc.Tmp);
			this.utilShader.SetBuffer(genNumKernel, "outArr", desc.Source);
			this.utilShader.SetInt("w", numCount);
			this.utilShader.SetInt("chunkRes", description.Resolution);
			this.utilShader.SetFloat("minHeight", minHeight);
			this.utilShader.SetFloat("maxHeight", maxHeight);
			this.utilShader.SetFloat("heightSmooth", smoothHeight);
			this.utilShader.SetFloat("rad2Deg", Mathf.Rad2Deg);

			this.utilShader.SetFloat("resDiv", resDiv);

			this.utilShader.SetFloat("minSlope", minSlope);
			this.utilShader.SetFloat("maxSlope", maxSlope);
			this.utilShader.SetFloat("slopeSmooth", smoothSlope);

			this.utilShader.Dispatch(genNumKernel, groups, groups, 1);
		}
	}
}
