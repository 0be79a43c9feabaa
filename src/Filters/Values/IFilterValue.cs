using UnityEditor;
using WorldCreatorEngine.Utilities;

namespace WorldCreatorEngine.Filters.Values
{
	/// <summary>
	/// The base for typed filter values. AsBool, AsFloat and AsInt let callers read a value without
	/// knowing its concrete type.
	/// </summary>
	public interface IFilterValue
	{
		#region Properties (2) 

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>
		/// The description.
		/// </value>
		string Description { get; set; }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		string Name { get; set; }

		#endregion Properties 

		#region Methods (3) 

		// Public Methods (3) 

		/// <summary>
		/// As the bool.
		/// </summary>
		/// <returns>
		/// Returns the BoolValue.
		/// </returns>
		bool AsBool();

		/// <summary>
		/// Converts this IFilterValue to a float.
		/// </summary>
		/// <returns>
		/// Returns the FloatValue.
		/// </returns>
		float AsFloat();

		/// <summary>
		/// Converts this IFilterValue to a int.
		/// </summary>
		/// <returns>
		/// Returns the IntValue.
		/// </returns>
		int AsInt();

		#endregion Methods 
	}

	public interface IFilterValueBool : IFilterValue
	{
		bool Value { get; set; }
	}

	/// <summary>
	/// Min and Max have no setter, so callers can read the range through this interface but cannot
	/// change it.
	/// </summary>
	public interface IFilterValueFloat : IFilterValue
	{
		float Min { get; }
		float Max { get; }

		float Value { get; set; }
	}

	public interface IFilterValueInt : IFilterValue
	{
		int Min { get; }
		int Max { get; }

		int Value { get; set; }

	}
}
