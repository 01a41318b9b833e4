/*
 * Property-level attribute carrying a single boolean flag, fixed at construction and exposed
 * through a read-only property.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class AspTypePropertyAttribute : Attribute
	{
		public AspTypePropertyAttribute(bool createConstructorReferences) {
			this.CreateConstructorReferences = createConstructorReferences;
		}

		public bool CreateConstructorReferences { get; }
	}
}
