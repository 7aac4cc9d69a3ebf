using System;
using UnityEngine;
using Object = UnityEngine.Object;

// Used to get & set properties in the inspector without serializing their actual values
namespace UnityEngine.PostProcessing
{
	/// <summary>
	/// Stores the name of the property that the inspector reads and writes through.
	/// </summary>
	public sealed class GetSetAttribute : PropertyAttribute
	{
		// Name of the property to get & set
		public readonly string name;

		// Used only in the editor to know if this property has been overriden or not
		public bool dirty;

		public GetSetAttribute(string name)
		{
			this.name = name;
		}
	}
}
