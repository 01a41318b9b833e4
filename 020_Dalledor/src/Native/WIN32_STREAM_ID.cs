/*
 * Header that precedes each backup stream. With Pack 4 it is 4 + 4 + 8 + 4 = 20 bytes, followed by
 * a dwStreamNameSize-byte name.
 */
using System;
using System.Runtime.InteropServices;

namespace Native;

[StructLayout(LayoutKind.Sequential, Pack = 4)]
struct WIN32_STREAM_ID
{
    public BACKUP dwStreamId;
    public STREAM dwStreamAttributes;
    public UInt64 Size;
    public UInt32 dwStreamNameSize;
};
