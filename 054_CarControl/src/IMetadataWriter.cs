/*
 * Writes metadata by string key; freezing yields the entries as a read-only dictionary.
 */
using System.Collections.Generic;

namespace CarControl
{
    public interface IMetadataWriter : IFreezable<IReadOnlyDictionary<string, object>>
    {
        void WriteData(string key, object data);
    }
}
