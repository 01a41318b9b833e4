using System.Collections.Concurrent;

namespace Dalledor.Framework;

/// <summary>
/// Groups metadata keys; keys of different namespaces never clash even with equal ids. There is
/// one instance per name.
/// </summary>
public sealed class MetadataKeyNamespace
{
    private MetadataKeyNamespace(string name)
    {
        Name = name;
    }

    public static MetadataKeyNamespace Get(string name)
    {
        Verify.Argument.IsNotNull(name, nameof(name));

        return _namespaces.GetOrAdd(name, n => new MetadataKeyNamespace(n));
    }

    public string Name { get; }

    private static readonly ConcurrentDictionary<string, MetadataKeyNamespace> _namespaces =
        new ConcurrentDictionary<string, MetadataKeyNamespace>();
}
