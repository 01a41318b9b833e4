/*
 * Marker attribute with no state, allowed on methods and properties only.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
	internal sealed class AspDataFieldAttribute : Attribute
	{
		public AspDataFieldAttribute() {
		}
	}
}
