/*
 * Records an input media stream to files or writable streams, with one RecordingSession per
 * CreateSession call. The recorder keeps live sessions in a locked list and drops each one when
 * its Disposed event fires. On Dispose it unhooks and disposes whatever sessions remain. Start
 * attaches a session as the input stream's packet receiver, copies codec parameters and time base
 * to a single video output stream, and writes packets from the first key frame on, shifted to
 * start near zero. A flush makes the session wait for the next key frame, while a null packet, a
 * write failure or Dispose detaches it, writes the trailer and raises events outside the lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dalledor.FFmpeg;
using Dalledor.Video.Services;

namespace Dalledor.Video.FFmpeg;

internal sealed class FFmpegImageSourceStreamRecorder : IStreamRecorder
{
    /// <summary>
    /// Sessions not yet disposed. The list is guarded by _syncRoot because sessions remove
    /// themselves through OnSessionDisposed.
    /// </summary>
    private readonly List<RecordingSession> _sessions;
    private readonly object _syncRoot;

    public FFmpegImageSourceStreamRecorder(IInputMediaStream stream)
    {
        Verify.Argument.IsNotNull(stream, nameof(stream));

        _syncRoot = new object();
        _sessions = new List<RecordingSession>();
        InputMediaStream = stream;
    }

    private IInputMediaStream InputMediaStream { get; }

    public bool CanRecordToStream => true;

    public string SuggestedFileNameExtension => "mp4";

    /// <summary>
    /// Stream sessions always use the default mp4 format, since there is no file name to pick a
    /// format from.
    /// </summary>
    public IStreamRecordingSession CreateSession(Stream stream)
    {
        Verify.Argument.IsNotNull(stream, nameof(stream));
        Verify.Argument.IsTrue(stream.CanWrite, nameof(stream), "Writable stream is required.");

        var session = new RecordingSession(InputMediaStream, stream);
        // The returned session is not started yet; callers must call Start on it.
        session.Disposed += OnSessionDisposed;

        lock (_syncRoot)
        {
            _sessions.Add(session);
        }

        return session;
    }

    public IStreamRecordingSession CreateSession(string fileName)
    {
        Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

        var session = new RecordingSession(InputMediaStream, fileName);
        session.Disposed += OnSessionDisposed;

        lock (_syncRoot)
        {
            _sessions.Add(session);
        }

        return session;
    }

    private void OnSessionDisposed(object? sender, EventArgs e)
    {
        lock (_syncRoot)
        {
            // The sender is always a RecordingSession, because this handler is only hooked to
            // sessions created here.
            _sessions.Remove((RecordingSession)sender!);
        }
    }

    public void Dispose()
    {
        lock (_syncRoot)
        {
            // Each session is unhooked before it is disposed. Since C# locks are reentrant,
            // OnSessionDisposed would otherwise remove entries from the list during this loop and
            // shift indices, so sessions would be skipped.
            for (var i = 0; i < _sessions.Count; i++)
            {
                _sessions[i].Disposed -= OnSessionDisposed;
                _sessions[i].Dispose();
            }

            _sessions.Clear();
        }
    }

    private sealed class RecordingSession : IStreamRecordingSession, IPacketReceiver
    {
        /// <summary>
        /// Resolved once for the type. If no mp4 format is found, the type initializer throws on
        /// first use of RecordingSession.
        /// </summary>
        private static readonly OutputFormat DefaultFormat =
            Library.OutputFormats.TryFind("mp4") ?? throw new Exception("Unable to find default format.");

        private readonly IInputMediaStream _inputMediaStream;
        private readonly IFactory<OutputContext> _factory;
        private readonly StreamRecordingSessionStats _stats;
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Null before Start, after a failed Start and after Dispose. A non-null value makes Start
        /// throw.
        /// </summary>
        private OutputContext? _outputContext;
        /// <summary>
        /// Reused packet: each incoming packet is referenced into it, prepared, written, and then
        /// unreferenced.
        /// </summary>
        private Packet? _packet;
        private OutputMediaStream? _outputMediaStream;
        /// <summary>
        /// True once a key frame has arrived since Start or since the last flush. Packets before
        /// that are dropped.
        /// </summary>
        private bool _started;
        /// <summary>
        /// The one offset both timestamps are shifted by: the start DTS, or the start PTS when DTS
        /// is unset. long.MinValue marks "no start timestamp yet"; PreparePacket then leaves
        /// timestamps unshifted.
        /// </summary>
        private long _startOffset;

        public event EventHandler? Started;

        private void OnStarted(EventArgs e)
        {
            Started?.Invoke(this, e);
        }

        public event EventHandler? Stopped;

        private void OnStopped(EventArgs e)
        {
            Stopped?.Invoke(this, e);
        }

        public event EventHandler? Disposed;

        private void OnDisposed(EventArgs e)
        {
            Disposed?.Invoke(this, e);
        }

        public IStreamRecordingSessionStats Stats => _stats;

        private RecordingSession(IInputMediaStream stream, IFactory<OutputContext> factory)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.Argument.IsNotNull(factory, nameof(factory));

            _inputMediaStream = stream;
            _stats = new StreamRecordingSessionStats();
            _startOffset = long.MinValue;

            _factory = factory;
        }

        private static OutputFormat PickOutputFormat(string fileName)
        {
            // The extension is lowercased, so "clip.MKV" gives ".mkv" and selects matroska. An
            // unknown extension, or a format the library can't find, falls back to mp4.
            var f = fileName switch
            {
                _ when Path.GetExtension(fileName).ToLower() is ".mp4" => Library.OutputFormats.TryFind("mp4"),
                _ when Path.GetExtension(fileName).ToLower() is ".avi" => Library.OutputFormats.TryFind("avi"),
                _ when Path.GetExtension(fileName).ToLower() is ".mkv" => Library.OutputFormats.TryFind("matroska"),
                _ when Path.GetExtension(fileName).ToLower() is ".mov" => Library.OutputFormats.TryFind("mov"),
                _ => null
            };

            return f ?? DefaultFormat;
        }

        public RecordingSession(IInputMediaStream inputMediaStream, Stream stream)
            : this(inputMediaStream, new StreamOutputContextFactory(stream, new OutputContextOptions()
            {
                OutputFormat = DefaultFormat
            }))
        {
        }

        public RecordingSession(IInputMediaStream inputMediaStream, string fileName)
            : this(inputMediaStream, new UrlOutputContextFactory(fileName, new OutputContextOptions()
            {
                OutputFormat = PickOutputFormat(fileName)
            }))
        {
        }

        public void Start()
        {
            lock (_syncRoot)
            {
                Verify.State.IsNotDisposed(this, IsDisposed);

                if (_outputContext != null)
                {
                    throw new InvalidOperationException("Session is started or starting.");
                }

                // Assigned before the try so that the catch can dispose it and reset it to null,
                // which lets a later Start retry.
                _outputContext = _factory.Create();

                try
                {
                    _outputMediaStream = _outputContext.Streams.Create(MediaType.Video);
                    // Both time bases start equal here, but PreparePacket still rescales each
                    // packet to whatever the output stream's time base is at write time.
                    _outputMediaStream.TimeBase = _inputMediaStream.TimeBase;
                    _inputMediaStream.CodecParameters.CopyTo(_outputMediaStream.CodecParameters);
                    _outputContext.WriteHeader();

                    if (_packet == null)
                    {
                        _packet = new Packet();
                    }

                    // Attached last, so packets arrive only after the header is written and
                    // _packet exists.
                    _inputMediaStream.AttachPacketReceiver(this);
                }
                catch
                {
                    _outputContext.Dispose();
                    _outputContext = null;
                    throw;
                }
            }
        }

        private void PreparePacket(Packet packet)
        {
            packet.StreamIndex = _outputMediaStream!.Index;

            // Shifts both timestamps by the one start offset, so the recording starts at zero;
            // unset timestamps are left alone.
            if (_startOffset != long.MinValue && packet.PresentationTimestamp != long.MinValue)
            {
                packet.PresentationTimestamp -= _startOffset;
            }

            if (_startOffset != long.MinValue && packet.DecompressionTimestamp != long.MinValue)
            {
                packet.DecompressionTimestamp -= _startOffset;
            }

            // Example: with a start offset of 9000, a packet with DTS 9000 and PTS 12000 becomes
            // DTS 0 and PTS 3000 before rescaling.
            packet.RescaleTimestamps(_inputMediaStream.TimeBase, _outputMediaStream.TimeBase);
        }

        bool IPacketReceiver.TryEnqueuePacket(IInputMediaStream stream, Packet packet, DateTimeOffset timestamp)
        {
            lock (_syncRoot)
            {
                if (IsDisposed)
                {
                    return false;
                }

                if (!_started)
                {
                    // Packets before the first key frame are counted as dropped and refused, so
                    // the recording begins at a frame that decodes on its own.
                    if (!packet.HasFlag(PacketFlags.Key))
                    {
                        _stats.DroppedFrames++;
                        return false;
                    }

                    _started = true;

                    // Start timestamps and Started are taken only from the first key frame of the
                    // session, not after each flush.
                    if (_stats.StartTime == null)
                    {
                        _startOffset = packet.DecompressionTimestamp != long.MinValue
                            ? packet.DecompressionTimestamp
                            : packet.PresentationTimestamp;
                        _stats.StartTime = DateTime.Now;
                        OnStarted(EventArgs.Empty);
                    }
                }

                // The caller's packet is referenced into the session's own packet, and
                // PreparePacket edits the session packet's stream index and timestamps, not the
                // caller's.
                packet.CopyReferenceTo(_packet!);

                try
                {
                    PreparePacket(_packet!);
                    
                    // Interleaved writing is only used with more than one output stream. Start
                    // creates a single stream, so the direct write is the usual path.
                    if (_outputContext!.Streams.Count > 1)
                    {
                        _outputContext.WritePacketInterleaved(_packet!);
                    }
                    else
                    {
                        _outputContext.WritePacket(_packet!);
                    }

                    _stats.BytesWritten += _packet!.Size;
                    _stats.RecordedFrames++;
                }
                catch
                {
                    // A write failure ends the session. Dispose re-enters the held lock and nulls
                    // _packet, which is why the finally block uses a null-conditional call.
                    Dispose();
                    return false;
                }
                finally
                {
                    _packet?.Unreference();
                }
            }

            return true;
        }

        bool IPacketReceiver.TryEnqueueFlushPacket(IInputMediaStream stream, DateTimeOffset timestamp)
        {
            lock (_syncRoot)
            {
                if (IsDisposed)
                {
                    return false;
                }

                // After a flush, recording waits for the next key frame.
                _started = false;
                return true;
            }
        }

        bool IPacketReceiver.TryEnqueueNullPacket(IInputMediaStream stream, DateTimeOffset timestamp)
        {
            // A null packet finishes the recording: the session writes its trailer and disposes
            // itself.
            Dispose();
            return true;
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Uses check, lock, check so teardown runs once. Events are raised after the lock is
        /// released, so handlers such as the recorder's OnSessionDisposed run without the session
        /// lock held.
        /// </summary>
        public void Dispose()
        {
            var stopEvent = false;
            var disposedEvent = false;

            if (!IsDisposed)
            {
                lock (_syncRoot)
                {
                    if (!IsDisposed)
                    {
                        _inputMediaStream.DetachPacketReceiver(this);

                        if (_outputContext != null)
                        {
                            // The trailer is written only after a header, so a session disposed
                            // before Start writes nothing.
                            if (_outputContext.IsHeaderWritten)
                            {
                                _outputContext.WriteTrailer();
                            }

                            // Stopped fires only if writing had begun after a key frame and no
                            // flush came after it.
                            if (_started)
                            {
                                stopEvent = true;
                                _started = false;
                            }

                            _outputContext.Dispose();
                            _outputContext = null;
                        }

                        if (_packet != null)
                        {
                            _packet.Dispose();
                            _packet = null;
                        }

                        IsDisposed = true;
                        disposedEvent = true;
                    }
                }
            }

            if (stopEvent)
            {
                OnStopped(EventArgs.Empty);
            }

            if (disposedEvent)
            {
                OnDisposed(EventArgs.Empty);
            }
        }
    }
}
