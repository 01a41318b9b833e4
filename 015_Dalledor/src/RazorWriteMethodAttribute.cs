/*
 * Marker attribute for methods only, holding no state at all.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class RazorWriteMethodAttribute : Attribute
	{
		public RazorWriteMethodAttribute() {
		}
	}
}
