/*
 * Stateless marker attribute, allowed on methods only, storing no values.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class RazorWriteLiteralMethodAttribute : Attribute
	{
		public RazorWriteLiteralMethodAttribute() {
		}
	}
}
