using System;

namespace FFmpeg {
    /// <summary>
    /// This attribute identifies the minimum version of the native library required by the decorated class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    internal sealed class MinimumVersionAttribute : Attribute {
        /// <summary>
        /// Initializes the <see cref="MinimumVersionAttribute" /> class with the specified version numbers.
        /// </summary>
        /// <param name="major">The major version number.</param>
        /// <param name="minor">The minor version number.</param>
        /// <param name="micro">The micro version number.</param>
        public MinimumVersionAttribute(ushort major, byte minor, byte micro) {
            // Each part is kept separately. The byte-typed minor and micro cannot exceed 255,
            // matching the 8-bit fields FFmpegVersion packs them into.
            Major = major;
            Minor = minor;
            Micro = micro;
        }

        /// <inheritdoc cref="FFmpegVersion.Major"/>
        public ushort Major { get; }

        /// <inheritdoc cref="FFmpegVersion.Minor"/>
        public byte Minor { get; }
        
        /// <inheritdoc cref="FFmpegVersion.Micro"/>
        public byte Micro { get; }
    }
}
