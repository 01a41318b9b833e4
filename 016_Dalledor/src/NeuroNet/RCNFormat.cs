/*
 * Supplies the RCN storage format, which wraps a readable stream in an RCNReader.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Dalledor.NeuroNet;

/// <summary>
/// Binary RCN storage format.</summary>
internal sealed class RCNFormat : IStorageFormat
{
    #region IStorageFormat

    public IStorageReader CreateReader(Stream stream)
    {
        return new RCNReader(stream);
    }

    #endregion
}
