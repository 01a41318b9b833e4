using System;
using System.Collections.Generic;
using System.ComponentModel;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Represents a repository of codecs.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed unsafe partial class CodecsRepository : IEnumerable<Codec>
    {
        /// <summary>
        /// Maps native codec pointers to Codec wrappers, building each one with CreateCodecWrapper.
        /// </summary>
        private readonly StaticWrappersLookup<AVCodec, Codec> _lookup = new(CreateCodecWrapper);

        internal CodecsRepository()
        {

        }

        private static Codec CreateCodecWrapper(nint codec)
            => new((AVCodec*)(void*)codec);

        internal Codec GetCodec(AVCodec* codec)
            => _lookup.GetWrapper(codec);

        /// <summary>
        /// Gets enumerator over all available codecs.
        /// </summary>
        /// <returns>An instance of iterator over all loaded codecs.</returns>
        public Enumerator GetEnumerator()
            => new(_lookup);

        IEnumerator<Codec> IEnumerable<Codec>.GetEnumerator()
            => GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            => GetEnumerator();

        /// <summary>
        /// Codecs repository enumerator.
        /// </summary>
        public partial struct Enumerator : IEnumerator<Codec>
        {
            private readonly unsafe StaticWrappersLookup<AVCodec, Codec> _lookup;
            /// <summary>
            /// _state holds the iteration position between moves, and _current holds the codec last
            /// reached. Both null means the enumerator is before the first codec.
            /// </summary>
            private void* _state;
            private AVCodec* _current;

            internal Enumerator(StaticWrappersLookup<AVCodec, Codec> lookup)
            {
                _lookup = lookup;
                _state = default;
                _current = default;
            }

            /// <summary>
            /// Gets the current iterated codec.
            /// </summary>
            public Codec Current => _lookup.GetRequiredWrapper(_current);

            object System.Collections.IEnumerator.Current => Current;

            /// <summary>
            /// Resets the state of the enumerator.
            /// </summary>
            public void Reset()
            {
                // Clearing both fields makes the next pass start again from the first codec.
                _state = default;
                _current = default;
            }

            /// <summary>
            /// Disposes the enumerator.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
