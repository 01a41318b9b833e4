/*
 * Marker attribute with no state, limited to properties as targets.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class XamlItemBindingOfItemsControlAttribute : Attribute
	{
		public XamlItemBindingOfItemsControlAttribute() {
		}
	}
}
