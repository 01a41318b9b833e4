/*
 * Holds one record's values as text keyed by long ids. The dictionary must be non-null.
 */
using Dalledor;
using Dalledor.Verify;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public sealed class DataDirectoryRecordData
    {
        [NotNull]
        public IReadOnlyDictionary<long, string> ValuesData { get; }

        public DataDirectoryRecordData(IReadOnlyDictionary<long, string> valuesData)
        {
            Argument.IsNotNull(valuesData, nameof(valuesData));
            // The dictionary is kept by reference, not copied.
            ValuesData = valuesData;
        }
    }
}
