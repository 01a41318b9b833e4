using System;

namespace Dalledor.Framework;

/// <summary>
/// Names a metadata value by namespace and id; the value's type is given where it is set or read.
/// </summary>
public readonly struct MetadataKey : IEquatable<MetadataKey>
{
    public MetadataKey(MetadataKeyNamespace @namespace, int id)
    {
        Verify.Argument.IsNotNull(@namespace, nameof(@namespace));

        Namespace = @namespace;
        Id = id;
    }

    public MetadataKeyNamespace Namespace { get; }

    public int Id { get; }

    public bool Equals(MetadataKey other)
    {
        return ReferenceEquals(Namespace, other.Namespace) && Id == other.Id;
    }

    public override bool Equals(object obj)
    {
        return obj is MetadataKey other && Equals(other);
    }

    public override int GetHashCode()
    {
        return ((Namespace?.GetHashCode() ?? 0) * 397) ^ Id;
    }
}
