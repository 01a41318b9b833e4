/*
 * Exposes the native postproc library's exported functions as unmanaged Cdecl function-pointer
 * fields, and ties the lifetime of the loaded Library to this object. The class attributes name
 * postproc_version as the version source and accept versions 56.0.100 through 56.255.255.
 * LoadRequired resolves one export by name through the held Library and throws
 * MissingMethodException when it is absent.
 */
using Native;
using System;
using System.ComponentModel;

namespace FFmpeg {
#pragma warning disable CS1591
    /// <summary>
    /// Defines native functions exported from 'postproc' library.
    /// </summary>
    [LibraryImports]
    [VersionFunction(nameof(postproc_version), typeof(FFmpegVersion), typeof(VersionChecker))]
    [Native.MinimumVersion(56, 0, 100)]
    [MaximumVersion(56, 255, 255)]
    internal unsafe sealed partial class postproc : IDisposable {
        /// <summary>
        /// Agrees with the major number in both version attributes on the class.
        /// </summary>
        public const int MajorVersion = 56;

        public readonly delegate* unmanaged[Cdecl]<uint> postproc_version;
        public readonly delegate* unmanaged[Cdecl]<sbyte*> postproc_configuration;
        public readonly delegate* unmanaged[Cdecl]<sbyte*> postproc_license;
        public readonly delegate* unmanaged[Cdecl]<byte**, int*, byte**, int*, int, int, sbyte*, int, pp_mode*, pp_context*, int, void> pp_postprocess;
        public readonly delegate* unmanaged[Cdecl]<sbyte*, int, pp_mode*> pp_get_mode_by_name_and_quality;
        public readonly delegate* unmanaged[Cdecl]<pp_mode*, void> pp_free_mode;
        public readonly delegate* unmanaged[Cdecl]<int, int, int, pp_context*> pp_get_context;
        public readonly delegate* unmanaged[Cdecl]<pp_context*, void> pp_free_context;

        private readonly Library _library;

        public readonly FFmpegVersion Version;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private IntPtr __generated__LoadRequired(string methodName) {
            var address = _library.GetFunctionPointer(methodName);
            // A zero address means the export was not found.
            if (address != IntPtr.Zero)
                return address;
            // The message leaves out Version only when the missing export is postproc_version, the
            // function the class attributes name as the version source.
            if (methodName != nameof(postproc_version))
                throw new MissingMethodException($"postproc v{Version}: {methodName} not found.");
            throw new MissingMethodException($"postproc: {methodName} not found.");
        }

        /// <summary>
        /// Library.Dispose returns early once it has been disposed, so repeated calls here do
        /// nothing more.
        /// </summary>
        public void Dispose() => _library.Dispose();
    }
#pragma warning restore CS1591
}
