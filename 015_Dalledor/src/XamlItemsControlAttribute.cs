/*
 * Stateless marker attribute, applicable once per class, storing nothing.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Class)]
	internal sealed class XamlItemsControlAttribute : Attribute
	{
		public XamlItemsControlAttribute() {
		}
	}
}
