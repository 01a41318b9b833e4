using System;
using System.Runtime.InteropServices;

namespace Dalledor.NeuroNet
{
    internal partial struct AlignedMemory
    {
        /// <summary>
        /// Frees the raw block taken by Allocate or Clone; a default instance holds none.
        /// </summary>
        public void Dispose()
        {
            if (_memory != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_memory);
                _memory = IntPtr.Zero;
            }
        }
    }
}
