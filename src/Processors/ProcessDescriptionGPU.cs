namespace WorldCreatorEngine.Processors
{
	using UnityEngine;
	using Filters;

	/// <summary>
	/// Provides all parameters which are need for GPU processing
	/// </summary>
	public sealed class ProcessDescriptionGPU : IProcessDescription
	{
		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		/// <value>The source.</value>
		public ComputeBuffer Source
		{
			get
			{
				return this.source;
			}

			set
			{
				// Only the reference is kept. This class never releases the buffer, so disposing
				// it stays with the code that created it.
				this.source = value;
			}
		}

		/// <summary>
		/// Gets or sets the temporary buffer used for filter pass
		/// </summary>
		/// <value>The tmp.</value>
		public ComputeBuffer Tmp
		{
			get
			{
				return this.temporary;
			}

			set
			{
				this.temporary = value;
			}
		}

		/// <summary>
		/// Gets or sets the resolution.
		/// </summary>
		/// <value>The resolution.</value>
		public int Resolution
		{
			get
			{
				return this.resolution;
			}

			// Nothing here checks this against the element count of Source or Tmp.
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

		/// <summary>
		/// Gets or sets the random array.
		/// </summary>
		/// <value>The random array.</value>
		public int[] RandomArray
		{
			get
			{
				return this.randomArray;
			}

			set
			{
				// The array is kept by reference, so later changes made by the caller show through
				// this property.
				this.randomArray = value;
			}
		}

		/// <summary>
		/// The filter for the GPU pass. It is stored as given, and null is accepted.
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

		private ComputeBuffer source;
		private ComputeBuffer temporary;
		private int resolution;
		private int seed;
		private int stepSize;
		private float currentHeight;
		private float currentWidth;
		private int[] randomArray;

		private IFilter filter;
	}
}
