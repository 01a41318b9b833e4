/*
 * Copies a managed string into an unmanaged, zero-terminated buffer so it can be passed as a C
 * string. The buffer lives until Dispose, so the helper belongs in a using scope around the native
 * call. As a ref struct it stays on the stack, and the implicit conversions let it be passed
 * wherever sbyte*, byte* or void* is expected.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Dalledor.OpenVINO
{
    internal unsafe ref struct StringHelper
    {
        private IntPtr _pointer;

        public StringHelper(string value) : this(value, Encoding.UTF8) { }

        public StringHelper(string value, Encoding encoding)
        {
            // A null string leaves a null pointer, which the conversions pass through and Dispose
            // skips.
            if (value == null)
            {
                _pointer = IntPtr.Zero;
                return;
            }

            int byteCount = encoding.GetByteCount(value);
            // The terminator is as wide as the largest encoding of one character, so encodings
            // with multi-byte units still end with a full zero unit.
            int nullByteCount = encoding.GetMaxByteCount(1);

            IntPtr pointer = Marshal.AllocHGlobal(byteCount + nullByteCount);
            byte* stringBytesPointer = (byte*)pointer;
            fixed (char* valuePointer = value)
                encoding.GetBytes(valuePointer, value.Length, stringBytesPointer, byteCount + nullByteCount);

            stringBytesPointer += byteCount;
            for (int i = 0; i < nullByteCount; i++)
                *stringBytesPointer++ = 0;

            _pointer = pointer;
        }

        public IntPtr Pointer => _pointer;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static implicit operator sbyte*(StringHelper @string) => (sbyte*)@string._pointer;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static implicit operator byte*(StringHelper @string) => (byte*)@string._pointer;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static implicit operator void*(StringHelper @string) => (void*)@string._pointer;

        public void Dispose()
        {
            if (_pointer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_pointer);
                _pointer = IntPtr.Zero;
            }
        }
    }
}
