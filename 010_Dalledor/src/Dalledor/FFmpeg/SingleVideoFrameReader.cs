/*
 * Decodes a single image from media: picks a video stream, finds a decoder, gets one packet for
 * that stream and decodes one frame from it. Each ReadFrame overload turns its source (input
 * context, factory, URL, Stream, byte array or segment, raw memory) into an InputContext, disposes
 * any contexts it made itself, and funnels into ReadVideoFrameCore. Overloads that return a
 * VideoFrame allocate it, while overloads taking a VideoFrame refill the caller's frame. Stream
 * choice and decoder lookup are virtual so subclasses can change them.
 */
using System;
using System.IO;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg
{
    public partial class SingleVideoFrameReader : DisposableBase
    {
        /// <summary>
        /// Packet receiver that keeps only the first data packet it is given, used to capture an
        /// attached picture without reading from the input.
        /// </summary>
        private sealed class SinglePacketReceiver : IPacketReceiver
        {
            public Packet Packet { get; private set; }

            public SinglePacketReceiver()
            {
            }

            /// <summary>
            /// Flush and null packets are refused.
            /// </summary>
            public bool TryEnqueueFlushPacket(IInputMediaStream stream, DateTimeOffset timestamp)
            {
                return false;
            }

            public bool TryEnqueueNullPacket(IInputMediaStream stream, DateTimeOffset timestamp)
            {
                return false;
            }

            public bool TryEnqueuePacket(IInputMediaStream stream, Packet packet, DateTimeOffset timestamp)
            {
                // Later packets are refused once one is held.
                if (Packet != null)
                {
                    return false;
                }

                // The receiver's own Packet takes a reference to the incoming data. If that fails,
                // the new Packet is disposed and cleared before rethrowing, so Packet never points
                // at a half-made copy.
                this.Packet = new Packet();

                try
                {
                    packet.CopyReferenceTo(this.Packet);
                }
                catch
                {
                    this.Packet.Dispose();
                    this.Packet = null;
                    throw;
                }

                return true;
            }
        }

        /// <summary>
        /// The default choice is what Streams.TryFind returns for video; a null result makes
        /// ReadVideoFrameCore throw FFmpegException.
        /// </summary>
        protected virtual InputMediaStream PickImageStream(InputContext inputContext)
        {
            return inputContext.Streams.TryFind(MediaType.Video);
        }

        /// <summary>
        /// Looks up a decoder by the stream's codec ID; a null result makes ReadVideoFrameCore
        /// throw FFmpegException.
        /// </summary>
        protected virtual Codec TryFindDecoder(InputMediaStream stream)
        {
            return Library.Codecs.TryFindDecoder(stream.CodecParameters.CodecID);
        }

        /// <summary>
        /// On success videoFrame holds the decoded image; if it came in null, a new frame is
        /// created and assigned to it. The codec context lives only for this call.
        /// </summary>
        private void ReadVideoFrameCore(InputContext inputContext, ref VideoFrame videoFrame)
        {
            var stream = PickImageStream(inputContext);

            if (stream == null)
            {
                throw new FFmpegException("Specified data stream does not contain images.");
            }

            var codec = TryFindDecoder(stream);

            if (codec == null)
            {
                throw new FFmpegException($"Unable to find decoder for {stream.CodecParameters.CodecID}.");
            }

            Packet packet = null;

            using (var codecContext = new DecoderCodecContext(codec))
            {
                bool isVideoFrameAllocatedHere;

                try
                {
                    // For attached-picture streams the receiver is attached and its packet taken
                    // at once. If it holds none, packet stays null and the code falls back to
                    // reading from the input.
                    if (stream.HasDisposition(Disposition.AttachedPicture))
                    {
                        var packetReceiver = new SinglePacketReceiver();
                        stream.AttachPacketReceiver(packetReceiver);
                        packet = packetReceiver.Packet;
                    }

                    if (packet == null)
                    {
                        stream.Discard = Discard.Default;
                        // One Packet is reused for every read.
                        packet = new Packet();

                        while (true)
                        {
                            var result = inputContext.ReadPacket(packet, false);

                            // Any status other than Success, including end of input, ends the
                            // search with an exception, so a stream that yields no packet before
                            // the end fails.
                            if (result != ReadPacketStatus.Success)
                            {
                                throw new FFmpegException("Failed to read packet.");
                            }

                            if (packet.StreamIndex == stream.Index)
                            {
                                break;
                            }

                            // Packets of other streams are released so the same Packet can be
                            // filled again.
                            packet.Unreference();
                        }
                    }

                    // Parameters are copied before Open so the decoder opens with the stream's
                    // settings; then the single packet is sent.
                    stream.CodecParameters.CopyTo(codecContext);
                    codecContext.Open(null);
                    codecContext.SendPacket(packet);
                }
                finally
                {
                    // The packet is disposed on every path, including when the decoder could not
                    // be opened or fed.
                    packet?.Dispose();
                }

                // A caller-supplied frame is unreferenced first, so if decoding fails it is left
                // empty rather than holding its old image.
                if (videoFrame == null)
                {
                    videoFrame = new VideoFrame();
                    isVideoFrameAllocatedHere = true;
                }
                else
                {
                    videoFrame.Unreference();
                    isVideoFrameAllocatedHere = false;
                }

                try
                {
                    var result = codecContext.ReceiveFrame(videoFrame);

                    if (result != ReceiveFrameResult.Success)
                    {
                        throw new FFmpegException("Failed to decode image.");
                    }
                }
                catch
                {
                    // Only a frame created in this call is disposed; a caller's frame stays alive
                    // for the caller to dispose.
                    if (isVideoFrameAllocatedHere)
                    {
                        videoFrame.Dispose();
                    }

                    throw;
                }
            }
        }

        private void ReadVideoFrameFromMemoryCore(IntPtr data, long length, ref VideoFrame videoFrame)
        {
            // Raw memory is read through callbacks on a custom IOContext. The IOContext and
            // InputContext are both disposed when decoding ends; the frame is not.
            using (var ioContext = new IOContext(new MemoryIOContextCallbacks(data, length), false, 32768))
            {
                using (var inputContext = new InputContext(ioContext, null))
                {
                    ReadVideoFrameCore(inputContext, ref videoFrame);
                }
            }
        }

        /// <summary>
        /// Starts from a null frame so the core allocates a new one.
        /// </summary>
        private VideoFrame ReadVideoFrameCore(InputContext inputContext)
        {
            VideoFrame videoFrame = null;
            ReadVideoFrameCore(inputContext, ref videoFrame);
            return videoFrame;
        }

        private VideoFrame ReadVideoFrameFromMemoryCore(IntPtr data, long length)
        {
            VideoFrame videoFrame = null;
            ReadVideoFrameFromMemoryCore(data, length, ref videoFrame);
            return videoFrame;
        }

        /// <summary>
        /// Uses the caller's input context as is and does not dispose it.
        /// </summary>
        public VideoFrame ReadFrame(InputContext inputContext)
        {
            Verify.Argument.IsNotNull(inputContext, nameof(inputContext));
            Verify.Argument.IsFalse(inputContext.IsDisposed, nameof(inputContext), "Specified input context is disposed.");
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            return ReadVideoFrameCore(inputContext);
        }

        /// <summary>
        /// The factory's context is disposed after the read, and a null result throws
        /// InvalidOperationException.
        /// </summary>
        public VideoFrame ReadFrame(IFactory<InputContext> inputContextFactory)
        {
            Verify.Argument.IsNotNull(inputContextFactory, nameof(inputContextFactory));
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            using (var inputContext = inputContextFactory.Create())
            {
                if (inputContext == null)
                {
                    throw new InvalidOperationException("Failed to create input context.");
                }

                return ReadVideoFrameCore(inputContext);
            }
        }

        /// <summary>
        /// Opens the URL for this read only; the InputContext is disposed afterwards.
        /// </summary>
        public VideoFrame ReadFrame(string url)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(url, nameof(url));
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            using (var inputContext = new InputContext(url, null))
            {
                return ReadVideoFrameCore(inputContext);
            }
        }

        /// <summary>
        /// The InputContext built over the stream is disposed after the read.
        /// </summary>
        public VideoFrame ReadFrame(Stream stream)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            using (var inputContext = new InputContext(stream, null))
            {
                return ReadVideoFrameCore(inputContext);
            }
        }

        /// <summary>
        /// The array is read through ByteArrayIOContextCallbacks on a custom IOContext, and both
        /// contexts are disposed after the read.
        /// </summary>
        public VideoFrame ReadFrame(byte[] data)
        {
            Verify.Argument.IsNotNull(data, nameof(data));
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            using (var ioContext = new IOContext(new ByteArrayIOContextCallbacks(data), false, 32768))
            {
                using (var inputContext = new InputContext(ioContext, null))
                {
                    return ReadVideoFrameCore(inputContext);
                }
            }
        }

        /// <summary>
        /// ArraySegment is a struct, so only the reader's disposed state is checked.
        /// </summary>
        public VideoFrame ReadFrame(ArraySegment<byte> data)
        {
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            using (var ioContext = new IOContext(new ByteArrayIOContextCallbacks(data), false, 32768))
            {
                using (var inputContext = new InputContext(ioContext, null))
                {
                    return ReadVideoFrameCore(inputContext);
                }
            }
        }

        /// <summary>
        /// length must be positive. data itself is not checked and must stay readable for the whole
        /// call.
        /// </summary>
        public VideoFrame ReadFrame(IntPtr data, long length)
        {
            Verify.Argument.IsPositive(length, nameof(length));
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            return ReadVideoFrameFromMemoryCore(data, length);
        }

        /// <summary>
        /// Pointer form of the IntPtr overload, with the same length rule.
        /// </summary>
        public unsafe VideoFrame ReadFrame(byte* data, long length)
        {
            Verify.Argument.IsPositive(length, nameof(length));
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            return ReadVideoFrameFromMemoryCore((IntPtr)data, length);
        }

        /// <summary>
        /// Refills videoFrame in place. A failure during decoding leaves it unreferenced but not
        /// disposed; a failure before that, such as no video stream or no decoder, leaves it as it
        /// was.
        /// </summary>
        public void ReadFrame(VideoFrame videoFrame, InputContext inputContext)
        {
            Verify.Argument.IsNotNull(videoFrame, nameof(videoFrame));
            Verify.Argument.IsFalse(videoFrame.IsDisposed, nameof(videoFrame), "Specified video frame is disposed.");
            Verify.Argument.IsNotNull(inputContext, nameof(inputContext));
            Verify.Argument.IsFalse(inputContext.IsDisposed, nameof(inputContext), "Specified input context is disposed.");
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            ReadVideoFrameCore(inputContext, ref videoFrame);
        }

        /// <summary>
        /// Same refill rules as the InputContext overload; the factory's context is disposed
        /// afterwards, and a null context throws.
        /// </summary>
        public void ReadFrame(VideoFrame videoFrame, IFactory<InputContext> inputContextFactory)
        {
            Verify.Argument.IsNotNull(videoFrame, nameof(videoFrame));
            Verify.Argument.IsFalse(videoFrame.IsDisposed, nameof(videoFrame), "Specified video frame is disposed.");
            Verify.Argument.IsNotNull(inputContextFactory, nameof(inputContextFactory));
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            using (var inputContext = inputContextFactory.Create())
            {
                if (inputContext == null)
                {
                    throw new InvalidOperationException("Failed to create input context.");
                }

                ReadVideoFrameCore(inputContext, ref videoFrame);
            }
        }

        /// <summary>
        /// The URL is opened only for this read, and its context is disposed afterwards.
        /// </summary>
        public void ReadFrame(VideoFrame videoFrame, string url)
        {
            Verify.Argument.IsNotNull(videoFrame, nameof(videoFrame));
            Verify.Argument.IsFalse(videoFrame.IsDisposed, nameof(videoFrame), "Specified video frame is disposed.");
            Verify.Argument.IsNeitherNullNorWhitespace(url, nameof(url));
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            using (var inputContext = new InputContext(url, null))
            {
                ReadVideoFrameCore(inputContext, ref videoFrame);
            }
        }

        public void ReadFrame(VideoFrame videoFrame, Stream stream)
        {
            Verify.Argument.IsNotNull(videoFrame, nameof(videoFrame));
            Verify.Argument.IsFalse(videoFrame.IsDisposed, nameof(videoFrame), "Specified video frame is disposed.");
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            using (var inputContext = new InputContext(stream, null))
            {
                ReadVideoFrameCore(inputContext, ref videoFrame);
            }
        }

        /// <summary>
        /// The byte array is read through ByteArrayIOContextCallbacks into the caller's frame.
        /// </summary>
        public void ReadFrame(VideoFrame videoFrame, byte[] data)
        {
            Verify.Argument.IsNotNull(videoFrame, nameof(videoFrame));
            Verify.Argument.IsFalse(videoFrame.IsDisposed, nameof(videoFrame), "Specified video frame is disposed.");
            Verify.Argument.IsNotNull(data, nameof(data));
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            using (var ioContext = new IOContext(new ByteArrayIOContextCallbacks(data), false, 32768))
            {
                using (var inputContext = new InputContext(ioContext, null))
                {
                    ReadVideoFrameCore(inputContext, ref videoFrame);
                }
            }
        }

        /// <summary>
        /// Unlike the array overload, there is no null check, since a segment is a struct.
        /// </summary>
        public void ReadFrame(VideoFrame videoFrame, ArraySegment<byte> data)
        {
            Verify.Argument.IsNotNull(videoFrame, nameof(videoFrame));
            Verify.Argument.IsFalse(videoFrame.IsDisposed, nameof(videoFrame), "Specified video frame is disposed.");
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            using (var ioContext = new IOContext(new ByteArrayIOContextCallbacks(data), false, 32768))
            {
                using (var inputContext = new InputContext(ioContext, null))
                {
                    ReadVideoFrameCore(inputContext, ref videoFrame);
                }
            }
        }

        /// <summary>
        /// The caller's frame is filled from raw memory; length must be positive.
        /// </summary>
        public void ReadFrame(VideoFrame videoFrame, IntPtr data, long length)
        {
            Verify.Argument.IsNotNull(videoFrame, nameof(videoFrame));
            Verify.Argument.IsFalse(videoFrame.IsDisposed, nameof(videoFrame), "Specified video frame is disposed.");
            Verify.Argument.IsPositive(length, nameof(length));
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            ReadVideoFrameFromMemoryCore(data, length, ref videoFrame);
        }

        /// <summary>
        /// Pointer form of the IntPtr refill overload.
        /// </summary>
        public unsafe void ReadFrame(VideoFrame videoFrame, byte* data, long length)
        {
            Verify.Argument.IsNotNull(videoFrame, nameof(videoFrame));
            Verify.Argument.IsFalse(videoFrame.IsDisposed, nameof(videoFrame), "Specified video frame is disposed.");
            Verify.Argument.IsPositive(length, nameof(length));
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            ReadVideoFrameFromMemoryCore((IntPtr)data, length, ref videoFrame);
        }

        /// <summary>
        /// Nothing to release here; each read creates and disposes its own contexts.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }
    }
}
