namespace Dalledor.FFmpeg;

/// <summary>
/// What is known of the packet a frame was decoded from.
/// </summary>
public interface IPacketInfo
{
    IInputMediaStream Stream { get; }

    int Serial { get; }

    bool TryGetValue<T>(PacketInfoKey<T> key, out T value);

    void CopyTo(PacketInfoContainer container, bool resetTarget = true);
}
