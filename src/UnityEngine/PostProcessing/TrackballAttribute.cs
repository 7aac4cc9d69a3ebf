/*
 * Inspector property attribute that only stores a method name string, exactly as given.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEngine.PostProcessing
{
	public sealed class TrackballAttribute : PropertyAttribute
	{
		public readonly string method;

		public TrackballAttribute(string method)
		{
			this.method = method;
		}
	}
}
