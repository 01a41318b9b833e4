/*
 * Reads trigger metadata by key. ReadData may return null, and TryReadData reports presence
 * through its bool result.
 */
using Dalledor;

namespace CarControl.Framework.Triggers
{
    public interface ITriggerMetadataReader
    {
        [IsMayNotHaveValue]
        object ReadData(string key);

        bool TryReadData(string key, [IsMayNotHaveValue]out object data);
    }
}
