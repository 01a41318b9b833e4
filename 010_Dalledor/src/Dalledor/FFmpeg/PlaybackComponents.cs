/*
 * Owns the playback components built for a set of input contexts, plus an optional clock sync, and
 * forwards Start, Stop and seek notifications to each component in list order. TrySeek seeks every
 * input context inside a window derived from the request. CanRead tells the reader of an input
 * context whether more packets should be read for its streams. Disposing releases the clock sync
 * first and then each component; the input contexts are only exposed here, not disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg
{
    public class PlaybackComponents : DisposableBase, IReadOnlyList<IPlaybackComponent>
    {
        private readonly IReadOnlyList<IPlaybackComponent> _playbackComponents;
        private readonly IDisposable _clockSync;

        public PlaybackComponents(IReadOnlyList<InputContext> inputContexts, IReadOnlyList<IPlaybackComponent> playbackComponents, IClockSyncFactory clockSyncFactory)
        {
            Verify.Argument.IsNotNull(inputContexts, nameof(inputContexts));
            Verify.Argument.IsNotNull(playbackComponents, nameof(playbackComponents));
            Verify.Argument.IsNotNull(clockSyncFactory, nameof(clockSyncFactory));

            this.InputContexts = inputContexts;
            _playbackComponents = playbackComponents;
            // Dispose handles a null clock sync.
            _clockSync = clockSyncFactory.CreateClockSyncIfRequired(playbackComponents);
        }

        public IReadOnlyList<InputContext> InputContexts { get; }

        public int Count => _playbackComponents.Count;

        public IPlaybackComponent this[int index] => _playbackComponents[index];

        public void Start()
        {
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            for (int i = 0; i < _playbackComponents.Count; i++)
            {
                _playbackComponents[i].Start();
            }
        }

        public void Stop()
        {
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            for (int i = 0; i < _playbackComponents.Count; i++)
            {
                _playbackComponents[i].Stop();
            }
        }

        public void BeforeSeek(SeekRequest request)
        {
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            for (int i = 0; i < _playbackComponents.Count; i++)
            {
                _playbackComponents[i].BeforeSeek(request);
            }
        }

        public void AfterSeek(SeekRequest request, bool seekResult)
        {
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            for (int i = 0; i < _playbackComponents.Count; i++)
            {
                _playbackComponents[i].AfterSeek(request);
            }
        }

        public bool TrySeek(SeekRequest request)
        {
            Verify.Argument.IsNotNull(request, nameof(request));
            Verify.State.IsNotDisposed(this, this.IsDisposed);

            long timestamp = request.Timestamp;
            // A forward relative seek (Relative > 0) bounds only the minimum, a backward one only
            // the maximum, and Relative 0 leaves both open. Example: Timestamp 1000 with Relative
            // 200 gives min 802 and max long.MaxValue; with Relative -200 it gives min
            // long.MinValue and max 1198.
            long min = request.Relative > 0L ? timestamp - request.Relative + 2L : long.MinValue;
            long max = request.Relative < 0L ? timestamp - request.Relative - 2L : long.MaxValue;
            bool result = true;

            try
            {
                for (int i = 0; i < this.InputContexts.Count; i++)
                {
                    // &= does not short-circuit, so every context is tried even after one fails.
                    // An FFmpegException stops the loop, is reported to the request and makes the
                    // result false.
                    result &= this.InputContexts[i].TrySeek(min, timestamp, max, request.Flags);
                }
            }
            catch (FFmpegException exception)
            {
                request.TryNotifyError(exception);
                result = false;
            }

            return result;
        }

        public bool CanRead(InputContext inputContext)
        {
            Verify.Argument.IsNotNull(inputContext, nameof(inputContext));

            // Disposed objects and inputs at EOF never read. Realtime inputs skip the queue checks
            // below and read whenever this first test passes.
            bool result = !this.IsDisposed && !inputContext.IsDisposed && !inputContext.IsEOFReached;

            if (result && !inputContext.IsRealtime)
            {
                int streamCount = 0;
                int totalQueueSize = 0;
                int newPacketNeededCount = 0;

                for (int i = 0; i < _playbackComponents.Count; i++)
                {
                    var playbackComponent = _playbackComponents[i];

                    // Only components whose stream belongs to this input context are counted.
                    if (playbackComponent.Stream is InputMediaStream inputMediaStream && ReferenceEquals(inputMediaStream.InputContext, inputContext))
                    {
                        if (!playbackComponent.NeedsPackets)
                        {
                            newPacketNeededCount++;
                        }

                        totalQueueSize += playbackComponent.PacketQueue.Size;
                        streamCount++;
                    }
                }

                // A total of more than 15 MiB (15,728,640 bytes) across those components' queues
                // stops reading.
                if (totalQueueSize > 15 * 1024 * 1024)
                {
                    result = false;
                }
                else if (newPacketNeededCount == streamCount)
                {
                    result = false;
                }
            }

            return result;
        }

        public IEnumerator<IPlaybackComponent> GetEnumerator() => _playbackComponents.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The clock sync is disposed before the components it was created for.
                _clockSync?.Dispose();

                for (int i = 0; i < _playbackComponents.Count; i++)
                {
                    _playbackComponents[i].Dispose();
                }
            }
        }
    }
}
