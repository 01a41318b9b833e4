using System.Diagnostics.CodeAnalysis;

namespace Dalledor.NeuroNet;

/// <summary>
/// Supported storage formats.</summary>
public static class StorageFormats
{
    /// <summary>
    /// Gets the RCN format.</summary>
    [NotNull]
    public static IStorageFormat RCN { get; } = new RCNFormat();

    /// <summary>
    /// Looking for format by file name extension.</summary>
    /// <param name="fileNameExtension">File name extension.</param>
    /// <returns>Storage format.</returns>
    /// <exception cref="NotSupportedException">Unknown file extension.</exception>
    public static IStorageFormat FromFileNameExtension(string fileNameExtension)
    {
        if (StringComparer.OrdinalIgnoreCase.Equals(fileNameExtension, ".rcn"))
            return RCN;

        throw new NotSupportedException($"Unable to find format by file extension '{fileNameExtension}'.");
    }
}
