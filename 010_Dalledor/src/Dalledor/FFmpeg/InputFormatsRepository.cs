/*
 * Exposes the native input formats (demuxers) as InputFormat objects. The _lookup maps each native
 * format pointer to a wrapper built by CreateFormatWrapper. InputContext uses the required variant
 * to resolve its own format. TryFind converts a name to an ANSI string and looks it up.
 * SetupProbeBuffer prepares probe data, and Enumerator walks the formats, resolving each through
 * the same lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Repository of a supported input formats (demuxers) for the source (stream).
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed unsafe partial class InputFormatsRepository : IEnumerable<InputFormat>
    {
        private readonly StaticWrappersLookup<global::FFmpeg.AVInputFormat, InputFormat> _lookup = new(CreateFormatWrapper);

        internal InputFormatsRepository()
        {
        }
        
        private static InputFormat CreateFormatWrapper(IntPtr format) => new InputFormat((global::FFmpeg.AVInputFormat*)format);

        internal InputFormat GetFormat(global::FFmpeg.AVInputFormat* format) => _lookup.GetWrapper(format);

        /// <summary>
        /// The variant InputContext uses when resolving the format of an opened context.
        /// </summary>
        internal InputFormat GetFormatRequired(global::FFmpeg.AVInputFormat* format) => _lookup.GetRequiredWrapper(format);

        /// <summary>
        /// Gets container format by its name.
        /// </summary>
        /// <param name="name">Name of the container format.</param>
        /// <returns><see cref="InputFormat"/> wrapper or <see langword="null"/> if specified input format not found.</returns>
        public InputFormat TryFind(string name)
        {
            // The helper is disposed when this method returns, so the native copy of the name
            // lives only for the lookup.
            using var s = new AnsiStringHelper(name);
            return TryFind((sbyte*)s);
        }

        /// <summary>
        /// Copies the caller's bytes into a new buffer with zeroed padding after them. buf_size
        /// covers only the data, so code that reads slightly past the end sees zeros. For example,
        /// length 100 allocates 132 bytes, sets buf_size to 100 and zeroes bytes 100 to 131.
        /// </summary>
        private static void SetupProbeBuffer(global::FFmpeg.AVProbeData* probe, byte* buffer, int length)
        {
            const int safetySpace = 32;

            probe->buf = (byte*)Memory.Allocate((nuint)(length + safetySpace));
            probe->buf_size = length;

            Buffer.MemoryCopy(buffer, probe->buf, length, length);
            for (int j = 0; j < safetySpace; j++)
                probe->buf[length + j] = 0;
        }

        /// <exclude/>
        public Enumerator GetEnumerator() => new(_lookup);

        IEnumerator<InputFormat> IEnumerable<InputFormat>.GetEnumerator() => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public partial struct Enumerator : IEnumerator<InputFormat>
        {
            private readonly StaticWrappersLookup<global::FFmpeg.AVInputFormat, InputFormat> _lookup;
            /// <summary>
            /// Native iteration state: it starts as null and Reset sets it back to null, so
            /// enumeration restarts from the first format.
            /// </summary>
            private void* _state;
            private global::FFmpeg.AVInputFormat* _current;

            internal Enumerator(StaticWrappersLookup<global::FFmpeg.AVInputFormat, InputFormat> lookup)
            {
                _lookup = lookup;
                _state = null;
                _current = null;
            }

            public InputFormat Current => _lookup.GetRequiredWrapper(_current);

            object IEnumerator.Current => Current;

            public void Reset()
            {
                _state = null;
                _current = null;
            }

            /// <summary>
            /// There is nothing to release, because the enumerator holds only pointers and the
            /// shared lookup.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
