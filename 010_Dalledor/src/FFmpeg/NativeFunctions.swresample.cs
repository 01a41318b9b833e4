/*
 * Exposes the native swresample library's exported functions as unmanaged Cdecl function-pointer
 * fields, keeping one Library for lookups and releasing it on Dispose. The class attributes read
 * the version through swresample_version and accept 4.0.100 through 4.255.255. Packed as an
 * FFmpegVersion, the lower bound is (4 << 16) | 100 = 262244. LoadRequired fetches one export by
 * name and throws MissingMethodException if it cannot be found.
 */
using Native;
using System;
using System.ComponentModel;

namespace FFmpeg {
#pragma warning disable CS1591
    /// <summary>
    /// Defines native functions exported from 'swresample' library.
    /// </summary>
    [LibraryImports]
    [VersionFunction(nameof(swresample_version), typeof(FFmpegVersion), typeof(VersionChecker))]
    [Native.MinimumVersion(4, 0, 100)]
    [MaximumVersion(4, 255, 255)]
    internal unsafe sealed partial class swresample : IDisposable {
        /// <summary>
        /// Agrees with the major number of both version attributes, so a 5.x library lies above the
        /// 4.255.255 maximum.
        /// </summary>
        public const int MajorVersion = 4;

        public readonly delegate* unmanaged[Cdecl]<AVClass*> swr_get_class;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*> swr_alloc;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, int> swr_init;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, int> swr_is_initialized;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, long, AVSampleFormat, int, long, AVSampleFormat, int, int, void*, SwrContext*> swr_alloc_set_opts;
        /// <summary>
        /// Takes the address of the context pointer, so the library can free the context and set
        /// the caller's pointer to null.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<SwrContext**, void> swr_free;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, void> swr_close;
        /// <summary>
        /// The arguments are the context, the output planes, the output capacity in samples per
        /// channel, the input planes and the input sample count per channel. The result is the
        /// number of samples output per channel, or a negative error code.
        /// </summary>
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, byte**, int, byte**, int, int> swr_convert;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, long, long> swr_next_pts;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, int, int, int> swr_set_compensation;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, int*, int> swr_set_channel_mapping;
        public readonly delegate* unmanaged[Cdecl]<ulong, ulong, double, double, double, double, double, double*, int, AVMatrixEncoding, void*, int> swr_build_matrix;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, double*, int, int> swr_set_matrix;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, int, int> swr_drop_output;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, int, int> swr_inject_silence;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, long, long> swr_get_delay;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, int, int> swr_get_out_samples;
        public readonly delegate* unmanaged[Cdecl]<uint> swresample_version;
        public readonly delegate* unmanaged[Cdecl]<sbyte*> swresample_configuration;
        public readonly delegate* unmanaged[Cdecl]<sbyte*> swresample_license;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, AVFrame*, AVFrame*, int> swr_convert_frame;
        public readonly delegate* unmanaged[Cdecl]<SwrContext*, AVFrame*, AVFrame*, int> swr_config_frame;

        private readonly Library _library;

        public readonly FFmpegVersion Version;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private IntPtr __generated__LoadRequired(string methodName) {
            var address = _library.GetFunctionPointer(methodName);
            if (address != IntPtr.Zero)
                return address;
            // Only a missing swresample_version leaves Version out of the message, since that is
            // the function the attributes name for reading it.
            if (methodName != nameof(swresample_version))
                throw new MissingMethodException($"swresample v{Version}: {methodName} not found.");
            throw new MissingMethodException($"swresample: {methodName} not found.");
        }

        public void Dispose() => _library.Dispose();
    }
#pragma warning restore CS1591
}
