using System.Diagnostics.CodeAnalysis;

namespace FFmpeg {
    /// <summary>
    /// Provides access to the native libraries.
    /// </summary>
    internal static partial class lib {
        /// <summary>
        /// Gets the <see cref="avutil"/> library.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "This is a native library reference.")]
        public static avutil avutil { get; }
        
        /// <summary>
        /// Gets the <see cref="swscale"/> library.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "This is a native library reference.")]
        public static swscale swscale { get; }
        
        /// <summary>
        /// Gets the <see cref="swresample"/> library.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "This is a native library reference.")]
        public static swresample swresample { get; }
        
        /// <summary>
        /// Gets the <see cref="avcodec"/> library.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "This is a native library reference.")]
        public static avcodec avcodec { get; }
        
        /// <summary>
        /// Gets the <see cref="avformat"/> library.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "This is a native library reference.")]
        public static avformat avformat { get; }
        
        /// <summary>
        /// Gets the <see cref="postproc"/> library.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "This is a native library reference.")]
        public static postproc postproc { get; }
        
        /// <summary>
        /// Gets the <see cref="avfilter"/> library.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "This is a native library reference.")]
        public static avfilter avfilter { get; }
        
        /// <summary>
        /// Gets the <see cref="avdevice"/> library.
        /// </summary>
        [SuppressMessage("ReSharper", "InconsistentNaming", Justification = "This is a native library reference.")]
        public static avdevice avdevice { get; }
    }
}
