namespace WorldCreatorEngine.Processors
{
	using UnityEngine;
	using Filters;
	using Filters.Basic;

	/// <summary>
	/// Provides all parameters which are needed for the CPU processing
	/// </summary>
	public sealed class ProcessDescriptionCPU : IProcessDescription
	{
		/// <summary>
		/// Gets or sets the source chunk data
		/// </summary>
		/// <value>The source.</value>
		public float[,] Source
		{
			get
			{
				return this.source;
			}

			set
			{
				// The array is kept by reference, not copied, so writes made through this
				// description reach the caller's array, and the other way round.
				this.source = value;
			}
		}

		/// <summary>
		/// Gets or sets the temp data for single filter pass
		/// </summary>
		/// <value>The tmp.</value>
		public float[,] Tmp
		{
			get
			{
				return this.tmp;
			}

			set
			{
				// Stored by reference like Source, so the same array can be reused across passes.
				this.tmp = value;
			}
		}

		/// <summary>
		/// Gets or sets the resolution for the source chunk
		/// </summary>
		/// <value>The resolution.</value>
		public int Resolution
		{
			get
			{
				return this.resolution;
			}

			// Nothing here checks this value against the dimensions of Source or Tmp; whoever
			// fills the description must keep them matched.
			set
			{
				this.resolution = value;
			}
		}

		/// <summary>Gets or sets the seed.</summary>
		public int Seed
		{
			get
			{
				return this.seed;
			}

			set
			{
				this.seed = value;
			}
		}

		/// <summary>Gets or sets the step size.</summary>
		public int StepSize
		{
			get
			{
				return this.stepSize;
			}

			set
			{
				this.stepSize = value;
			}
		}

		/// <summary>Gets or sets the current terrain height.</summary>
		public float CurrentHeight
		{
			get
			{
				return this.currentHeight;
			}

			set
			{
				this.currentHeight = value;
			}
		}

		/// <summary>Gets or sets the current terrain width.</summary>
		public float CurrentWidth
		{
			get
			{
				return this.currentWidth;
			}

			set
			{
				this.currentWidth = value;
			}
		}

		/// <summary>Gets or sets the value generator.</summary>
		public ValueGenerator ValueGenerator
		{
			get
			{
				return this.valueGenerator;
			}

			set
			{
				this.valueGenerator = value;
			}
		}

		/// <summary>
		/// Gets or sets the index of the pass currently processed by the processor.
		/// </summary>
		public int PassIndex
		{
			get
			{
				return this.passIndex;
			}

			set
			{
				this.passIndex = value;
			}
		}

		/// <summary>
		/// set max worker threads amount
		/// </summary>
		public int WorkerCount
		{
			get
			{
				return this.workerCount;
			}
			// Zero or negative counts are stored without any check.
			set
			{
				this.workerCount = value;
			}
		}

		/// <summary>
		/// The filter for this pass. It is stored as given, and null is accepted.
		/// </summary>
		public IFilter Filter
		{
			get
			{
				return this.filter;
			}
			set
			{
				this.filter = value;
			}
		}

		private float[,] source;
		private float[,] tmp;
		private int resolution;
		private int seed;
		private int stepSize;
		private float currentHeight;
		private float currentWidth;
		private ValueGenerator valueGenerator;
		private int passIndex;
		private int workerCount;

		private IFilter filter;
	}
}
