using WorldCreatorEngine.Filters;

namespace WorldCreatorEngine.Processors
{
	/// <summary>
	/// Carries the parameters for one filter pass. Every property has a setter, so a single
	/// instance can be filled in again for the next filter or size.
	/// </summary>
	public interface IProcessDescription
	{
		#region Properties (6) 

		/// <summary>
		/// Gets or sets the current height.
		/// </summary>
		/// <value>The current height.</value>
		float CurrentHeight { get; set; }

		/// <summary>
		/// Gets or sets the current width.
		/// </summary>
		/// <value>The current width.</value>
		float CurrentWidth { get; set; }

		/// <summary>
		/// Gets or sets the filter.
		/// </summary>
		/// <value>The filter.</value>
		IFilter Filter { get; set; }

		/// <summary>
		/// Gets or sets the resolution.
		/// </summary>
		/// <value>The resolution.</value>
		int Resolution { get; set; }

		/// <summary>
		/// Gets or sets the seed.
		/// </summary>
		/// <value>The seed.</value>
		int Seed { get; set; }

		/// <summary>
		/// Gets or sets the size of the step.
		/// </summary>
		/// <value>The size of the step.</value>
		int StepSize { get; set; }

		#endregion Properties 
	}

	/// <summary>
	/// Dispose is declared directly and the interface does not extend IDisposable, so callers must
	/// call it explicitly; a using block cannot.
	/// </summary>
	public interface IProcessor
	{
		#region Methods (2) 

		/// <summary>
		/// Processes the specified description.
		/// </summary>
		/// <param name="description">The description.</param>
		/// <param name="isMultiThreaded">if set to <c>true</c> [is multi threaded].</param>
		void Process(IProcessDescription description, bool isMultiThreaded);
		void Dispose();
		#endregion Methods 
	}
}
