/*
 * Gives access to pixel-format descriptors through one lookup whose factory wraps a raw
 * AVPixFmtDescriptor pointer in a PixelFormatDescriptor. GetDescriptor and the enumerator both
 * resolve wrappers through that same lookup.
 */
using FFmpeg;
using System.Collections;
using System.ComponentModel;

namespace Dalledor.FFmpeg;

[EditorBrowsable(EditorBrowsableState.Never)]
public sealed unsafe partial class PixelFormatDescriptorsRepository : IEnumerable<PixelFormatDescriptor>
{
    private readonly StaticWrappersLookup<AVPixFmtDescriptor, PixelFormatDescriptor> _lookup =
        new(static descriptor => new((AVPixFmtDescriptor*)descriptor));

    internal PixelFormatDescriptorsRepository()
    {
    }

    internal PixelFormatDescriptor GetDescriptor(AVPixFmtDescriptor* descriptor) => _lookup.GetWrapper(descriptor);

    public Enumerator GetEnumerator() => new(_lookup);

    IEnumerator<PixelFormatDescriptor> IEnumerable<PixelFormatDescriptor>.GetEnumerator() => GetEnumerator();
    
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public partial struct Enumerator : IEnumerator<PixelFormatDescriptor>
    {
        private readonly StaticWrappersLookup<AVPixFmtDescriptor, PixelFormatDescriptor> _lookup;
        /// <summary>
        /// Null means positioned before the first descriptor; Reset puts the enumerator back there.
        /// </summary>
        private AVPixFmtDescriptor* _current;

        internal Enumerator(StaticWrappersLookup<AVPixFmtDescriptor, PixelFormatDescriptor> lookup)
        {
            _lookup = lookup;
            _current = null;
        }

        /// <summary>
        /// Resolved through the lookup on each read rather than stored in the enumerator.
        /// </summary>
        public PixelFormatDescriptor Current => _lookup.GetRequiredWrapper(_current);
        
        object IEnumerator.Current => Current;

        public void Reset() => _current = null;

        public void Dispose()
        {
        }
    }
}
