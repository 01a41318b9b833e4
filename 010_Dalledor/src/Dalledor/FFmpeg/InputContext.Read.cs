using System.Threading;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    // Reading and seeking through libavformat (av_read_frame, avformat_seek_file).
    public sealed unsafe partial class InputContext
    {
        private const int AVERROR_EAGAIN = -11;
        private const int AVERROR_EOF = -541478725;
        private const int AVERROR_EXIT = -1414092869;

        /// <summary>
        /// Reads the next packet of any stream into <paramref name="packet"/>. With
        /// <paramref name="publish"/>, the packet (or, at the end, the end-of-stream marker) is handed
        /// to the receivers attached to its stream; a packet no receiver takes is reported as
        /// <see cref="ReadPacketStatus.Discarded"/>.
        /// </summary>
        public ReadPacketStatus ReadPacket(Packet packet, bool publish = false)
        {
            Verify.Argument.IsNotNull(packet, nameof(packet));

            var context = SafeGetPointer();
            _readSerial = Volatile.Read(ref _serial);

            int ret = lib.avformat.av_read_frame(context, packet.RequiredPointer());
            CheckEvents();

            if (ret == AVERROR_EOF || (ret < 0 && context->pb != null && context->pb->eof_reached != 0))
            {
                if (!IsEOFReached)
                {
                    IsEOFReached = true;
                    if (publish)
                    {
                        for (int i = 0; i < Streams.Count; i++)
                            Streams[i].PublishEOF();
                    }
                }

                return ReadPacketStatus.ReachedEOF;
            }

            if (ret == AVERROR_EXIT)
                return ReadPacketStatus.Aborted;

            if (ret == AVERROR_EAGAIN)
                return ReadPacketStatus.RecoverableError;

            Library.ThrowOnError(ret);
            IsEOFReached = false;

            if (publish)
            {
                int index = packet.StreamIndex;
                if (index < 0 || index >= Streams.Count || Streams[index].PublishPacket(packet) == 0)
                    return ReadPacketStatus.Discarded;
            }

            return ReadPacketStatus.Success;
        }

        /// <summary>
        /// Seeks all streams to a timestamp (in <see cref="Library.TimeBase"/> units) between
        /// <paramref name="min"/> and <paramref name="max"/>; false when the demuxer could not. On success every
        /// stream's receivers get a flush marker, so frames from before the seek are dropped.
        /// </summary>
        public bool TrySeek(long min, long timestamp, long max, SeekFlags flags = SeekFlags.None)
        {
            var context = SafeGetPointer();

            if (lib.avformat.avformat_seek_file(context, -1, min, timestamp, max, (int)flags) < 0)
                return false;

            IsEOFReached = false;
            Streams.PublishFlush();
            return true;
        }
    }
}

namespace Dalledor.FFmpeg
{
    // Pausing and resuming a network stream (av_read_pause, av_read_play). Where pause support is
    // unknown, the demuxer's answer decides it; a demuxer without support stays playing.
    public sealed unsafe partial class InputContext
    {
        private const int AVERROR_ENOSYS = -38;

        public void Pause()
        {
            var context = SafeGetPointer();
            if (_pauseSupported == false || IsPaused)
                return;

            int ret = global::FFmpeg.lib.avformat.av_read_pause(context);
            if (ret == AVERROR_ENOSYS)
            {
                _pauseSupported = false;
                return;
            }

            Library.ThrowOnError(ret);
            _pauseSupported = true;
            IsPaused = true;
        }

        public void Play()
        {
            var context = SafeGetPointer();
            if (!IsPaused)
                return;

            int ret = global::FFmpeg.lib.avformat.av_read_play(context);
            if (ret != AVERROR_ENOSYS)
                Library.ThrowOnError(ret);
            IsPaused = false;
        }
    }
}
