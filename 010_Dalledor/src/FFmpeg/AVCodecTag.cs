// FFmpeg 5.1's struct AVCodecTag (libavformat/internal.h): the entries of the codec tag tables
// that AVInputFormat.codec_tag and AVOutputFormat.codec_tag point to, ended by an AV_CODEC_ID_NONE entry.

// ReSharper disable InconsistentNaming
#pragma warning disable 1591

namespace FFmpeg
{
    internal struct AVCodecTag
    {
        public AVCodecID id;
        /// <summary>unsigned int tag (a FourCC or a WAVE id); read as the int the codec tag wrappers take.</summary>
        public int tag;
    }
}
