/*
 * Stateless marker attribute for fields, parameters and properties that stores no values.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Property)]
	internal sealed class RegexPatternAttribute : Attribute
	{
		public RegexPatternAttribute() {
		}
	}
}
