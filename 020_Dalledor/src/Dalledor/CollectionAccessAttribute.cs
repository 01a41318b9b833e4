using System;

namespace Dalledor;

/// <summary>
/// Indicates how method, constructor invocation, or property access
/// over collection type affects the contents of the collection.
/// Use <see cref="CollectionAccessType"/> to specify the type of the collection access
/// </summary>
[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property)]
internal sealed class CollectionAccessAttribute : Attribute
{
    /// <summary>
    /// The access kind is set once here and is read-only afterwards, so each annotated member
    /// carries one fixed value.
    /// </summary>
    public CollectionAccessAttribute(CollectionAccessType collectionAccessType)
    {
        CollectionAccessType = collectionAccessType;
    }

    public CollectionAccessType CollectionAccessType { get; }
}
