/*
 * Base for enumerators where the last native item is the cursor itself. Next receives the
 * previously returned pointer, null at the start, and returns the following item or null at the
 * end. Wrap converts each item into the managed value kept in Current.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg {
    internal abstract unsafe class UnmanagedEnumeratorWithoutState<TUnmanaged, TManaged> : IEnumerator<TManaged>
        where TUnmanaged : unmanaged {
        private TUnmanaged* _current;

        protected UnmanagedEnumeratorWithoutState() {
            Current = default;
        }

        protected abstract TUnmanaged* Next(TUnmanaged* value);
        protected abstract TManaged Wrap(TUnmanaged* value);

        public TManaged Current { get; private set; }

        object IEnumerator.Current => Current;

        public bool MoveNext() {
            Verify.State.IsNotDisposed(this, IsDisposed);

            // Once Next returns null the cursor is null again, so the following call passes null,
            // just as at the start.
            _current = Next(_current);

            if (_current == null) {
                Current = default;
                return false;
            }

            Current = Wrap(_current);
            return true;
        }

        public void Reset() {
            Verify.State.IsNotDisposed(this, IsDisposed);

            _current = null;
            Current = default;
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Only sets the flag; this class holds no native memory of its own.
        /// </summary>
        public void Dispose() {
            IsDisposed = true;
        }

    }
}
