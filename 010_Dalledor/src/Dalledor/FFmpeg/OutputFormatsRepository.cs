using System;
using System.Collections.Generic;
using FFmpeg;
using System.Collections;
using System.ComponentModel;
using static FFmpeg.AVIOContextFlags;

namespace Dalledor.FFmpeg;

/// <summary>
/// Contains all registered multimedia streaming output formats.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public sealed partial class OutputFormatsRepository : IEnumerable<OutputFormat>
{
    /// <summary>
    /// Wrappers are created lazily through CreateFormatWrapper and cached per native pointer, so
    /// asking twice for the same format yields the same OutputFormat instance.
    /// </summary>
    private readonly StaticWrappersLookup<AVOutputFormat, OutputFormat>
        _lookup = new(CreateFormatWrapper);

    internal OutputFormatsRepository()
    {
    }

    private static unsafe OutputFormat CreateFormatWrapper(IntPtr format)
        => new((AVOutputFormat*) format);

    /// <summary>
    /// Returns the cached wrapper for the pointer; unlike GetFormatRequired, this path is for
    /// callers that may pass a pointer without a format.
    /// </summary>
    internal unsafe OutputFormat GetFormat(AVOutputFormat* format)
        => _lookup.GetWrapper(format);

    internal unsafe OutputFormat GetFormatRequired(AVOutputFormat* format)
        => _lookup.GetRequiredWrapper(format);

    /// <summary>
    /// Returns an enumerator that iterates through the collection.
    /// </summary>
    /// <returns>A <see cref="IEnumerator"/> that can be used
    /// to iterate through the collection.</returns>
    public Enumerator GetEnumerator() => new(_lookup);

    /// <summary>
    /// Enumerates the elements of a <see cref="OutputFormatsRepository"/>.
    /// </summary>
    public partial struct Enumerator : IEnumerator<OutputFormat>
    {
        private readonly StaticWrappersLookup<AVOutputFormat, OutputFormat> _lookup;
        /// <summary>
        /// Opaque iteration cursor for the native format list; null means iteration has not
        /// started, which is why Reset puts it back to null.
        /// </summary>
        private unsafe void* _state;
        private unsafe AVOutputFormat* _current;

        internal unsafe Enumerator(StaticWrappersLookup<AVOutputFormat, OutputFormat> lookup)
        {
            _lookup = lookup;
            _state = null;
            _current = null;
        }

        /// <summary>
        /// Gets the current element in the collection.
        /// </summary>
        /// <value>The current element in the collection.</value>
        public unsafe OutputFormat Current => _lookup.GetRequiredWrapper(_current);

        object IEnumerator.Current => Current;

        /// <summary>
        /// Sets the enumerator to its initial position, which is before
        /// the first element in the collection.
        /// </summary>
        public unsafe void Reset()
        {
            _state = null;
            _current = null;
        }

        /// <inheritdoc/>
        public void Dispose()
        {
        }
    }

    IEnumerator<OutputFormat> IEnumerable<OutputFormat>.GetEnumerator() => GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
