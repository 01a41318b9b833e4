/*
 * Packet queue options; a single bit concerning key frames of realtime streams.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum PacketQueueFlags {
        None = 0,
        SingleKeyFrameForRealtimeStream = 1 << 0,
    }
}
