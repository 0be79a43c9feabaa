namespace WorldCreatorEngine.Masks
{
	using System.Collections.Generic;
	using Filters;
	using UnityEngine;

	/// <summary>
	/// A Mask is a part the height map with a given Texture and a list of filters.
	/// It is possible to add multiple Masks to the generation process.
	/// </summary>
	[System.Serializable]
	public class Mask
	{
		public Texture2D Texture;
		public List<IFilter> Filters;

		public List<string> FilterNames;
		public string Name;
		public float Weight;
		public float HeightMultiplicator;

		public bool InvertMask;
		public bool IsEnabled;

		/// <summary>
		/// Every mask starts enabled, at full weight, with a height multiplier of 1 and an empty
		/// filter list, so GetFilterNames can run on a fresh mask.
		/// </summary>
		public Mask()
		{
			this.Name = "Default";
			this.Filters = new List<IFilter>();
			this.Weight = 1.0f;
			this.HeightMultiplicator = 1.0f;
			this.IsEnabled = true;
			this.InvertMask = false;
		}

		public Mask (string name)
		{
			this.Name = name;
			this.Filters = new List<IFilter>();
			this.Weight = 1.0f;
			this.HeightMultiplicator = 1.0f;
			this.IsEnabled = true;
			this.InvertMask = false;
		}

		/// <summary>
		/// Names come back in list order, so entry i labels Filters[i] in the filter selection
		/// grid.
		/// </summary>
		public string[] GetFilterNames()
		{
			return this.Filters.ConvertAll(filter => filter.Name).ToArray();
		}
	}
}
