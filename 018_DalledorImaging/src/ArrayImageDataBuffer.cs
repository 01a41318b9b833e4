/*
 * Exposes a managed array as an image data buffer by pinning it with a GCHandle and publishing the
 * address of its first used byte as Pointer. The pin lasts until Dispose or the finalizer frees
 * the handle, so Pointer is valid only while the buffer is alive and not disposed. The nested
 * allocator returns such buffers over new byte arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging
{
   public class ArrayImageDataBuffer : IImageDataBuffer
   {
      /// <summary>
      /// Left as the default struct when the constructor returns early, so IsAllocated is false and
      /// Dispose(bool) skips Free.
      /// </summary>
      private readonly GCHandle _gch;

      [NotNull] public static IImageDataBufferAllocator Allocator { get; } =
         new AllocatorImpl();

      /// <summary>
      /// A null array becomes size 0, which produces the empty buffer instead of throwing.
      /// </summary>
      public ArrayImageDataBuffer(byte[] buffer)
         : this(buffer, 0, buffer != null ? buffer.Length : 0)
      {
      }

      public ArrayImageDataBuffer(ArraySegment<byte> buffer)
         : this(buffer.Array, buffer.Offset, buffer.Count)
      {
      }

      public ArrayImageDataBuffer(Array array, int offset, int size)
      {
         Verify.Argument.IsNotNegative(size, "size");

         // For a null array or zero size the object stays empty: Array is null, Pointer is zero,
         // Size is 0 and no handle exists, so the finalizer has nothing to release.
         if (array == null || size == 0)
         {
            GC.SuppressFinalize(this);
            return;
         }

         Array = array;
         Offset = offset;
         Size = size;

         _gch = GCHandle.Alloc(array, GCHandleType.Pinned);
         // offset is added to the pinned address as a byte count.
         Pointer = offset == 0 ? _gch.AddrOfPinnedObject() : _gch.AddrOfPinnedObject() + offset;
      }

      ~ArrayImageDataBuffer()
      {
         Dispose(false);
      }

      public IntPtr Pointer { get; }

      public Array Array { get; }

      public int Offset { get; }

      public int Size { get; }

      public bool IsDisposed { get; private set; }

      protected virtual void Dispose(bool disposing)
      {
         if (_gch.IsAllocated)
            _gch.Free();
      }

      public void Dispose()
      {
         if (!IsDisposed)
         {
            GC.SuppressFinalize(this);
            Dispose(true);
            IsDisposed = true;
         }
      }

      private sealed class AllocatorImpl : IImageDataBufferAllocator
      {
         /// <summary>
         /// Reports the pointer size, 4 or 8. ImageData.AllocateImageBuffer tests requested
         /// alignments against it to decide whether to over-allocate and round the pointer up.
         /// </summary>
         public int Align => IntPtr.Size;

         public IImageDataBuffer Allocate(int size)
         {
            Verify.Argument.IsNotNegative(size, "size");
            // A zero size gives the empty, unpinned buffer rather than a zero-length array.
            return size == 0 ?
               new ArrayImageDataBuffer(null, 0, 0) :
               new ArrayImageDataBuffer(new byte[size], 0, size);
         }
      }
   }
}
