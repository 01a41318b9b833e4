/*
 * Turns queued compressed packets into filtered, software-side frames on a frame queue, one decode
 * step per DecodeNext call. DecodeNext loops over three stages: TryProduceFrame pulls a frame from
 * the current codec context, TryFetchPacket blocks for the next packet, and TryProcessPacket opens
 * a codec context when the stream changes and sends the packet. Each stage returns a
 * DecodeLoopResult that says whether to restart the loop, go on to the next stage, or return a
 * DecodeResult. Packets are tagged with a rising counter that the codec carries through to decoded
 * frames, so each frame can be matched to the info of the packet that produced it. Results from
 * packets or frames whose serial no longer matches the packet queue's serial are dropped.
 */
using System;
using System.Runtime.CompilerServices;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg;

public partial class Decoder :
    DisposableBase,
    IDecoder
{
    private readonly IDecoderCodecContextFactory _decoderCodecContextFactory;
    private readonly IPacketInfoProvider _packetInfoProvider;

    /// <summary>
    /// Info of the packet most recently taken from the packet queue; its Serial is compared with
    /// the queue's Serial to spot results left over from before the queue's serial changed.
    /// </summary>
    private readonly PacketInfoContainer _dequeuedPacketInfo =
        new PacketInfoContainer();

    /// <summary>
    /// Info of the packet that produced the current decoded frame, filled from the cache by the
    /// frame's tag in GetPacketInfo.
    /// </summary>
    private readonly PacketInfoContainer _decodedPacketInfo =
        new PacketInfoContainer();

    /// <summary>
    /// Maps packet tags to packet info so frames that leave the codec late or reordered still find
    /// their packet's info; holds up to 1000 entries.
    /// </summary>
    private readonly PacketInfoCache _packetInfoCache =
        new PacketInfoCache(1000);

    private IInputMediaStream _stream;

    /// <summary>
    /// Incremented for each packet accepted and at each EOF, and handed to the codec as
    /// ReorderedOpaque so decoded frames carry it back.
    /// </summary>
    private long _packetTag;

    private DecoderCodecContext _codecContext;
    private Packet _packet;
    private Frame _frame;

    /// <summary>
    /// Reusable target for hardware-to-software transfers, created on the first hardware frame and
    /// released in Dispose.
    /// </summary>
    private Frame _tmpFrame;

    public Decoder(
        IDecoderCodecContextFactory decoderCodecContextFactory,
        IPacketInfoProvider packetInfoProvider,
        PacketQueue packetQueue,
        FrameQueue frameQueue)
    {
        Verify.Argument.IsNotNull(decoderCodecContextFactory, nameof(decoderCodecContextFactory));
        Verify.Argument.IsNotNull(packetInfoProvider, nameof(packetInfoProvider));
        Verify.Argument.IsNotNull(packetQueue, nameof(packetQueue));
        Verify.Argument.IsNotNull(frameQueue, nameof(frameQueue));

        _decoderCodecContextFactory = decoderCodecContextFactory;
        _packetInfoProvider = packetInfoProvider;

        this.PacketQueue = packetQueue;
        this.FrameQueue = frameQueue;

        // Everything lets all timestamped frames through the filters until a caller narrows the
        // range.
        this.PresentationRange = TimeRange.Everything;

        // If the second allocation fails, the first is released before the exception propagates.
        try
        {
            _packet = new Packet();
            _frame = new Frame();
        }
        catch
        {
            Utility.Dispose(ref _packet);
            Utility.Dispose(ref _frame);

            throw;
        }
    }

    public DecoderCodecContext CodecContext => _codecContext;

    public PacketQueue PacketQueue { get; }
    public FrameQueue FrameQueue { get; }

    public TimeRange PresentationRange { get; set; }

    /// <summary>
    /// Keeps a video frame when its time span meets PresentationRange. A frame with no timestamp
    /// passes only when its stream is marked as an attached picture.
    /// </summary>
    private unsafe bool FilterVideoFrame(Frame frame)
    {
        var pFrame = frame.Pointer;

        var frame_pts = pFrame->best_effort_timestamp;

        // long.MinValue is FFmpeg's "no timestamp" value; CheckTimestamps has already tried to
        // fill it from pts.
        if (frame_pts == long.MinValue)
        {
            if (_decodedPacketInfo.Stream == null)
                return false;

            // Allow passing attachments.
            return (_decodedPacketInfo.Stream.Disposition & Disposition.AttachedPicture) == Disposition.AttachedPicture;
        }

        var frame_duration = pFrame->pkt_duration;

        // With no usable duration only the start point is tested; otherwise, for example, pts 1000
        // and duration 40 give the range 1000 to 1040, which is kept if it overlaps
        // PresentationRange at all.
        if (frame_duration <= 0)
            return this.PresentationRange.Contains(frame_pts);

        var frameRange = new TimeRange(frame_pts, frame_pts + frame_duration);
        return this.PresentationRange.IntersectsWith(frameRange);
    }

    /// <summary>
    /// Keeps an audio frame when its span overlaps PresentationRange; frames without a timestamp
    /// are always dropped, with no attached-picture exception.
    /// </summary>
    private unsafe bool FilterAudioFrame(Frame frame)
    {
        var pFrame = frame.Pointer;

        var frame_pts = pFrame->best_effort_timestamp;

        if (frame_pts == long.MinValue)
            return false;

        var time_base = pFrame->time_base;
        // The duration comes from the sample count, not pkt_duration: nb_samples is scaled by
        // den/(sample_rate*num) into time_base ticks, e.g. 1024 samples at 48000 Hz with time base
        // 1/48000 give 1024.
        var frame_duration = Mathematics.Rescale(
            pFrame->nb_samples,
            time_base.den, (long)pFrame->sample_rate * time_base.num);

        var frameRange = new TimeRange(frame_pts, frame_pts + frame_duration);

        return this.PresentationRange.IntersectsWith(frameRange);
    }

    /// <summary>
    /// Media types other than video and audio are always rejected, so their frames end as
    /// Discarded.
    /// </summary>
    private bool FilterFrame(Frame frame)
    {
        switch (this.CodecContext.MediaType)
        {
            case MediaType.Video:
                return this.FilterVideoFrame(frame);

            case MediaType.Audio:
                return this.FilterAudioFrame(frame);
        }

        return false;
    }

    /// <summary>
    /// Falls back to the frame's pts when the decoder gave no best-effort timestamp, so the filters
    /// see a time whenever pts has one.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static unsafe void CheckTimestamps(Frame frame)
    {
        var pFrame = frame.Pointer;

        if (pFrame->best_effort_timestamp == long.MinValue)
            pFrame->best_effort_timestamp = pFrame->pts;
    }

    /// <summary>
    /// Replaces a hardware frame's content with a software copy. The original reference is released
    /// in finally even if the transfer throws; then _tmpFrame's reference moves into frame, leaving
    /// _tmpFrame empty for the next use.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void MakeSoftware(Frame frame)
    {
        if (!frame.HasHardwareFramesContext)
            return;

        try
        {
            if (_tmpFrame == null)
                _tmpFrame = new Frame();
            frame.TransferDataTo(_tmpFrame);
        }
        finally
        {
            frame.Unreference();
        }

        _tmpFrame.MoveReferenceTo(frame);
    }

    /// <summary>
    /// Looks up the frame's tag; on a miss it copies the most recently cached info instead, and
    /// leaves packetInfo unchanged only when the cache is empty.
    /// </summary>
    private void GetPacketInfo(Frame frame, PacketInfoContainer packetInfo)
    {
        if (!_packetInfoCache.Get(frame.ReorderedOpaque, packetInfo))
            _packetInfoCache.Last?.CopyTo(packetInfo, true);
    }

    /// <summary>
    /// Action steers DecodeNext: Retry restarts the loop, Proceed goes on to the next stage, Return
    /// ends the call with Result.
    /// </summary>
    private readonly struct DecodeLoopResult
    {
        public readonly LoopAction Action;
        public readonly DecodeResult Result;

        public DecodeLoopResult(LoopAction action, DecodeResult result)
        {
            this.Action = action;
            this.Result = result;
        }
    }

    private enum LoopAction
    {
        Retry,
        Proceed,
        Return
    }

    /// <summary>
    /// Preset results for TryProduceFrame; FetchPacketResult and ProcessPacketResult below hold the
    /// results their stages can give.
    /// </summary>
    private static class ProduceFrameResult
    {
        public static readonly DecodeLoopResult Proceed = new DecodeLoopResult(LoopAction.Proceed, DecodeResult.Success);
        public static readonly DecodeLoopResult Retry = new DecodeLoopResult(LoopAction.Retry, DecodeResult.Success);
        public static readonly DecodeLoopResult Abort = new DecodeLoopResult(LoopAction.Return, DecodeResult.Aborted);
        public static readonly DecodeLoopResult Success = new DecodeLoopResult(LoopAction.Return, DecodeResult.Success);
        public static readonly DecodeLoopResult EOF = new DecodeLoopResult(LoopAction.Return, DecodeResult.ReachedEOF);
        public static readonly DecodeLoopResult Discarded = new DecodeLoopResult(LoopAction.Return, DecodeResult.Discarded);
    }

    private static class FetchPacketResult
    {
        public static readonly DecodeLoopResult Proceed = new DecodeLoopResult(LoopAction.Proceed, DecodeResult.Success);
        public static readonly DecodeLoopResult Retry = new DecodeLoopResult(LoopAction.Retry, DecodeResult.Success);
        public static readonly DecodeLoopResult Abort = new DecodeLoopResult(LoopAction.Return, DecodeResult.Aborted);
    }

    private static class ProcessPacketResult
    {
        public static readonly DecodeLoopResult Proceed = new DecodeLoopResult(LoopAction.Proceed, DecodeResult.Success);
        public static readonly DecodeLoopResult Retry = new DecodeLoopResult(LoopAction.Retry, DecodeResult.Success);
        public static readonly DecodeLoopResult Abort = new DecodeLoopResult(LoopAction.Return, DecodeResult.Aborted);
        public static readonly DecodeLoopResult Discarded = new DecodeLoopResult(LoopAction.Return, DecodeResult.Discarded);
    }

    /// <summary>
    /// Tries to take one decoded frame out of the codec before more input is fetched. Proceed means
    /// "fetch a packet"; Retry means a stale frame was dropped and another should be tried.
    /// </summary>
    private DecodeLoopResult TryProduceFrame()
    {
        // A serial mismatch means the queue's serial changed since the last dequeue, so the
        // codec's pending output is not pulled and a fresh packet is fetched first.
        if (this.PacketQueue.Serial != _dequeuedPacketInfo.Serial)
            return ProduceFrameResult.Proceed;

        if (this.CodecContext == null)
            return ProduceFrameResult.Proceed;

        var receiveResult = this.CodecContext.ReceiveFrame(_frame);

        switch (receiveResult)
        {
            case ReceiveFrameResult.InputRequired:
                return ProduceFrameResult.Proceed;

            case ReceiveFrameResult.Success:
                this.GetPacketInfo(_frame, _decodedPacketInfo);

                // The frame belongs to a packet from before the queue's serial changed, so it is
                // released and the loop tries again.
                if (this.PacketQueue.Serial != _decodedPacketInfo.Serial)
                {
                    _frame.Unreference();
                    return ProduceFrameResult.Retry;
                }

                CheckTimestamps(_frame);

                // A frame rejected by the filters ends this call with Discarded instead of looping
                // for another frame.
                if (!this.FilterFrame(_frame))
                {
                    _frame.Unreference();
                    return ProduceFrameResult.Discarded;
                }

                if (this.CodecContext.MediaType == MediaType.Video)
                {
                    GuessSampleAspectRatio(_decodedPacketInfo.Stream, _frame);
                    this.MakeSoftware(_frame);
                }

                // Realtime streams add the Real flag; Duplicate is set in both cases.
                var enqueueFlags =
                    _stream is { IsRealtime: true } ?
                        FrameEnqueueFlags.Real | FrameEnqueueFlags.Duplicate :
                        FrameEnqueueFlags.Duplicate;

                if (this.FrameQueue.Enqueue(_frame, _decodedPacketInfo, enqueueFlags) == FrameEnqueueResult.Aborted)
                {
                    _frame.Unreference();
                    return ProduceFrameResult.Abort;
                }

                return ProduceFrameResult.Success;

            // After draining, buffers are flushed so the context can decode again, and _frame is
            // enqueued with the last dequeued packet's info; this path sets Real for realtime
            // streams but never Duplicate.
            case ReceiveFrameResult.ReachedEOF:
                this.CodecContext.FlushBuffers();

                var dropOnOverflow = _stream is { IsRealtime: true };

                if (this.FrameQueue.Enqueue(_frame, _dequeuedPacketInfo, dropOnOverflow ? FrameEnqueueFlags.Real : default) == FrameEnqueueResult.Aborted)
                    return ProduceFrameResult.Abort;

                return ProduceFrameResult.EOF;

            default:
                throw new FFmpegException("DecoderCodecContext.ReceiveFrame(): unexpected output.");
        }
    }

    /// <summary>
    /// Blocks until the packet queue yields something. eof is true only for an EOF of the current
    /// serial, and then the caller sends a null packet to drain the codec.
    /// </summary>
    private DecodeLoopResult TryFetchPacket(out bool eof)
    {
        var dequeueStatus = this.PacketQueue.Dequeue(_packet, _dequeuedPacketInfo, block: true);

        eof = false;

        switch (dequeueStatus)
        {
            case DequeueStatus.Success:
                // A stale packet is released here because DecodeNext's finally only runs once
                // TryProcessPacket is reached.
                if (_dequeuedPacketInfo.Serial != this.PacketQueue.Serial)
                {
                    _packet.Unreference();
                    return FetchPacketResult.Retry;
                }

                _packetTag++;
                return FetchPacketResult.Proceed;

            // A flush of the current serial empties the codec's buffers; either way no packet is
            // processed, so the loop restarts.
            case DequeueStatus.Flush:
                if (_dequeuedPacketInfo.Serial != this.PacketQueue.Serial)
                    return FetchPacketResult.Retry;

                _codecContext?.FlushBuffers();
                return FetchPacketResult.Retry;

            case DequeueStatus.ReachedEOF:
                if (_dequeuedPacketInfo.Serial != this.PacketQueue.Serial)
                    return FetchPacketResult.Retry;

                _packetTag++; // Delineate packet groups at EOF.
                eof = true;
                return FetchPacketResult.Proceed;

            case DequeueStatus.Aborted:
                return FetchPacketResult.Abort;

            default:
                throw new InvalidOperationException($"Unexpected {nameof(PacketQueue)}.{nameof(this.PacketQueue.Dequeue)}() result: {dequeueStatus}");
        }
    }

    /// <summary>
    /// Opens a new codec context whenever the dequeued packet's stream differs from the last one,
    /// then tags, caches and sends the packet.
    /// </summary>
    private DecodeLoopResult TryProcessPacket(bool eof)
    {
        if (_dequeuedPacketInfo.Stream != _stream)
        {
            // The old context is released before the new stream is taken; if OpenDecoderFor
            // throws, _codecContext is null and _stream already holds the new stream, so later
            // packets of that stream are not retried against the factory and end as Discarded.
            Utility.Dispose(ref _codecContext);

            _stream = _dequeuedPacketInfo.Stream;
            if (_stream != null)
            {
                _codecContext = _decoderCodecContextFactory.OpenDecoderFor(_stream);
            }
            else
            {
                return ProcessPacketResult.Retry;
            }
        }

        if (this.CodecContext == null)
            return ProcessPacketResult.Discarded;

        _packetInfoProvider.ExtractInfo(_packet, _dequeuedPacketInfo);

        // The cache entry must exist under the tag before sending, since frames for this packet
        // carry the tag back.
        _packetInfoCache.Add(_packetTag, _dequeuedPacketInfo);

        this.CodecContext.ReorderedOpaque = _packetTag;
        var result = this.CodecContext.SendPacket(eof ? null : _packet);
        // While the codec reports pending output it cannot take the packet: pending frames are
        // received and released without being enqueued, and the same packet is sent again with the
        // same tag.
        while (result == SendPacketResult.OutputAvailable)
        {
            ReceiveFrameResult receiveResult;
            while ((receiveResult = this.CodecContext.ReceiveFrame(_frame)) == ReceiveFrameResult.Success)
                _frame.Unreference();

            if (receiveResult != ReceiveFrameResult.InputRequired && receiveResult != ReceiveFrameResult.ReachedEOF)
                throw new FFmpegException("DecoderCodecContext.ReceiveFrame(): unexpected output.");

            this.CodecContext.ReorderedOpaque = _packetTag;
            result = this.CodecContext.SendPacket(eof ? null : _packet);
        }

        if (result != SendPacketResult.Success && result != SendPacketResult.ReachedEOF)
            throw new FFmpegException("DecoderCodecContext.SendPacket(): unexpected output.");

        return ProcessPacketResult.Proceed;
    }

    /// <summary>
    /// Runs the stage loop until a stage returns; stages that ask to retry or proceed restart it
    /// from the top, so a processed packet is followed by another attempt to produce a frame.
    /// Returns Aborted once the packet queue is disposed.
    /// </summary>
    public DecodeResult DecodeNext()
    {
        Verify.State.IsNotDisposed(this, this.IsDisposed);

        while (true)
        {
            if (this.PacketQueue.IsDisposed)
                return DecodeResult.Aborted;

            var frameResult = this.TryProduceFrame();

            switch (frameResult.Action)
            {
                case LoopAction.Retry:
                    continue;

                case LoopAction.Return:
                    return frameResult.Result;
            }

            var fetchResult = this.TryFetchPacket(out var eof);

            switch (fetchResult.Action)
            {
                case LoopAction.Retry:
                    continue;

                case LoopAction.Return:
                    return fetchResult.Result;
            }

            try
            {
                var procResult = this.TryProcessPacket(eof);

                switch (procResult.Action)
                {
                    case LoopAction.Retry:
                    case LoopAction.Proceed:
                        continue;

                    case LoopAction.Return:
                        return procResult.Result;
                }
            }
            finally
            {
                // The packet is released after every processing attempt, whether it succeeded,
                // retried or threw; at EOF no packet was sent, so nothing is released.
                if (!eof)
                    _packet.Unreference();
            }
        }
    }

    /// <summary>
    /// Releases the codec context, packet and frames; the packet and frame queues passed to the
    /// constructor are not disposed here.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Utility.Dispose(ref _codecContext);

            Utility.Dispose(ref _packet);
            Utility.Dispose(ref _frame);

            Utility.Dispose(ref _tmpFrame);
        }
    }
}
