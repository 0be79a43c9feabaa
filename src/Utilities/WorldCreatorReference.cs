using System;

using UnityEngine;

namespace WorldCreatorEngine.Utilities
{
	/// <summary>
	/// A script that contains the relative paths to an asset.
	/// </summary>
	/// <example>Use this script to store a reference to an embedded document that are part of this plugin.</example>
	[Serializable]
	public class WorldCreatorReference : MonoBehaviour
	{
		#region Fields (2) 

		/// <summary>
		/// HideInInspector hides these fields in the Inspector but Unity still serializes them, so
		/// they are set from code.
		/// </summary>
		[HideInInspector]
		public string Filename;

		[HideInInspector]
		public string Path;

		#endregion Fields 
	}
}
