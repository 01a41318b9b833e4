using Dalledor.FFmpeg;
using global::FFmpeg;

namespace Dalledor.Imaging.FFmpeg
{
    /// <summary>
    /// Copies picture planes between a video frame and plain buffers of the frame's pixel format
    /// and size (libavutil's av_image_copy), four plane pointers and strides on each side.
    /// </summary>
    internal static unsafe class Image
    {
        public static void Copy(byte** data, int* strides, VideoFrame videoFrame)
        {
            var frame = videoFrame.RequiredPointer();
            lib.avutil.av_image_copy(&frame->data0, frame->linesize, data, strides, (AVPixelFormat)frame->format, frame->width, frame->height);
        }

        public static void Copy(VideoFrame videoFrame, byte** data, int* strides)
        {
            var frame = videoFrame.RequiredPointer();
            lib.avutil.av_image_copy(data, strides, &frame->data0, frame->linesize, (AVPixelFormat)frame->format, frame->width, frame->height);
        }
    }
}
