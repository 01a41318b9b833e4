/*
 * Stateless marker attribute that may be placed on properties only.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class RazorLayoutAttribute : Attribute
	{
		public RazorLayoutAttribute() {
		}
	}
}
