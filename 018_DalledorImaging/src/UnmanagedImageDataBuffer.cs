/*
 * Owns a block of unmanaged memory and exposes a start pointer aligned to a requested boundary. A
 * zero size allocates nothing. Dispose or the finalizer frees the block, and the nested allocator
 * creates buffers with a fixed alignment.
 */
using System;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging
{
    public class UnmanagedImageDataBuffer : IImageDataBuffer
    {
        /// <summary>
        /// _allocated is the block to free; _pointer is the aligned address handed out, which may
        /// lie some bytes into that block.
        /// </summary>
        private IntPtr _allocated,
                       _pointer;
        private Int32 _size;

        public static IImageDataBufferAllocator CreateAllocator(Int32 align) => new AllocatorImpl(align);

        public static IImageDataBufferAllocator Allocator { get; } = new AllocatorImpl(32);


        public UnmanagedImageDataBuffer(Int32 size, Int32 align = 32)
        {
            Verify.Argument.IsNotNegative(size, nameof(size));
            Verify.Argument.IsPositive(align, nameof(align));

            if(size == 0)
            {
                GC.SuppressFinalize(this);
            }
            else
            {
                // Extra align bytes are reserved only when align does not divide 8; they leave
                // room for moving the start pointer forward.
                var finalSize = 8 % align == 0 ? size : size + align;
                _allocated    = Marshal.AllocHGlobal(finalSize);
                // Moves forward to the next multiple of align, or not at all when the address
                // already is one. Example: an address 8 past a multiple of 32 moves by (32 − 8) %
                // 32 = 24 bytes.
                _pointer      = align == 1 ? _allocated : _allocated + (align - (Int32)(Int64)_allocated % align) % align;
                _size         = size;
            }
        }

        ~UnmanagedImageDataBuffer() => Dispose(false);

        /// <summary>
        /// Frees the block on both the Dispose and the finalizer path. Pointer and Size are reset
        /// only when disposing, since the finalizer runs when nothing can read them any more.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if(_allocated != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_allocated);
                _allocated = IntPtr.Zero;
            }
            if(disposing)
            {
                _pointer = IntPtr.Zero;
                _size    = 0;
            }
        }



        public IntPtr Pointer => _pointer;

        public Int32 Size => _size;

        public Boolean IsDisposed { get; private set; }



        /// <summary>
        /// Runs once; IsDisposed makes repeated calls do nothing, and finalization is suppressed
        /// once the memory is freed.
        /// </summary>
        public void Dispose()
        {
            if(!IsDisposed)
            {
                Dispose(true);
                GC.SuppressFinalize(this);
                IsDisposed = true;
            }
        }



        /// <summary>
        /// Creates buffers with the alignment fixed at construction; the shared Allocator uses 32.
        /// </summary>
        private sealed class AllocatorImpl : IImageDataBufferAllocator
        {
            public AllocatorImpl(Int32 align)
            {
                Verify.Argument.IsPositive(align, nameof(align));

                _align = align;
            }



            private readonly Int32 _align;

            public Int32 Align => _align;

            public IImageDataBuffer Allocate(Int32 size)
            {
                Verify.Argument.IsNotNegative(size, nameof(size));

                return new UnmanagedImageDataBuffer(size, _align);
            }
        }
    }
}
