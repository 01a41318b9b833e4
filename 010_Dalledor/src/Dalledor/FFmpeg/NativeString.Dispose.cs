namespace Dalledor.FFmpeg {
    // The release of the string's native copy, at the end of the using that holds it.
    internal ref partial struct NativeString {
        public unsafe void Dispose() {
            if (_memory != null) {
                Memory.Free(_memory);
                _memory = null;
            }
        }
    }
}
