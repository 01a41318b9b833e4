/*
 * Bit flags on a packet, such as key, corrupt or discard.
 */
using System;

namespace Dalledor.FFmpeg {
    [Flags]
    public enum PacketFlags {
        None = 0,
        Key = 1 << 0,
        Corrupt = 1 << 1,
        Discard = 1 << 2,
        Trusted = 1 << 3,
        Disposable = 1 << 4,
    }
}
