/*
 * Stateless marker attribute that can be applied to properties only.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class XamlItemStyleOfItemsControlAttribute : Attribute
	{
		public XamlItemStyleOfItemsControlAttribute() {
		}
	}
}
