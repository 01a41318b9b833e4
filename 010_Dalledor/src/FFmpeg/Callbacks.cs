// The callback types of FFmpeg 5.1's structs (from Debian's libav*-dev headers), as delegates
// that marshal to C functions, nested in the struct whose field takes them.
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming
#pragma warning disable 1591

namespace FFmpeg
{
    internal unsafe partial struct AVIOContext
    {
        /// <summary>int (*read_packet)(void *opaque, uint8_t *buf, int buf_size)</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int read_packet_callback(void* opaque, byte* buf, int buf_size);

        /// <summary>int (*write_packet)(void *opaque, uint8_t *buf, int buf_size)</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int write_packet_callback(void* opaque, byte* buf, int buf_size);

        /// <summary>int64_t (*seek)(void *opaque, int64_t offset, int whence)</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate long seek_callback(void* opaque, long offset, int whence);
    }

    internal unsafe partial struct AVCodecContext
    {
        /// <summary>enum AVPixelFormat (*get_format)(struct AVCodecContext *s, const enum AVPixelFormat *fmt)</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate AVPixelFormat get_format_callback(AVCodecContext* s, AVPixelFormat* fmt);
    }

    internal unsafe partial struct AVIOInterruptCB
    {
        /// <summary>int (*callback)(void*)</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int Callback(void* opaque);
    }
}
