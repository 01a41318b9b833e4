namespace Dalledor.FFmpeg.Common {
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Represents an enumerator over a generic <see cref="T:T[]" />.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct ArrayEnumerator<T> : IEnumerator<T> {
        private readonly T[] _array;
        private int _index;

        internal ArrayEnumerator(T[] array) {
            _array = array;
            _index = -1;
        }


        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        public T Current {
            get {
                Verify.State.IsFalse(_index < 0, "Enumeration has not started.");
                Verify.State.IsFalse(_index >= _array.Length, "Enumeration completed.");
                return _array[_index];
            }
        }
        object? IEnumerator.Current => Current;


        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the enumerator was successfully advanced to the next element; <b>false</b> if the enumerator has passed the end of the collection.
        /// </returns>
        public bool MoveNext() {
            // Unsigned compare treats both an index of -1 and the end in one check; once past the
            // end, the index is pinned at Length, so Current throws.
            uint nextIndex = (uint)(_index + 1);
            if (nextIndex >= (uint)_array.Length) {
                _index = _array.Length;
                return false;
            }
            _index = (int)nextIndex;
            return true;
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        public void Reset() => _index = -1;


        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose() { }
    }
}
