/*
 * Stateless marker attribute, applicable to methods only, with nothing stored.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class RazorHelperCommonAttribute : Attribute
	{
		public RazorHelperCommonAttribute() {
		}
	}
}
