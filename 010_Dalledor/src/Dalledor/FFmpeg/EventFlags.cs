namespace Dalledor.FFmpeg
{
    /// <summary>
    /// The bits of event_flags of AVFormatContext and AVStream (FFmpeg 5.1: AVFMT_EVENT_FLAG_*,
    /// AVSTREAM_EVENT_FLAG_*), which the demuxer sets and the reader clears.
    /// </summary>
    internal static class EventFlags
    {
        public const int MetadataUpdated = 0x0001;

        /// <summary>
        /// Bit 1 of a stream's flags (AVSTREAM_EVENT_FLAG_NEW_PACKETS in FFmpeg 5.1).
        /// </summary>
        public const int StreamParametersChanged = 1 << 1;
    }
}
