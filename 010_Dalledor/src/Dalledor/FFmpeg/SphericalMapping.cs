using FFmpeg;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Represents metadata about the spherical video mapping.
    /// </summary>
    public readonly struct SphericalMapping {
        /// <summary>
        /// Copies each field out of the native struct at construction time, so the wrapper stays
        /// valid after the native mapping is freed.
        /// </summary>
        internal unsafe SphericalMapping(AVSphericalMapping* mapping) {
            Yaw = (*mapping).yaw;
            Pitch = (*mapping).pitch;
            Roll = (*mapping).roll;
            // The enum is cast without checking, so values the enum does not define pass through
            // unchanged.
            Projection = (SphericalProjection)(*mapping).projection;
            // v-nb: The below fields are valid if projection is Projection.Equirectangular, otherwise set to 0.
            BoundLeft = (*mapping).bound_left;
            // Bounds are copied whatever the projection is. They are only meaningful for
            // equirectangular projection and are zero otherwise.
            BoundTop = (*mapping).bound_top;
            BoundRight = (*mapping).bound_right;
            BoundBottom = (*mapping).bound_bottom;
            // v-nb: This field represents the amount of data appended as a footer to the image buffers,
            // so that they meet the constraint: "Video frames must be stored as rectangles whose height
            // and width are integer powers of 2, greater than or equal to 32 pixels" as defined in the
            // Spherical Video V2 RFC 9 - 2.2.1. Do not assign this field to AVFrame->crop_right or
            // AVFrame->crop_bottom.
            Padding = (*mapping).padding;
        }

        /// <summary>
        /// Rotation around the vertical axis measured in 2^-16 degree clockwise from center to center.
        /// </summary>
        public int Yaw { get; }

        /// <summary>
        /// Rotation around the lateral axis measured in 2^-16 degree clockwise from center to center.
        /// </summary>
        public int Pitch { get; }

        /// <summary>
        /// Rotation around the longitudinal axis measured in 2^-16 degree clockwise from center to center.
        /// </summary>
        public int Roll { get; }

        /// <summary>
        /// The indicator of the specific projection type used for the video.
        /// </summary>
        public SphericalProjection Projection { get; }

        /// <summary>
        /// Sets the bounding fields described by the video projection type measured as a percentage of the total image size.
        /// <para/>  
        /// Left bound of video projection in units of 2^-32 as percentage of the total image width (left is 0%).
        /// </summary>
        public uint BoundLeft { get; }

        /// <summary>
        /// Sets the bounding fields described by the video projection type measured as a percentage of the total image size.
        /// 
        /// Top bound of video projection in units of 2^-32 as percentage of the total image height (top is 0%).
        /// </summary>
        public uint BoundTop { get; }


        /// <summary>
        /// Sets the bounding fields described by the video projection type measured as a percentage of the total image size.
        /// 
        /// Right side of video projection in units of 2^-32 as percentage of the total image width (top is 0%). The right bound should be greater than or equal to left bound, and BoundLeft + BoundRight &lt; 2^32.
        /// </summary>
        public uint BoundRight { get; }

        /// <summary>
        /// Sets the bounding fields described by the video projection type measured as a percentage of the total image size.
        /// 
        /// Bottom bound of video projection in units of 2^-32 as percentage of the total image height (top is 0%). The bottom bound should be greater than or equal to the top bound, and BoundTop + BoundBottom &lt; 2^32.
        /// </summary>
        public uint BoundBottom { get; }


        /// <summary>
        /// Sets metadata for padding that must be applied to the above bound view. This field represents the amount of data appended as a
        /// footer to the image buffers, so that they meet the constraint: "Video frames must be stored as rectangles whose height and width are
        /// integer powers of 2, greater than or equal to 32 pixels" as defined in the Spherical Video V2 RFC 9 - 2.2.1. Do not assign this field
        /// to AVFrame->crop_right or AVFrame->crop_bottom.
        /// <para/>  
        /// The value is expected to be a multiple of 2^(-16) of the video frame width or height, depending on the position of the padding and the total
        /// number of pixels horizontally/vertically.
        /// </summary>
        public uint Padding { get; }
    }
}
