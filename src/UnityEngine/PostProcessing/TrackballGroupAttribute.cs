/*
 * Inspector property attribute with no data, serving purely as a marker.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEngine.PostProcessing
{
	public sealed class TrackballGroupAttribute : PropertyAttribute
	{
		public TrackballGroupAttribute()
		{
		}
	}
}
