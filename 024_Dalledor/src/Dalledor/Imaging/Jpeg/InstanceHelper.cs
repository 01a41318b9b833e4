/*
 * Links managed objects to native code through GCHandles. GetPointer keeps an instance reachable
 * under a normal, unpinned handle and returns that handle as an IntPtr. GetInstance turns such an
 * IntPtr back into the object, and FreePointer releases the handle.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging.Jpeg
{
    internal static class InstanceHelper
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static T GetInstance<T>(System.IntPtr handle) where T : class
        {
            return (T)GCHandle.FromIntPtr(handle).Target;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal unsafe static System.IntPtr GetPointer<T>(T instance) where T : class
        {
            var gcHandle = GCHandle.Alloc(instance, GCHandleType.Normal);
            return GCHandle.ToIntPtr(gcHandle);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal unsafe static void FreePointer(System.IntPtr* pointer)
        {
            var ptr = *pointer;
            if (ptr == System.IntPtr.Zero)
            {
                return;
            }

            // The slot is zeroed after Free, so a second FreePointer on the same slot returns
            // early instead of freeing a released handle.
            GCHandle.FromIntPtr(ptr).Free();
            *pointer = System.IntPtr.Zero;
        }
    }
}
