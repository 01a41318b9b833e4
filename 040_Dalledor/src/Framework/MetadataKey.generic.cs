namespace Dalledor.Framework;

/// <summary>
/// A metadata key whose values are of type <typeparamref name="T"/>.
/// </summary>
public sealed class MetadataKey<T>
{
    public MetadataKey(MetadataKeyNamespace @namespace, int id)
    {
        Key = new MetadataKey(@namespace, id);
    }

    /// <summary>
    /// Gets the untyped key, under which the value is read back as <typeparamref name="T"/>.
    /// </summary>
    public MetadataKey Key { get; }
}
