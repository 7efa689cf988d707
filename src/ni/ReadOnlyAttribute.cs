/*
 * Data-free marker attribute, at most one per field.
 */
using System;
using UnityEngine;

namespace ni
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class ReadOnlyAttribute : PropertyAttribute
	{
	}
}
