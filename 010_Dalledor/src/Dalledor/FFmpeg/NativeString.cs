using System.Runtime.CompilerServices;
using System.Text;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Being a ref struct keeps the unmanaged string pointer on the stack, so it cannot be stored
    /// beyond the native call that uses it. Dispose releases _memory at the end of the using.
    /// </summary>
    internal ref partial struct NativeString {
        private unsafe void* _memory;

        public unsafe NativeString(string @string) {
            // Without an explicit encoding, the text is encoded as UTF-8.
            _memory = Allocator.AllocateString(Encoding.UTF8, @string);
        }

        public unsafe NativeString(Encoding encoding, string @string) {
            Verify.Argument.IsNotNull(encoding, nameof(encoding));

            _memory = Allocator.AllocateString(encoding, @string);
        }

        public unsafe void* Pointer => _memory;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe implicit operator sbyte*(NativeString helper) {
            // The conversions expose the same buffer, so it can be passed to native char* or
            // uint8_t* parameters without copying.
            return (sbyte*)helper.Pointer;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe implicit operator byte*(NativeString helper) {
            return (byte*)helper.Pointer;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe implicit operator void*(NativeString helper) {
            return helper.Pointer;
        }
    }
}
