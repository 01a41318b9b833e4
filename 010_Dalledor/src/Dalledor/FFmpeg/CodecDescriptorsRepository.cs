/*
 * Maps native codec descriptors to managed wrappers through a StaticWrappersLookup that builds
 * each wrapper on demand with CreateDescriptorWrapper. GetDescriptor turns a native pointer into
 * its wrapper. Enumeration is handled by a struct enumerator that holds the same lookup and a
 * native cursor, and it resolves each cursor position through the required-wrapper lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FFmpeg;

namespace Dalledor.FFmpeg;

[EditorBrowsable(EditorBrowsableState.Never)]
public partial class CodecDescriptorsRepository : IEnumerable<CodecDescriptor>
{
    private readonly StaticWrappersLookup<AVCodecDescriptor, CodecDescriptor> _lookup =
        new(CreateDescriptorWrapper);

    /// <summary>
    /// Factory handed to the lookup; reinterprets the IntPtr as the native descriptor pointer.
    /// </summary>
    private static unsafe CodecDescriptor CreateDescriptorWrapper(IntPtr descriptor)
    {
        return new((AVCodecDescriptor*)descriptor);
    }
    
    internal CodecDescriptorsRepository()
    {
    }

    internal unsafe CodecDescriptor GetDescriptor(AVCodecDescriptor* descriptor)
    {
        return _lookup.GetWrapper(descriptor);
    }

    /// <summary>
    /// Returning the struct type lets foreach avoid boxing; the two interface versions below box
    /// it.
    /// </summary>
    public Enumerator GetEnumerator()
    {
        return new(_lookup);
    }

    IEnumerator<CodecDescriptor> IEnumerable<CodecDescriptor>.GetEnumerator()
    {
        return GetEnumerator();
    }
    
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public partial struct Enumerator : IEnumerator<CodecDescriptor>
    {
        private readonly StaticWrappersLookup<AVCodecDescriptor, CodecDescriptor> _lookup;
        /// <summary>
        /// Native cursor; null is the starting state set by both the constructor and Reset.
        /// </summary>
        private unsafe AVCodecDescriptor* _current;

        internal unsafe Enumerator(StaticWrappersLookup<AVCodecDescriptor, CodecDescriptor> lookup)
        {
            _lookup = lookup;
            _current = null;
        }

        public unsafe CodecDescriptor Current => _lookup.GetRequiredWrapper(_current);
        
        object System.Collections.IEnumerator.Current => Current;

        public unsafe void Reset()
        {
            // Clearing the cursor makes the next pass start again from the beginning.
            _current = null;
        }

        /// <summary>
        /// Nothing is held that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
