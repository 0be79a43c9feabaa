using System.Collections.Generic;
using WorldCreatorEngine.Enumerations;
using WorldCreatorEngine.Filters.Values;
using WorldCreatorEngine.Processors;
using WorldCreatorEngine.Utilities;

using UnityEngine;

namespace WorldCreatorEngine.Filters
{
	/// <summary>
	/// One terrain operation, run by Process with the sizes, seed and resolution held in an
	/// IProcessDescription. Levels and Values are lists of named IFilterValue entries that
	/// GetFilterLevel and GetFilterValue look up by name, so each name should be unique within its
	/// list. TerrainHeight and TerrainSlope pair a FloatRange with a smoothness float, the same
	/// shape HeatmapDescription uses. IsGPUPowered and IsMultiThreaded have no setter, so the
	/// implementation decides them, while SetProcessor picks between CPU and GPU.
	/// </summary>
	public interface IFilter
	{
		#region Properties (16) 

		/// <summary>
		/// Gets or sets the coast offset.
		/// </summary>
		/// <value>The coast offset.</value>
		float CoastOffset { get; set; }

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		string Description { get; set; }

		/// <summary>
		/// Gets the filter category.
		/// </summary>
		/// <value>The filter category.</value>
		FilterType FilterType { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is g pu powered.
		/// </summary>
		/// <value><c>true</c> if this instance is g pu powered; otherwise, <c>false</c>.</value>
		bool IsGPUPowered { get; }

		/// <summary>
		/// Gets or sets a value indicating whether this instance is enabled.
		/// </summary>
		/// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
		bool IsEnabled { get; set; }

		/// <summary>
		/// Gets a value indicating whether this instance is multi threaded.
		/// </summary>
		/// <value><c>true</c> if this instance is multi threaded; otherwise, <c>false</c>.</value>
		bool IsMultiThreaded { get; }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		string Name { get; set; }

		/// <summary>
		/// Gets or sets the library.
		/// </summary>
		/// <value>The library.</value>
		string Library { get; set; }

		/// <summary>
		/// Gets or sets the mean sea level.
		/// </summary>
		/// <value>The mean sea level.</value>
		MeanSeaLevelType MeanSeaLevelType { get; set; }

		/// <summary>
		/// Gets or sets the preview.
		/// </summary>
		/// <value>The preview.</value>
		Texture Preview { get; set; }

		/// <summary>
		/// Gets or sets the levels.
		/// </summary>
		/// <value>The levels.</value>
		List<IFilterValue> Levels { get; set; }

		/// <summary>
		/// Gets or sets the values.
		/// </summary>
		/// <value>The values.</value>
		List<IFilterValue> Values { get; set; }

		/// <summary>
		/// Gets or sets the slope constraint.
		/// </summary>
		/// <value>The slope constraint.</value>
		FloatRange TerrainSlope { get; set; }

		/// <summary>
		/// Gets or sets the slope smoothness.
		/// </summary>
		/// <value>The slope smoothness.</value>
		float TerrainSlopeSmoothness { get; set; }

		/// <summary>
		/// Gets or sets the height constraint.
		/// </summary>
		/// <value>The height constraint.</value>
		FloatRange TerrainHeight { get; set; }

		/// <summary>
		/// Gets or sets the height smoothness.
		/// </summary>
		/// <value>The height smoothness.</value>
		float TerrainHeightSmoothness { get; set; }

		#endregion Properties 

		#region Methods (7) 

		/// <summary>
		/// Gets a filterlevel by its name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>IFilterValue.</returns>
		IFilterValue GetFilterLevel(string name);

		/// <summary>
		/// Gets the value of a filter by its name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>IFilterValue.</returns>
		IFilterValue GetFilterValue(string name);

		/// <summary>
		/// Called when a filter is added, removed or moved.
		/// </summary>
		void OnEnable();

		/// <summary>
		/// Processes the specified process.
		/// </summary>
		/// <param name="desc">The desc.</param>
		void Process(IProcessDescription desc);

		/// <summary>
		/// Resets this instance.
		/// </summary>
		void Reset();

		/// <summary>
		/// Resets the strengths.
		/// </summary>
		void ResetLevelStrengths();

		/// <summary>
		/// Sets the processor.
		/// </summary>
		/// <param name="type">The type.</param>
		void SetProcessor(ProcessorType type);

		#endregion Methods 
	}
}
