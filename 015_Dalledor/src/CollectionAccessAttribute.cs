/*
 * Attribute for constructors, methods and properties that stores one CollectionAccessType value
 * given at construction; it cannot be applied more than once to the same target.
 */
namespace Dalledor
{
	using System;

	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property)]
	internal sealed class CollectionAccessAttribute : Attribute
	{
		public CollectionAccessAttribute(CollectionAccessType collectionAccessType) {
			this.CollectionAccessType = collectionAccessType;
		}

		public CollectionAccessType CollectionAccessType { get; }
	}
}
