namespace Dalledor.Framework;

/// <summary>
/// Metadata that comes with a piece of data, such as a frame's timestamps.
/// </summary>
public interface IMetadataProvider
{
    /// <summary>
    /// Returns false when no value is set under <paramref name="key"/> or it was set as another
    /// type than <typeparamref name="T"/>.
    /// </summary>
    bool TryGetValue<T>(MetadataKey key, out T value);

    /// <summary>
    /// Sets every value in <paramref name="receiver"/>; with <paramref name="reset"/> the receiver
    /// is cleared first, so it keeps no value of its own.
    /// </summary>
    void CopyTo(IMetadataReceiver receiver, bool reset);
}
