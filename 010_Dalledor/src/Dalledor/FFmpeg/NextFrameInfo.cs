/*
 * Immutable description of the frame next in line in a frame queue, or NotAvailable when none is
 * queued.
 */
namespace Dalledor.FFmpeg
{
    public readonly struct NextFrameInfo
    {
        /// <summary>
        /// Shared value for no next frame: unavailable, no stream, serial 0, timestamp
        /// long.MinValue.
        /// </summary>
        public static readonly NextFrameInfo NotAvailable = new NextFrameInfo(false, null, 0, long.MinValue);

        public NextFrameInfo(bool isAvailable, IInputMediaStream stream, int serial, long timestamp)
        {
            IsAvailable = isAvailable;
            Stream = stream;
            Serial = serial;
            Timestamp = timestamp;
        }

        public bool IsAvailable { get; }

        public IInputMediaStream Stream { get; }

        public int Serial { get; }

        public long Timestamp { get; }
    }
}
