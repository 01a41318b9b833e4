using System;

namespace Dalledor.FFmpeg;

/// <summary>
/// Takes the packets, flush markers and end-of-stream markers a stream publishes.
/// </summary>
public interface IPacketReceiver
{
    bool TryEnqueuePacket(IInputMediaStream stream, Packet packet, DateTimeOffset timestamp);

    bool TryEnqueueFlushPacket(IInputMediaStream stream, DateTimeOffset timestamp);

    bool TryEnqueueNullPacket(IInputMediaStream stream, DateTimeOffset timestamp);
}
