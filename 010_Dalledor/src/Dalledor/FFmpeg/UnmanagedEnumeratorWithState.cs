/*
 * Base for enumerators over native iterate functions that advance an opaque state pointer passed
 * by reference. Subclasses supply Next, which advances that state and returns the next native item
 * or null, and Wrap, which turns an item into the managed value. A null item ends enumeration and
 * clears Current. Reset nulls the state so that the next Next call starts over.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Dalledor.FFmpeg {
    internal abstract unsafe class UnmanagedEnumeratorWithState<TUnmanaged, TManaged> : IEnumerator<TManaged>
        where TUnmanaged : unmanaged {
        private void* _state;

        protected UnmanagedEnumeratorWithState() {
            Current = default;
        }

        protected abstract TUnmanaged* Next(void** state);
        protected abstract TManaged Wrap(TUnmanaged* value);

        public TManaged Current { get; private set; }

        object IEnumerator.Current => Current;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private TUnmanaged* NextUnmanaged() {
            // Next needs a void**, so the field is copied to a local, the local's address is
            // passed, and the updated value is stored back; the address of a field of this heap
            // object cannot be taken directly.
            void* state = _state;

            TUnmanaged* current = Next(&state);

            _state = state;

            return current;
        }

        public bool MoveNext() {
            Verify.State.IsNotDisposed(this, IsDisposed);

            TUnmanaged* current = NextUnmanaged();

            if (current == null) {
                Current = default;
                return false;
            }

            Current = Wrap(current);
            return true;
        }

        public void Reset() {
            Verify.State.IsNotDisposed(this, IsDisposed);

            _state = null;
            Current = default;
        }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Only marks the instance; MoveNext and Reset then throw through the state check.
        /// </summary>
        public void Dispose() {
            IsDisposed = true;
        }
    }
}
