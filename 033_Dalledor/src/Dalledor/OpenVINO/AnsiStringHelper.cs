/*
 * Copies a managed string into unmanaged ANSI memory and exposes it as a pointer for native calls
 * until Dispose frees it. A null string yields a zero pointer and nothing to free.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace Dalledor.OpenVINO
{
    internal ref struct AnsiStringHelper
    {
        private IntPtr _pointer;

        public AnsiStringHelper(string value)
        {
            _pointer = value != null ? Marshal.StringToHGlobalAnsi(value) : IntPtr.Zero;
        }

        public IntPtr Pointer => _pointer;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe implicit operator sbyte*(AnsiStringHelper @string) => (sbyte*)@string._pointer;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe implicit operator byte*(AnsiStringHelper @string) => (byte*)@string._pointer;

        /// <summary>
        /// Clearing the field after freeing makes a second Dispose on the same variable do nothing.
        /// </summary>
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
