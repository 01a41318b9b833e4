using System;
using FFmpeg;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Represents the metadata describing frame-packed stereoscopic video layout.
    /// </summary>
    /// <param name="Type">The descriptor of the 2D image layout of the output(s).</param>
    /// <param name="Flags">The 2D image layout flags.</param>
    /// <param name="View">The view in which the image(s) should be displayed.</param>
    public readonly record struct Stereo3D(Stereo3DType Type, Stereo3DFlags Flags, Stereo3DView View) {
        /// <summary>
        /// Flags are cast to the enum bit for bit, so undefined bits are kept.
        /// </summary>
        internal unsafe Stereo3D(AVStereo3D* stereo3D)
            : this((Stereo3DType)(*stereo3D).type, (Stereo3DFlags)(*stereo3D).flags, (Stereo3DView)(*stereo3D).view) {
            
        }

        /// <summary>
        /// The inverse of the pointer constructor for all three fields.
        /// </summary>
        internal AVStereo3D ToNative() {
            return new AVStereo3D {
                flags = (int)Flags,
                type =  (AVStereo3DType)Type,
                view = (AVStereo3DView)View,
            };
        }
    }
}
