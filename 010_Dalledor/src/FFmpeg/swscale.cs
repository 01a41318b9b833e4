/*
 * Binds libswscale exports as unmanaged cdecl function pointers held in readonly fields, next to
 * the loaded library that supplies their addresses. __generated__LoadRequired resolves one export
 * by name and throws MissingMethodException when it is absent. Dispose releases the library, so no
 * pointer field should be called afterwards.
 */
using System;
using System.ComponentModel;
using Native;

namespace FFmpeg {
#pragma warning disable CS1591
    /// <summary>
    /// libswscale native bindings (libswscale 6, FFmpeg 5.1).
    /// </summary>
    [LibraryImports]
    [VersionFunction(nameof(swscale_version), typeof(FFmpegVersion), typeof(VersionChecker))]
    [Native.MinimumVersion(6, 0, 100)]
    [MaximumVersion(6, 255, 255)]
    internal unsafe sealed partial class swscale : IDisposable {
        /// <summary>
        /// The initializer passes this to the library finder to pick the file name; it should match
        /// the major bounds of 6 in the version attributes above.
        /// </summary>
        public const int MajorVersion = 6;

        public readonly delegate* unmanaged[Cdecl]<uint> swscale_version;
        public readonly delegate* unmanaged[Cdecl]<sbyte*> swscale_configuration;
        public readonly delegate* unmanaged[Cdecl]<sbyte*> swscale_license;
        public readonly delegate* unmanaged[Cdecl]<AVClass*> sws_get_class;
        public readonly delegate* unmanaged[Cdecl]<SwsContext*> sws_alloc_context;
        public readonly delegate* unmanaged[Cdecl]<SwsContext*, SwsFilter*, SwsFilter*, int> sws_init_context;
        public readonly delegate* unmanaged[Cdecl]<SwsContext*, void> sws_freeContext;
        public readonly delegate* unmanaged[Cdecl]<AVPixelFormat, int> sws_isSupportedInput;
        public readonly delegate* unmanaged[Cdecl]<AVPixelFormat, int> sws_isSupportedOutput;
        public readonly delegate* unmanaged[Cdecl]<SwsContext*, byte**, int*, int, int, byte**, int*, int> sws_scale;
        public readonly delegate* unmanaged[Cdecl]<SwsContext*, AVFrame*, AVFrame*, int> sws_scale_frame;
        public readonly delegate* unmanaged[Cdecl]<SwsContext*, int, int, AVPixelFormat, int, int, AVPixelFormat, int, SwsFilter*, SwsFilter*, double*, SwsContext*> sws_getCachedContext;
        public readonly delegate* unmanaged[Cdecl]<SwsContext*, int*, int, int*, int, int, int, int, int> sws_setColorspaceDetails;
        public readonly delegate* unmanaged[Cdecl]<int, int*> sws_getCoefficients;

        private readonly Library _library;

        public readonly FFmpegVersion Version;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private IntPtr __generated__LoadRequired(string methodName) {
            var address = _library.GetFunctionPointer(methodName);
            // A zero address means the library has no export of that name.
            if (address != IntPtr.Zero)
                return address;
            // Only the version export's own failure leaves Version out of the message, because
            // that export is the one named as the version source.
            if (methodName != nameof(swscale_version))
                throw new MissingMethodException($"swscale v{Version}: {methodName} not found.");
            throw new MissingMethodException($"swscale: {methodName} not found.");
        }

        /// <summary>
        /// Frees the native library that every pointer field points into.
        /// </summary>
        public void Dispose() => _library.Dispose();
    }
#pragma warning restore CS1591
}
