using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Readable media stream associated with <see cref="InputContext"/> container.
    /// </summary>
    public sealed unsafe partial class InputMediaStream : MediaStream, IInputMediaStream
    {
        private IPacketReceiver[] _packetReceivers;

        /// <summary>
        /// Occurs when metadata (e.g. information from the stream header) updates.<br/>
        /// NOTE: this event is raised only when reading from the streams (see <see cref="InputContext.ReadPacket(out Packet?)"/>, <see cref="InputContext.ReadPacketAsync"/>).
        /// </summary>
        public event EventHandler MetadataUpdated;
        private void OnMetadataUpdated(EventArgs e) => MetadataUpdated?.Invoke(this, e);

        /// <summary>
        /// Occurs when stream's discard changed with a <see cref="Discard"/> property value.
        /// </summary>
        public event EventHandler DiscardChanged;
        private void OnDiscardChanged(EventArgs e) => DiscardChanged?.Invoke(this, e);

        private readonly object _syncRoot = new();

        internal InputMediaStream(InputContext inputContext, global::FFmpeg.AVStream* stream)
            : base(inputContext, stream)
        {
            // New streams start fully discarded; packets are demuxed for a stream only while
            // receivers are attached.
            stream->discard = global::FFmpeg.AVDiscard.AVDISCARD_ALL;
        }

        /// <summary>
        /// Input context (container) that is associated with this stream
        /// </summary>
        public InputContext InputContext => (InputContext)FormatContext;

        /// <summary>
        /// Estimated start timestamp (position) of this stream.
        /// </summary>
        public TimeSpan StartTime
        {
            get
            {
                var stream = SafeGetPointer();
                return Utility.TimeToTimeSpan(stream->start_time, stream->time_base);
            }
        }

        /// <summary>
        /// Estimated start timestamp (position) of this stream.
        /// </summary>
        public long StartTimeRaw
        {
            get
            {
                var stream = SafeGetPointer();
                return stream->start_time;
            }
        }

        /// <summary>
        /// Estimated duration in stream time base.
        /// </summary>
        public long DurationRaw
        {
            get
            {
                var stream = SafeGetPointer();
                return stream->duration;
            }
        }

        /// <summary>
        /// Duration of a stream.
        /// </summary>
        /// <remarks>
        /// Stream duration for a container isn't necessarily the same as a whole container duration.<br/>
        /// Use <see cref="MediaStream.Duration"/> property instead of <see cref="InputContext.Duration"/> if you want to process/mux/etc. only one streams.
        /// </remarks>
        public TimeSpan Duration
        {
            get
            {
                var stream = SafeGetPointer();
                return Utility.TimeToTimeSpan(stream->duration, stream->time_base);
            }
        }

        /// <summary>
        /// Control flag that indicates what packets from the stream could be discarded during demuxing.
        /// </summary>
        public Discard Discard
        {
            get
            {
                var stream = SafeGetPointer();
                return (Discard)stream->discard;
            }
            set
            {
                var stream = SafeGetPointer();
                // The event fires only on a real change; setting the same value does nothing.
                if (stream->discard != (global::FFmpeg.AVDiscard)value)
                {
                    stream->discard = (global::FFmpeg.AVDiscard)value;
                    OnDiscardChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Average frame rate of a stream (for video stream only).
        /// </summary>
        public Rational AverageFrameRate
        {
            get
            {
                var stream = SafeGetPointer();
                return new(stream->avg_frame_rate);
            }
        }

        /// <summary>
        /// True (notional base) frame rate of a stream.
        /// </summary>
        public Rational RealFrameRate
        {
            get
            {
                var stream = SafeGetPointer();
                return new(stream->r_frame_rate);
            }
        }

        bool IInputMediaStream.IsRealtime => InputContext.IsRealtime;

        internal void CheckEvents()
        {
            // ReSharper disable once PossibleNullReferenceException
            var eventFlags = Pointer->event_flags;
            if (eventFlags == 0)
                return;

            if (Utility.ResetFlag(ref eventFlags, EventFlags.MetadataUpdated))
                OnMetadataUpdated(EventArgs.Empty);

            // Parameter-change bits are cleared without raising any event.
            Utility.ResetFlag(ref eventFlags, EventFlags.StreamParametersChanged);
            Pointer->event_flags = 0;
        }

        /// <summary>
        /// Returns how many receivers accepted the packet; zero when none are attached.
        /// </summary>
        internal int PublishPacket(Packet packet)
        {
            // The array is read once, so receivers attached or detached during the loop do not
            // affect this pass.
            var packetReceivers = _packetReceivers;
            var length = packetReceivers?.Length ?? 0;
            if (length == 0)
                return 0;

            var count = 0;
            for (var i = 0; i < length; i++)
            {
                var packetReceiver = packetReceivers[i];
                if (packetReceiver.TryEnqueuePacket(this, packet, DateTimeOffset.Now))
                    count++;
            }
            return count;
        }

        internal int PublishFlush()
        {
            var packetReceivers = _packetReceivers;
            var length = packetReceivers?.Length ?? 0;
            if (length == 0)
                return 0;

            var count = 0;
            for (var i = 0; i < length; i++)
            {
                var packetReceiver = packetReceivers[i];
                if (packetReceiver.TryEnqueueFlushPacket(this, DateTimeOffset.Now))
                    count++;
            }
            return count;
        }

        internal int PublishEOF()
        {
            var packetReceivers = _packetReceivers;
            var length = packetReceivers?.Length ?? 0;
            if (length == 0)
                return 0;

            var count = 0;
            for (var i = 0; i < length; i++)
            {
                var packetReceiver = packetReceivers[i];
                if (packetReceiver.TryEnqueueNullPacket(this, DateTimeOffset.Now))
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Only applies discard if the array given is still current; a newer attach or detach wins.
        /// </summary>
        private void UpdateDiscardFlags(IPacketReceiver[] packetReceivers)
        {
            if (_packetReceivers != packetReceivers)
                return;

            // The check is repeated under the lock so a concurrent change between the check and
            // the write is not overwritten.
            lock (_syncRoot)
            {
                if (_packetReceivers != packetReceivers)
                    return;

                // Skipped after disposal, since the native stream may already be freed.
                if (InputContext.IsDisposed)
                    return;

                // ReSharper disable once PossibleNullReferenceException
                Pointer->discard = (packetReceivers?.Length ?? 0) != 0 ? global::FFmpeg.AVDiscard.AVDISCARD_DEFAULT : global::FFmpeg.AVDiscard.AVDISCARD_ALL;
            }
        }

        /// <summary>
        /// Lock-free removal: retries the compare-exchange until no other thread changed the array
        /// in between.
        /// </summary>
        public void DetachPacketReceiver(IPacketReceiver packetReceiver)
        {
            Verify.Argument.IsNotNull(packetReceiver, nameof(packetReceiver));

            IPacketReceiver[] oldValue, newValue;
            do
            {
                oldValue = _packetReceivers;
                newValue = ImmutableArray.Remove(oldValue, packetReceiver);

                // Returns early when the receiver was not attached, leaving discard flags
                // untouched.
                if (newValue == oldValue)
                    return;
            }
            while (Interlocked.CompareExchange(ref _packetReceivers, newValue, oldValue) != oldValue);

            // Once the last receiver is gone, the stream goes back to discarding everything.
            if (newValue == null || newValue.Length == 0)
                UpdateDiscardFlags(newValue);
        }
    }
}
