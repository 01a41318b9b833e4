/*
 * Reads metadata objects by string key; TryReadData reports absence through a bool.
 */
namespace CarControl
{
    public interface IMetadataReader
    {
        object ReadData(string key);
        bool TryReadData(string key, out object data);
    }
}
