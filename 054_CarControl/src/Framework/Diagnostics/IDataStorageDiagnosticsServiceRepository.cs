/*
 * Maps string keys to data storage diagnostics services. Both the key list and Get results are
 * marked non-null.
 */
using System.Collections.Generic;
using Dalledor;

namespace CarControl.Framework.Diagnostics
{
    public interface IDataStorageDiagnosticsServiceRepository
    {
        [NotNull]
        IReadOnlyList<string> Keys { get; }

        [NotNull]
        IDataStorageDiagnosticsService Get(string key);
    }
}
