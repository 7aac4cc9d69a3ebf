/*
 * Inspector property attribute that only stores a float minimum for the code that reads it.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEngine.PostProcessing
{
	public sealed class MinAttribute : PropertyAttribute
	{
		public readonly float min;

		public MinAttribute(float min)
		{
			this.min = min;
		}
	}
}
