/*
 * Stateless marker attribute, accepted on methods and on properties.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
	internal sealed class AspDataFieldsAttribute : Attribute
	{
		public AspDataFieldsAttribute() {
		}
	}
}
