namespace Dalledor.Framework;

/// <summary>
/// Takes metadata values.
/// </summary>
public interface IMetadataReceiver
{
    void SetValue<T>(MetadataKey<T> key, T value);

    void SetValue<T>(MetadataKey key, T value);

    /// <summary>
    /// Clears every value; with <paramref name="keepEntries"/> the storage is kept for reuse by the
    /// next values.
    /// </summary>
    void Reset(bool keepEntries = false);
}
