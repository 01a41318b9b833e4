/*
 * Decodes the frames of one video stream in order, through IEnumerator. The constructor opens an
 * input through the factory and takes the stream from the options' picker, or else whatever
 * TryFind returns for MediaType.Video. It then opens a decoder for that stream. MoveNext asks the
 * decoder for a frame, and whenever the decoder needs input it reads packets until one from that
 * stream turns up. At the end of input the decoder is flushed. Reset seeks back to the start.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    public class VideoFrameEnumerator : IEnumerator<VideoFrame>
    {
        private Packet _packet;
        private VideoFrame _videoFrame;
        private DecoderCodecContext _codecContext;

        /// <summary>
        /// When set, an exception inside the MoveNext loop is swallowed and the loop asks the
        /// decoder again.
        /// </summary>
        private readonly bool _suppressDecodingErrors;

        /// <summary>
        /// Once the decoder has reported end of stream, MoveNext returns false without touching it
        /// until Reset clears this.
        /// </summary>
        private bool _eofReached;

        /// <summary>
        /// Holds only the chosen stream, and CurrentFrameInfo returns this object unchanged.
        /// </summary>
        private readonly PacketInfoContainer _currentFrameInfo;

        internal VideoFrameEnumerator(IFactory<InputContext> inputContextFactory, VideoFrameEnumeratorOptions options)
        {
            Verify.Argument.IsNotNull(inputContextFactory, nameof(inputContextFactory));
            Verify.Argument.IsNotNull(options, nameof(options));

            // On any failure, the input context and decoder opened so far are disposed before the
            // exception is passed on.
            try
            {
                this.InputContext = inputContextFactory.Create();
                
                if (this.InputContext == null)
                    throw new FFmpegException("Failed to create InputContext.");

                Func<InputContext, InputMediaStream> streamPicker = options.VideoStreamPicker;
                var inputStream = streamPicker != null
                    ? streamPicker(this.InputContext)
                    : this.InputContext.Streams.TryFind(MediaType.Video);

                this.InputStream = inputStream ?? throw new FFmpegException("Video stream was not found.");

                IDecoderCodecContextFactory decoderFactory = options.DecoderCodecContextFactory ?? new DecoderCodecContextFactory();
                _codecContext = decoderFactory.OpenDecoderFor(this.InputStream);

                this.ReuseVideoFrame = options.ReuseVideoFrame;

                _suppressDecodingErrors = options.SuppressDecodingErrors;

                _currentFrameInfo = new PacketInfoContainer()
                {
                    Stream = this.InputStream
                };

                this.InputStream.Discard = Discard.Default;
            }
            catch
            {
                this.InputContext?.Dispose();
                _codecContext?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Sends one packet of the chosen stream to the decoder and skips packets of other streams.
        /// At end of input it sends null instead.
        /// </summary>
        private void FeedNextPacketToDecoder()
        {
            if (_packet == null)
                _packet = new Packet();

            while (true)
            {
                switch (this.InputContext.ReadPacket(_packet))
                {
                    case ReadPacketStatus.ReachedEOF:
                        // Flush the decoder.
                        _codecContext.SendPacket(null);
                        return;

                    case ReadPacketStatus.Success:
                        try
                        {
                            if (_packet.StreamIndex == this.InputStream.Index)
                            {
                                _codecContext.SendPacket(_packet);
                                return;
                            }
                        }
                        finally
                        {
                            // Runs whether the packet was sent or skipped, so the single _packet
                            // can be refilled by the next read.
                            _packet.Unreference();
                        }
                        break;
                }
            }
        }

        public InputContext InputContext { get; }
        public InputMediaStream InputStream { get; }
        public bool ReuseVideoFrame { get; }

        /// <summary>
        /// With ReuseVideoFrame the same frame is emptied and refilled, so a frame taken from
        /// Current is overwritten by the next MoveNext. Otherwise each call allocates a new frame.
        /// </summary>
        private void PrepareNextVideoFrame()
        {
            if (this.ReuseVideoFrame)
            {
                if (_videoFrame == null)
                {
                    _videoFrame = new VideoFrame();
                }
                else
                {
                    _videoFrame.Unreference();
                }
            }
            else
            {
                _videoFrame = new VideoFrame();
            }
        }

        public bool MoveNext()
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            if (_eofReached)
                return false;

            this.PrepareNextVideoFrame();

            while (true)
            {
                try
                {
                    switch (_codecContext.ReceiveFrame(_videoFrame))
                    {
                        case ReceiveFrameResult.InputRequired:
                            this.FeedNextPacketToDecoder();
                            continue;

                        case ReceiveFrameResult.ReachedEOF:
                            _eofReached = true;
                            return false;

                        case ReceiveFrameResult.Success:
                            return true;
                    }
                }
                catch
                {
                    // With suppression on, the failing step is retried by the loop; without it,
                    // the exception leaves MoveNext.
                    if (!_suppressDecodingErrors)
                        throw;
                }
            }
        }

        public void Reset()
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            // Seeks back to the start time with that value as minimum, target and maximum. The
            // decoder is flushed so that frames already held in it are dropped and it leaves the
            // drained state.
            long ts = this.InputContext.StartTimeRaw;
            if (!this.InputContext.TrySeek(ts, ts, ts))
                throw new FFmpegException("Failed to reset stream position");

            _codecContext.FlushBuffers();

            // Lets MoveNext decode again after end of stream.
            _eofReached = false;
        }

        public VideoFrame Current
        {
            get { return _videoFrame; }
        }

        object IEnumerator.Current
        {
            get { return this.Current; }
        }

        public PacketInfoContainer CurrentFrameInfo
        {
            get { return _currentFrameInfo; }
        }

        #region IDisposable

        public bool IsDisposed
        {
            get;
            private set;
        }

        public void Dispose()
        {
            if (this.IsDisposed)
                return;

            // A reused frame belongs to the enumerator and is disposed here. Frames made without
            // reuse are left to whoever took them from Current.
            if (_videoFrame != null)
            {
                if (this.ReuseVideoFrame)
                {
                    _videoFrame.Dispose();
                }
                _videoFrame = null;
            }

            Utility.Dispose(ref _packet);
            this.InputContext?.Dispose();
            Utility.Dispose(ref _codecContext);
            this.IsDisposed = true;
        }

        #endregion
    }
}
