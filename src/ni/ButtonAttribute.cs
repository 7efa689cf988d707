/*
 * Marker attribute with no data, allowed only on methods.
 */
using System;

namespace ni
{
	[AttributeUsage(AttributeTargets.Method)]
	public class ButtonAttribute : Attribute
	{
	}
}
