using FFmpeg;

namespace Dalledor.FFmpeg
{
    // The picture buffers of a video frame (av_frame_get_buffer, av_frame_make_writable).
    public partial class VideoFrame
    {
        /// <summary>
        /// The stride in bytes of the plane at <paramref name="index"/> (0 to 7).
        /// </summary>
        public unsafe int GetLinesize(int index)
        {
            Verify.Argument.IsTrue(index >= 0 && index < 8, nameof(index), "Index must be in range 0-7.");
            return SafeGetPointer()->linesize[index];
        }

        /// <summary>
        /// Makes sure the frame's data is its own, copying it when the buffers are shared.
        /// </summary>
        public unsafe void MakeWritable() => Library.ThrowOnError(lib.avutil.av_frame_make_writable(SafeGetPointer()));

        /// <summary>
        /// Drops the frame's data and allocates new buffers for a picture of the format and size;
        /// false when FFmpeg cannot.
        /// </summary>
        public unsafe bool TryAllocateBuffer(PixelFormat pixelFormat, int width, int height)
        {
            var frame = SafeGetPointer();
            lib.avutil.av_frame_unref(frame);
            frame->format = (int)pixelFormat;
            frame->width = width;
            frame->height = height;
            return lib.avutil.av_frame_get_buffer(frame, 0) >= 0;
        }
    }
}
