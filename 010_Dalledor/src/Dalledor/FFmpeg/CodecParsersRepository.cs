/*
 * Maps native codec parsers to managed wrappers through a StaticWrappersLookup that builds each
 * one on demand with CreateWrapper. GetCodecParser resolves a native pointer to its wrapper.
 * Enumeration uses a struct enumerator carrying the lookup, an opaque iteration-state pointer and
 * the current native parser, and it resolves each position through the required-wrapper lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FFmpeg;

namespace Dalledor.FFmpeg;

[EditorBrowsable(EditorBrowsableState.Never)]
public sealed unsafe partial class CodecParsersRepository : IEnumerable<CodecParser>
{
    private readonly StaticWrappersLookup<AVCodecParser, CodecParser> _lookup =
        new(CreateWrapper);

    /// <summary>
    /// Factory handed to the lookup; reinterprets the IntPtr as the native parser pointer.
    /// </summary>
    private static CodecParser CreateWrapper(IntPtr ptr)
    {
        return new((AVCodecParser*)ptr);
    }

    internal CodecParsersRepository()
    {
    }

    internal CodecParser GetCodecParser(AVCodecParser* codecParser)
    {
        return _lookup.GetWrapper(codecParser);
    }

    /// <summary>
    /// Returns the struct so foreach avoids boxing; the interface versions box it.
    /// </summary>
    public Enumerator GetEnumerator()
    {
        return new(_lookup);
    }

    IEnumerator<CodecParser> IEnumerable<CodecParser>.GetEnumerator()
    {
        return GetEnumerator();
    }
    
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public partial struct Enumerator : IEnumerator<CodecParser>
    {
        private readonly StaticWrappersLookup<AVCodecParser, CodecParser> _lookup;
        /// <summary>
        /// Opaque iteration state, null at the start of a pass.
        /// </summary>
        private void* _state;
        private AVCodecParser* _current;

        internal Enumerator(StaticWrappersLookup<AVCodecParser, CodecParser> lookup)
        {
            _lookup = lookup;
            _state = null;
            _current = null;
        }
        
        public CodecParser Current => _lookup.GetRequiredWrapper(_current);
        
        object System.Collections.IEnumerator.Current => Current;

        public void Reset()
        {
            // Both the state and the cursor are cleared, so a new pass starts from the beginning
            // rather than resuming.
            _state = null;
            _current = null;
        }

        /// <summary>
        /// Holds nothing that needs releasing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
