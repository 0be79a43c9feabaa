using WorldCreatorEngine.UI;
using WorldCreatorEngine.Enumerations;

namespace WorldCreatorEngine.Generators
{
	/// <summary>
	/// Generate takes GeneratorType flags, so one call can ask for several stages, such as Terrain
	/// | Texturing, or All. Dispose is declared here rather than through IDisposable, so a using
	/// block will not call it.
	/// </summary>
	public interface IGenerator
	{
		#region Properties (5) 

		/// <summary>
		/// Gets the general.
		/// </summary>
		/// <value>The general.</value>
		UIGeneral General { get; }

		/// <summary>
		/// Gets the heightmap.
		/// </summary>
		/// <value>The heightmap.</value>
		UnityEngine.Texture2D Heightmap { get; }

		/// <summary>
		/// Gets the source data.
		/// </summary>
		/// <value>The source data.</value>
		float[,] SourceData { get; }

		/// <summary>
		/// Gets the texturing.
		/// </summary>
		/// <value>The texturing.</value>
		UITexturing Texturing { get; }

		/// <summary>
		/// Gets the vegetation.
		/// </summary>
		/// <value>The vegetation.</value>
		UIObjects Vegetation { get; }

		#endregion Properties 

		#region Methods (4) 

		/// <summary>
		/// Generates the specified generator type.
		/// </summary>
		/// <param name="generatorType">Type of the generator.</param>
		void Generate(GeneratorType generatorType);

		/// <summary>
		/// Generates a preview texture.
		/// </summary>
		void GeneratePreview();

		/// <summary>
		/// Applies the current settings to a material.
		/// </summary>
		void ApplyMaterialValues();

		/// <summary>
		/// Disposes allocated resources.
		/// </summary>
		void Dispose();
		#endregion Methods 
	}
}
