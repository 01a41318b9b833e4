namespace Dalledor.FFmpeg;

/// <summary>
/// A stream of an input context, which hands its packets to the attached receivers.
/// </summary>
public interface IInputMediaStream : IMediaStream
{
    bool IsRealtime { get; }

    Discard Discard { get; set; }

    void AttachPacketReceiver(IPacketReceiver packetReceiver);

    void DetachPacketReceiver(IPacketReceiver packetReceiver);
}
