/*
 * Settings read by VideoFrameSequence and VideoFrameEnumerator. A null DecoderCodecContextFactory
 * or VideoStreamPicker makes the enumerator create a DecoderCodecContextFactory or look up a video
 * stream itself.
 */
using System;

namespace Dalledor.FFmpeg
{
    public class VideoFrameEnumeratorOptions
    {
        public VideoFrameEnumeratorOptions()
        {
        }

        public InputContextOptions InputContextOptions
        {
            get;
            set;
        }

        public IDecoderCodecContextFactory DecoderCodecContextFactory
        {
            get;
            set;
        }

        public Func<InputContext, InputMediaStream> VideoStreamPicker
        {
            get;
            set;
        }

        public bool ReuseVideoFrame
        {
            get;
            set;
        }

        public bool SuppressDecodingErrors
        {
            get;
            set;
        }
    }
}
