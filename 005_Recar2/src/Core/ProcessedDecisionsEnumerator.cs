/*
 * Hands out a fixed array of decision references one at a time and owns them until then.
 * TryGetNext moves the next reference into the caller's and disposes the emptied slot, returning
 * false once every reference has been handed out.
 */
using Dalledor;
using Dalledor.Framework;
using Recar2.Algorithms;

namespace Recar2.Core
{
    internal sealed class ProcessedDecisionsEnumerator : IDecisionsEnumerator
    {
        private readonly Reference<Decision>[] _references;
        private int _index;

        public ProcessedDecisionsEnumerator(Reference<Decision>[] references)
        {
            Verify.Argument.IsNotNull(references, nameof(references));
            _references = references;
        }

        /// <inheritdoc />
        public int Count => _references.Length;

        /// <inheritdoc />
        public bool TryGetNext(Reference<Decision> decisionReference)
        {
            Verify.Argument.IsNotNull(decisionReference, nameof(decisionReference));
            Verify.State.IsNotDisposed(this, IsDisposed);

            if (_index < _references.Length)
            {
                var reference = _references[_index];
                // Ownership passes to the caller; the slot is disposed afterwards and is left
                // empty.
                reference.MoveTo(decisionReference);
                reference.Dispose();
                _index++;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <inheritdoc />
        public bool IsDisposed { get; private set; }

        /// <inheritdoc />
        public void Dispose()
        {
            if (!IsDisposed)
            {
                // Only references not yet handed out are still owned here, so disposal starts at
                // the current index.
                for (var i = _index; i < _references.Length; i++)
                {
                    _references[i].Dispose();
                }
                IsDisposed = true;
            }
        }
    }
}
