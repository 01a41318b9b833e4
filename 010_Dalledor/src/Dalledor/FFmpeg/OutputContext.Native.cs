using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    // Opening of the output: the muxer's format context (avformat_alloc_output_context2) writing
    // to the caller's IO context, to a stream, or to the URL opened for writing (avio_open2).
    internal sealed unsafe partial class OutputContextData
    {
        private const int AVFMT_NOFILE = 0x0001;
        private const int AVIO_FLAG_WRITE = 2;

        private void Open(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            AVFormatContext* context = null;
            var format = _options.OutputFormat;
            sbyte* url = Allocator.AllocateString(Encoding.UTF8, _streamUrl);
            try
            {
                Library.ThrowOnError(lib.avformat.avformat_alloc_output_context2(&context, format != null ? format.Pointer : null, null, url));

                try
                {
                    context->flags |= SanitizeFlags(_options.Flags);

                    if (_ioContext != null)
                    {
                        context->pb = _ioContext.Pointer;
                        context->flags |= (int)FormatContextFlags.CustomIO;
                        _customIOContext = _ioContext;
                    }
                    else if (_stream != null)
                    {
                        var ioContext = IOContext.ForOutputStream(_stream, _leaveOpen);
                        context->pb = ioContext.Pointer;
                        context->flags |= (int)FormatContextFlags.CustomIO;
                        _customIOContext = ioContext;
                    }
                    else if ((context->oformat->flags & AVFMT_NOFILE) == 0)
                    {
                        AVDictionary* options = Utility.AsUnmanagedDictionary(_options.OpenOptions);
                        try
                        {
                            Library.ThrowOnError(lib.avformat.avio_open2(&context->pb, url, AVIO_FLAG_WRITE, null, &options));
                        }
                        finally
                        {
                            lib.avutil.av_dict_free(&options);
                        }
                    }
                }
                catch
                {
                    lib.avformat.avformat_free_context(context);
                    throw;
                }

                _formatContext = context;
            }
            finally
            {
                if (url != null)
                    Memory.Free(url);
            }
        }
    }

    // Writing: header, packets and trailer (avformat_write_header, av_write_frame,
    // av_interleaved_write_frame, av_write_trailer).
    public unsafe partial class OutputContext
    {
        private int WriteHeader(AVDictionary** options)
        {
            try
            {
                return lib.avformat.avformat_write_header(SafeGetPointer(), options);
            }
            finally
            {
                lib.avutil.av_dict_free(options);
            }
        }

        /// <summary>
        /// Writes a packet as it is, in the order given.
        /// </summary>
        public void WritePacket(Packet packet)
        {
            Verify.Argument.IsNotNull(packet, nameof(packet));
            Verify.State.IsTrue(IsHeaderWritten, "Header is not written.");

            Library.ThrowOnError(lib.avformat.av_write_frame(SafeGetPointer(), packet.RequiredPointer()));
        }

        /// <summary>
        /// Writes a packet, ordering the packets of all streams by their timestamps; the packet's
        /// data is taken over by the muxer.
        /// </summary>
        public void WritePacketInterleaved(Packet packet)
        {
            Verify.Argument.IsNotNull(packet, nameof(packet));
            Verify.State.IsTrue(IsHeaderWritten, "Header is not written.");

            Library.ThrowOnError(lib.avformat.av_interleaved_write_frame(SafeGetPointer(), packet.RequiredPointer()));
        }

        public void WriteTrailer()
        {
            Verify.State.IsNotDisposed(this, IsDisposed);
            Verify.State.IsTrue(IsHeaderWritten, "Header is not written.");
            Verify.State.IsFalse(IsTrailerWritten, "Trailer is already written.");

            if (Chapters.Disposition == ChaptersDisposition.Trailer)
                Chapters.Apply();

            Library.ThrowOnError(lib.avformat.av_write_trailer(SafeGetPointer()));
            IsTrailerWritten = true;
            OnTrailerWritten(EventArgs.Empty);
        }
    }

    public unsafe partial class OutputContextChaptersCollection
    {
        /// <summary>
        /// Hands the chapters to the native context, for the muxer to write.
        /// </summary>
        internal void Apply()
        {
            var context = OutputContext.Pointer;
            Detach(context);

            if (_chapters.Count > 0)
            {
                var array = (AVChapter**)Memory.Allocate((nuint)(sizeof(AVChapter*) * _chapters.Count));
                for (int i = 0; i < _chapters.Count; i++)
                    array[i] = _chapters[i].Pointer;

                context->chapters = array;
                context->nb_chapters = (uint)_chapters.Count;
            }

            _applied = true;
        }

        /// <summary>
        /// Takes the chapters back after a failed write, so they can be applied again.
        /// </summary>
        internal void Cancel()
        {
            Detach(OutputContext.Pointer);
            _applied = false;
        }

        /// <summary>
        /// Takes the chapters back before the native context is freed; the chapter wrappers free them.
        /// </summary>
        internal void Cleanup() => Detach(OutputContext.Pointer);

        private static void Detach(AVFormatContext* context)
        {
            if (context == null || context->chapters == null)
                return;

            Memory.Free(context->chapters);
            context->chapters = null;
            context->nb_chapters = 0;
        }
    }

    public sealed partial class OutputMediaStreamsCollection
    {
        /// <summary>
        /// Adds a new stream of the media type to the output (avformat_new_stream).
        /// </summary>
        public unsafe OutputMediaStream Create(MediaType mediaType)
        {
            Verify.State.IsNotDisposed(_owner, _owner.IsDisposed, "Output context is disposed.");
            Verify.State.IsFalse(_owner.IsHeaderWritten, "Cannot add streams after header is written.");

            var stream = lib.avformat.avformat_new_stream(_owner.Pointer, null);
            if (stream == null)
                throw new OutOfMemoryException();

            stream->codecpar->codec_type = (AVMediaType)mediaType;

            var result = new OutputMediaStream(_owner, stream);
            _streams.Add(result);
            return result;
        }
    }


}
