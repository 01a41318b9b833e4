using System;

namespace Dalledor.FFmpeg
{
    // Reading the picture of an encoded image held in a span.
    public partial class SingleVideoFrameReader
    {
        public unsafe void ReadFrame(VideoFrame videoFrame, ReadOnlySpan<byte> data)
        {
            fixed (byte* pointer = data)
            {
                ReadFrame(videoFrame, pointer, data.Length);
            }
        }
    }
}
