/*
 * Enumerable of protocol names for either input or output, chosen by a flag fixed at construction
 * and passed on to each new enumerator. The enumerator holds an opaque native state pointer and
 * the current name, both starting out null.
 */
using System.Collections;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg;

public partial class ProtocolsSequence : IEnumerable<string>
{
    private readonly bool _output;

    internal ProtocolsSequence(bool output) => _output = output;

    public Enumerator GetEnumerator() => new(_output);

    IEnumerator<string> IEnumerable<string>.GetEnumerator() => GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public unsafe partial struct Enumerator : IEnumerator<string>
    {
        private readonly bool _output;
        private void* _state;

        internal Enumerator(bool output)
        {
            _output = output;
            _state = null;
            Current = null;
        }

        public string? Current { get; private set; }

        object IEnumerator.Current => Current;

        public void Reset()
        {
            Current = null;
            // Clearing the opaque state returns the enumerator to the same state the constructor
            // leaves it in.
            _state = null;
        }

        public void Dispose()
        {
        }
    }
}
