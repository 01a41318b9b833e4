using System.Runtime.InteropServices;

namespace Dalledor.FFmpeg
{
    // The opaque state of the static callbacks: a weak GCHandle to the callbacks object, freed
    // when the object is disposed.
    public unsafe partial class IOContextCallbacks
    {
        private readonly GCHandle _handle;

        private protected static T? ThisFromOpaque<T>(void* opaque) where T : IOContextCallbacks
        {
            if (opaque == null)
                return null;

            return GCHandle.FromIntPtr((System.IntPtr)opaque).Target as T;
        }
    }
}
