/*
 * Exposes a CompressedMatrix's encoded bytes as ImageData. When disposed, it writes the bytes
 * currently in its buffer back into that matrix, together with the width and height.
 */
using System;
using System.Runtime.InteropServices;

namespace Dalledor.Imaging
{
    internal sealed class CompressedMatrixImageData : ImageData
    {
        public CompressedMatrix Matrix { get; }

        public static CompressedMatrixImageData Create(CompressedMatrix matrix)
        {
            // An empty matrix gets no buffer and an unused slice; otherwise the whole byte array
            // becomes one slice marked as compressed.
            var buffer = matrix.IsEmpty ? null : new ArrayImageDataBuffer(matrix.Data);
            var slice = (buffer != null && buffer.Size > 0) ? new ImageDataSlice(buffer.Pointer, buffer.Size, ImageDataSliceRole.Compressed) : ImageDataSlice.Unused;
            return new CompressedMatrixImageData(buffer, slice, matrix);
        }

        public CompressedMatrixImageData(IImageDataBuffer buffer, ImageDataSlice slice, CompressedMatrix matrix)
            : base(buffer, slice, matrix.Width, matrix.Height, matrix.DataFormat)
        {
            Matrix = matrix;
        }

        private byte[] ExtractData()
        {
            if (Buffer == null || Buffer.Size <= 0)
                return null;

            // When the buffer wraps a whole byte[] from offset 0, that array is returned as is, so
            // the matrix keeps the same array without a copy.
            if (Buffer is ArrayImageDataBuffer arrayBuffer)
            {
                if (arrayBuffer.Array is byte[] data && arrayBuffer.Offset == 0 && arrayBuffer.Size == data.Length)
                    return data;
            }

            var result = new byte[Buffer.Size];
            // The result is pinned so CopyMemory can write to a fixed address; the handle is freed
            // even if the copy throws.
            var pinned = GCHandle.Alloc(result, GCHandleType.Pinned);
            try
            {
                ImagingUtility.CopyMemory(Buffer.Pointer, pinned.AddrOfPinnedObject(), Buffer.Size);
            }
            finally
            {
                pinned.Free();
            }

            return result;
        }

        protected override void Dispose(bool disposing)
        {
            // Write-back happens only on an explicit Dispose, not from a finalizer, and it runs
            // before base.Dispose.
            if (disposing)
                Matrix.UpdateData(ExtractData(), Width, Height);

            base.Dispose(disposing);
        }
    }
}
