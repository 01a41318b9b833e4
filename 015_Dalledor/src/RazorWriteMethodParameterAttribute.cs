/*
 * Stateless marker attribute that can be applied to parameters only.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Parameter)]
	internal sealed class RazorWriteMethodParameterAttribute : Attribute
	{
		public RazorWriteMethodParameterAttribute() {
		}
	}
}
