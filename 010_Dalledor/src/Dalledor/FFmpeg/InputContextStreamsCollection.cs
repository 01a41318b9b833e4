/*
 * Wraps the native stream array of an open InputContext in InputMediaStream objects. These are
 * built at construction and resized by Update when the native stream count changes. On the read
 * path, PublishPacket finds a packet's stream through GetStream and forwards the packet to that
 * stream's receivers. GetStream refreshes the array only when the context reports it has no
 * header. PublishFlush and PublishEOF fan out to every stream and add up how many receivers
 * accepted. CheckEvents passes event checks down to each stream.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Collection for easy iteration over <see cref="InputMediaStream"/> combined with an already opened <see cref="InputContext"/>.
    /// </summary>
    public sealed unsafe partial class InputContextStreamsCollection : IReadOnlyList<InputMediaStream>
    {
        /// <summary>
        /// After construction this array is only replaced by Update, never changed in place, so
        /// code holding an older array still sees a consistent snapshot.
        /// </summary>
        private InputMediaStream[] _streams;

        /// <summary>
        /// Occurs when new stream (embedded within container) discovered by the library during <see cref="InputContext.ReadPacket(out Packet?)"/> or similar calls.
        /// </summary>
        public event EventHandler<InputMediaStreamEventArgs>? StreamDiscovered;
        private void OnStreamDiscovered(InputMediaStreamEventArgs e) => StreamDiscovered?.Invoke(this, e);

        internal InputContextStreamsCollection(InputContext inputContext)
        {
            InputContext = inputContext;

            var formatContext = inputContext.Pointer;
            if (formatContext->nb_streams > 0)
            {
                _streams = new InputMediaStream[formatContext->nb_streams];
                for (uint i = 0; i < formatContext->nb_streams; i++)
                    _streams[i] = new InputMediaStream(inputContext, formatContext->streams[i]);
            }
            else
                _streams = Preallocated<InputMediaStream>.EmptyArray;
        }

        private InputContext InputContext { get; }

        /// <summary>
        /// Gets streams count.
        /// </summary>
        public int Count => _streams.Length;

        /// <summary>
        /// Gets stream by index, throws exception if index is out of bounds.
        /// </summary>
        public InputMediaStream this[int index] => _streams[index];

        /// <summary>
        /// Existing wrappers are kept, so references already handed out stay valid. For example,
        /// with 2 wrappers and 3 native streams, entries 0 and 1 are copied and a wrapper is
        /// created for index 2. The array is then swapped, and StreamDiscovered is raised for index
        /// 2 afterwards, so handlers already see Count 3. When the count shrinks, only the leading
        /// entries are kept.
        /// </summary>
        private void Update()
        {
            var formatContext = InputContext.Pointer;
            if (formatContext->nb_streams == _streams.Length)
                return;

            var newStreams = new InputMediaStream[formatContext->nb_streams];
            if (newStreams.Length > _streams.Length)
            {
                if (_streams.Length != 0)
                    Array.Copy(_streams, newStreams, _streams.Length);

                var oldLength = _streams.Length;
                for (var i = oldLength; i < newStreams.Length; i++)
                    newStreams[i] = new InputMediaStream(InputContext, formatContext->streams[i]);

                _streams = newStreams;

                for (var i = oldLength; i < newStreams.Length; i++)
                    OnStreamDiscovered(new InputMediaStreamEventArgs(newStreams[i]));
            }
            else if (newStreams.Length < _streams.Length)
            {
                if (newStreams.Length != 0)
                    Array.Copy(_streams, newStreams, newStreams.Length);
                _streams = newStreams;
            }
        }

        /// <summary>
        /// Asks every stream to queue a flush marker and returns the total number of receivers that
        /// accepted it.
        /// </summary>
        internal int PublishFlush()
        {
            var count = 0;
            foreach (var stream in _streams)
            {
                if (stream != null)
                    count += stream.PublishFlush();
            }

            return count;
        }

        internal int PublishEOF()
        {
            var count = 0;
            foreach (var stream in _streams)
            {
                if (stream != null)
                    count += stream.PublishEOF();
            }

            return count;
        }

        /// <summary>
        /// A negative index gives null. An index past the array triggers a refresh only when the
        /// no-header flag is set, meaning streams can appear while reading. Otherwise the packet is
        /// treated as belonging to no known stream. For example, with 2 streams, the flag set and a
        /// packet for index 2, Update grows the array to 3 and the new wrapper is returned.
        /// </summary>
        internal InputMediaStream GetStream(int index)
        {
            const int AVFMTCTX_NOHEADER = 1;

            if (index < 0)
                return null;

            if (index >= _streams.Length)
            {
                if (!Utility.HasFlag(InputContext.Pointer->ctx_flags, AVFMTCTX_NOHEADER))
                    return null;

                Update();
                if (index >= _streams.Length)
                    return null;
            }

            return _streams[index];
        }

        /// <summary>
        /// Returns 0 when the packet's stream is unknown. If a receiver throws, the packet is
        /// unreferenced before the exception is rethrown, so its data is released.
        /// </summary>
        internal int PublishPacket(Packet packet)
        {
            var stream = GetStream(packet.StreamIndex);
            if (stream == null)
                return 0;

            try
            {
                return stream.PublishPacket(packet);
            }
            catch
            {
                packet.Unreference();
                throw;
            }
        }

        /// <summary>
        /// Called from InputContext.CheckEvents after the container-level event flags are handled.
        /// </summary>
        internal void CheckEvents()
        {
            foreach (var stream in _streams)
                stream.CheckEvents();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        public ArrayEnumerator<InputMediaStream> GetEnumerator() => new(_streams);

        IEnumerator<InputMediaStream> IEnumerable<InputMediaStream>.GetEnumerator() => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
