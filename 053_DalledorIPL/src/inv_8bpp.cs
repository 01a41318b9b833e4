/*
 * Inverts 8-bit image data by replacing each byte v with its bitwise complement (255 - v), using
 * one of three kernels: AVX2 on 32-byte vectors, SSE2 on 16-byte vectors, and a portable one on
 * 64-bit words. Each public exec takes source and destination base pointers, their strides in
 * bytes, a row width in bytes and a row count. The vector kernels pick an in-place variant when
 * source and destination coincide with equal strides, and aligned loads and stores only when every
 * row start falls on a vector boundary. Every kernel inverts the whole chunks of a row first, then
 * the leftover bytes one at a time, then steps each pointer by its stride. No method here checks
 * hardware support; the caller chooses the class.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Intrinsics;
using System.Runtime.Intrinsics.X86;

namespace Dalledor.IPL;

#pragma warning disable SYSLIB5004

static class inv_8bpp
{
    /// <summary>
    /// True when the address is a multiple of 16, which the SSE2 aligned load and store need.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static unsafe bool IsAligned16(void* ptr)
    {
        return (ulong)ptr % 16 == 0;
    }

    /// <summary>
    /// A stride that is a multiple of 16 keeps every row start on the same 16-byte boundary as the
    /// first row.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static bool IsAligned16(int value)
    {
        return value % 16 == 0;
    }

    /// <summary>
    /// True when the address is a multiple of 32, which the AVX2 aligned load and store need.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static unsafe bool IsAligned32(void* ptr)
    {
        return (ulong)ptr % 32 == 0;
    }

    /// <summary>
    /// A stride that is a multiple of 32 keeps every row start 32-byte aligned once the base
    /// pointer is.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static bool IsAligned32(int value)
    {
        return value % 32 == 0;
    }

    //---------------------------------------------------------------------------

    public static class avx2
    {
        /// <summary>
        /// Bytes per 256-bit vector, so each iteration inverts 32 pixels.
        /// </summary>
        const int VectorBytes = 32;

        //-----------------------------------------------------------------------

        public static unsafe void exec(byte* src, int srcStride, byte* dst, int dstStride, int width, int height)
        {
            // In-place needs both the same buffer and the same stride; if only the pointers match
            // but the strides differ, the two-pointer path below is used.
            if (src == dst && srcStride == dstStride)
            {
                // Checking both base and stride guarantees that each row start is aligned, and the
                // vector loop advances in 32-byte steps, so every vector access in the row stays
                // aligned.
                if (IsAligned32(src) && IsAligned32(srcStride))
                {
                    exec_aligned_in_place(src, srcStride, width, height);
                }
                else
                {
                    exec_unaligned_in_place(src, srcStride, width, height);
                }
            }
            else
            {
                // All four values must be multiples of 32, because one misaligned side would fault
                // on the aligned store or load; otherwise the unaligned variant handles any
                // addresses.
                if (IsAligned32(src) && IsAligned32(srcStride) &&
                    IsAligned32(dst) && IsAligned32(dstStride))
                {
                    exec_aligned(src, srcStride, dst, dstStride, width, height);
                }
                else
                {
                    exec_unaligned(src, srcStride, dst, dstStride, width, height);
                }
            }
        }

        //--------------------------------------------------------------

        static unsafe void exec_aligned_in_place(byte* ptr, int stride, int width, int height)
        {
            // The row loop stops when the pointer equals this address; a height of 0 gives rowEnd
            // == ptr, so nothing is touched.
            byte* rowEnd = ptr + height * stride;

            // XOR with all ones flips every bit, which is the same as ~v for each of the 32 bytes.
            var invertMask = Vector256.Create((byte)0xFF);

            // Splits a row into whole vectors and a tail, e.g. width 100 gives vectorWidth 96
            // (three vectors) and scalarWidth 4.
            int vectorWidth = width - width % VectorBytes;
            int scalarWidth = width - vectorWidth;

            // Rows are stepped by stride, not width, so padding bytes between rows are left
            // unchanged.
            while (ptr != rowEnd)
            {
                byte* rowPtr = ptr;
                byte* vectorEnd = rowPtr + vectorWidth;

                // Runs vectorWidth / 32 times; the loop compares for equality, which holds because
                // vectorWidth is a multiple of 32.
                while (rowPtr != vectorEnd)
                {
                    // Aligned load; the dispatcher only routes here when the address is a multiple
                    // of 32.
                    var v1 = Avx.LoadAlignedVector256(rowPtr);

                    var v2 = Avx2.Xor(invertMask, v1);

                    Avx.StoreAligned(rowPtr, v2);

                    rowPtr += VectorBytes;
                }

                // Extends the end marker past the tail, so the scalar loop below continues from
                // where the vector loop stopped.
                vectorEnd += scalarWidth;

                // Inverts the 0 to 31 leftover bytes one at a time, so no vector reads beyond the
                // row width.
                while (rowPtr != vectorEnd)
                {
                    *rowPtr = (byte)~*rowPtr;
                    rowPtr++;
                }

                // Moves to the next row start; rowPtr is a separate cursor, so this step is always
                // a full stride.
                ptr += stride;
            }
        }

        //--------------------------------------------------------------

        static unsafe void exec_aligned(byte* src, int srcStride, byte* dst, int dstStride,
            int width, int height)
        {
            // Only the source pointer is compared against an end, because both pointers advance in
            // lock step.
            byte* srcRowEnd = src + height * srcStride;

            var invertMask = Vector256.Create((byte)0xFF);

            int vectorWidth = width - width % VectorBytes;
            int scalarWidth = width - vectorWidth;

            // Each row reads through srcPtr and writes through dstPtr, so source and destination
            // may have different strides.
            while (src != srcRowEnd)
            {
                byte* srcPtr = src;
                byte* dstPtr = dst;

                byte* srcVectorEnd = srcPtr + vectorWidth;

                // Each 32-byte block is read from the source and its complement written to the
                // destination at the same offset.
                while (srcPtr != srcVectorEnd)
                {
                    var v1 = Avx.LoadAlignedVector256(srcPtr);

                    var v2 = Avx2.Xor(invertMask, v1);

                    Avx.StoreAligned(dstPtr, v2);

                    srcPtr += VectorBytes;
                    dstPtr += VectorBytes;
                }

                // Same tail handling as the in-place kernel, with the destination cursor following
                // the source.
                srcVectorEnd += scalarWidth;

                while (srcPtr != srcVectorEnd)
                {
                    *dstPtr = (byte)~*srcPtr;
                    srcPtr++;
                    dstPtr++;
                }

                // Each side moves by its own stride, which lets images with different row padding
                // be processed together.
                src += srcStride;
                dst += dstStride;
            }
        }

        //--------------------------------------------------------------

        static unsafe void exec_unaligned_in_place(byte* ptr, int stride, int width, int height)
        {
            // Identical to the aligned in-place kernel except for the load and store instructions
            // used.
            byte* rowEnd = ptr + height * stride;

            var invertMask = Vector256.Create((byte)0xFF);

            int vectorWidth = width - width % VectorBytes;
            int scalarWidth = width - vectorWidth;

            while (ptr != rowEnd)
            {
                byte* rowPtr = ptr;
                byte* vectorEnd = rowPtr + vectorWidth;

                while (rowPtr != vectorEnd)
                {
                    // Unaligned load, valid at any address, chosen when the base or stride is not
                    // a multiple of 32.
                    var v1 = Avx.LoadVector256(rowPtr);

                    var v2 = Avx2.Xor(invertMask, v1);

                    // Unaligned store back to the same bytes just loaded.
                    Avx.Store(rowPtr, v2);

                    rowPtr += VectorBytes;
                }

                vectorEnd += scalarWidth;

                while (rowPtr != vectorEnd)
                {
                    *rowPtr = (byte)~*rowPtr;
                    rowPtr++;
                }

                ptr += stride;
            }
        }

        //--------------------------------------------------------------

        static unsafe void exec_unaligned(byte* src, int srcStride, byte* dst, int dstStride,
            int width, int height)
        {
            // Out-of-place path for any alignment; the row and tail logic match exec_aligned.
            byte* srcRowEnd = src + height * srcStride;

            var invertMask = Vector256.Create((byte)0xFF);

            int vectorWidth = width - width % VectorBytes;
            int scalarWidth = width - vectorWidth;

            while (src != srcRowEnd)
            {
                byte* srcPtr = src;
                byte* dstPtr = dst;

                byte* srcVectorEnd = srcPtr + vectorWidth;

                while (srcPtr != srcVectorEnd)
                {
                    // Unaligned load from the source; the destination store below is unaligned as
                    // well.
                    var v1 = Avx.LoadVector256(srcPtr);

                    var v2 = Avx2.Xor(invertMask, v1);

                    Avx.Store(dstPtr, v2);

                    srcPtr += VectorBytes;
                    dstPtr += VectorBytes;
                }

                srcVectorEnd += scalarWidth;

                while (srcPtr != srcVectorEnd)
                {
                    *dstPtr = (byte)~*srcPtr;
                    srcPtr++;
                    dstPtr++;
                }

                src += srcStride;
                dst += dstStride;
            }
        }
    }

    //---------------------------------------------------------------------------

    public static class @default
    {
        /// <summary>
        /// Portable in-place inversion that works on 8 bytes at a time through a 64-bit word,
        /// needing no vector instruction set.
        /// </summary>
        static unsafe void exec_in_place(byte* ptr, int stride, int width, int height)
        {
            byte* rowEnd = ptr + height * stride;

            // Eight bytes per word, e.g. width 21 gives byteWidth 16 (two words) and bitWidth 5
            // tail bytes.
            int byteWidth = width - width % 8;
            int bitWidth = width - byteWidth;

            while (ptr != rowEnd)
            {
                byte* rowPtr = ptr;
                byte* byteEnd = rowPtr + byteWidth;

                // Each step complements a 64-bit word, inverting 8 pixels at once.
                while (rowPtr != byteEnd)
                {
                    *(long*)rowPtr = ~*(long*)rowPtr;
                    rowPtr += 8;
                }

                // The remaining 0 to 7 bytes are inverted singly so no word read passes the row
                // width.
                byteEnd += bitWidth;

                while (rowPtr != byteEnd)
                {
                    *rowPtr = (byte)~*rowPtr;
                    rowPtr++;
                }

                ptr += stride;
            }
        }

        /// <summary>
        /// Entry for the portable kernel; it has only the in-place and two-pointer variants, with
        /// no alignment check.
        /// </summary>
        public static unsafe void exec(byte* src, int srcStride, byte* dst, int dstStride,
            int width, int height)
        {
            // Same buffer with equal strides goes to the in-place loop and returns here.
            if (src == dst && srcStride == dstStride)
            {
                exec_in_place(src, srcStride, width, height);
                return;
            }

            // Same chunked row walk as exec_in_place, but reading from src and writing to dst.
            byte* srcRowEnd = src + height * srcStride;

            int byteWidth = width - width % 8;
            int bitWidth = width - byteWidth;

            while (src != srcRowEnd)
            {
                byte* srcPtr = src;
                byte* dstPtr = dst;

                byte* srcByteEnd = srcPtr + byteWidth;

                // Complements 8 source bytes into the destination per iteration.
                while (srcPtr != srcByteEnd)
                {
                    *(long*)dstPtr = ~*(long*)srcPtr;
                    srcPtr += 8;
                    dstPtr += 8;
                }

                // Extends the end marker past the leftover bytes of the row.
                srcByteEnd += bitWidth;

                while (srcPtr != srcByteEnd)
                {
                    *dstPtr = (byte)~*srcPtr;
                    srcPtr++;
                    dstPtr++;
                }

                // Each pointer moves by its own stride to the next row.
                src += srcStride;
                dst += dstStride;
            }
        }
    }

    //---------------------------------------------------------------------------

    public static class sse2
    {
        /// <summary>
        /// Bytes per 128-bit vector, so each iteration inverts 16 pixels.
        /// </summary>
        const int VectorBytes = 16;

        //-----------------------------------------------------------------------

        public static unsafe void exec(byte* src, int srcStride, byte* dst, int dstStride, int width, int height)
        {
            // Same dispatch as the AVX2 class, with 16-byte alignment in place of 32.
            if (src == dst && srcStride == dstStride)
            {
                if (IsAligned16(src) && IsAligned16(srcStride))
                {
                    exec_aligned_in_place(src, srcStride, width, height);
                }
                else
                {
                    exec_unaligned_in_place(src, srcStride, width, height);
                }
            }
            else
            {
                // All of src, dst and both strides must be multiples of 16 for the aligned path.
                if (IsAligned16(src) && IsAligned16(srcStride) &&
                    IsAligned16(dst) && IsAligned16(dstStride))
                {
                    exec_aligned(src, srcStride, dst, dstStride, width, height);
                }
                else
                {
                    exec_unaligned(src, srcStride, dst, dstStride, width, height);
                }
            }
        }

        //--------------------------------------------------------------

        static unsafe void exec_aligned_in_place(byte* ptr, int stride, int width, int height)
        {
            // Loop stops when ptr reaches this address; a height of 0 skips all work.
            byte* rowEnd = ptr + height * stride;

            var invertMask = Vector128.Create((byte)0xFF);

            // Width 100 gives vectorWidth 96 (six 16-byte vectors) and scalarWidth 4.
            int vectorWidth = width - width % VectorBytes;
            int scalarWidth = width - vectorWidth;

            while (ptr != rowEnd)
            {
                byte* rowPtr = ptr;
                byte* vectorEnd = rowPtr + vectorWidth;

                while (rowPtr != vectorEnd)
                {
                    // Aligned 128-bit load, valid because the dispatcher checked base and stride.
                    var v1 = Sse2.LoadAlignedVector128(rowPtr);

                    var v2 = Sse2.Xor(invertMask, v1);

                    Sse2.StoreAligned(rowPtr, v2);

                    rowPtr += VectorBytes;
                }

                // Extends the end marker past the tail so the scalar loop finishes the row.
                vectorEnd += scalarWidth;

                while (rowPtr != vectorEnd)
                {
                    *rowPtr = (byte)~*rowPtr;
                    rowPtr++;
                }

                ptr += stride;
            }
        }

        //--------------------------------------------------------------

        static unsafe void exec_aligned(byte* src, int srcStride, byte* dst, int dstStride,
            int width, int height)
        {
            // Out-of-place SSE2 kernel on aligned buffers, with both pointers stepped together.
            byte* srcRowEnd = src + height * srcStride;

            var invertMask = Vector128.Create((byte)0xFF);

            int vectorWidth = width - width % VectorBytes;
            int scalarWidth = width - vectorWidth;

            while (src != srcRowEnd)
            {
                byte* srcPtr = src;
                byte* dstPtr = dst;

                byte* srcVectorEnd = srcPtr + vectorWidth;

                while (srcPtr != srcVectorEnd)
                {
                    // Aligned load from the source; the store to dst is also aligned.
                    var v1 = Sse2.LoadAlignedVector128(srcPtr);

                    var v2 = Sse2.Xor(invertMask, v1);

                    Sse2.StoreAligned(dstPtr, v2);

                    srcPtr += VectorBytes;
                    dstPtr += VectorBytes;
                }

                // The 0 to 15 leftover bytes of the row are inverted one at a time.
                srcVectorEnd += scalarWidth;

                while (srcPtr != srcVectorEnd)
                {
                    *dstPtr = (byte)~*srcPtr;
                    srcPtr++;
                    dstPtr++;
                }

                src += srcStride;
                dst += dstStride;
            }
        }

        //--------------------------------------------------------------

        static unsafe void exec_unaligned_in_place(byte* ptr, int stride, int width, int height)
        {
            // In-place SSE2 kernel for buffers that fail the 16-byte alignment test.
            byte* rowEnd = ptr + height * stride;

            var invertMask = Vector128.Create((byte)0xFF);

            int vectorWidth = width - width % VectorBytes;
            int scalarWidth = width - vectorWidth;

            while (ptr != rowEnd)
            {
                byte* rowPtr = ptr;
                byte* vectorEnd = rowPtr + vectorWidth;

                while (rowPtr != vectorEnd)
                {
                    // Unaligned load and store work at any address.
                    var v1 = Sse2.LoadVector128(rowPtr);

                    var v2 = Sse2.Xor(invertMask, v1);

                    Sse2.Store(rowPtr, v2);

                    rowPtr += VectorBytes;
                }

                vectorEnd += scalarWidth;

                while (rowPtr != vectorEnd)
                {
                    *rowPtr = (byte)~*rowPtr;
                    rowPtr++;
                }

                ptr += stride;
            }
        }

        //--------------------------------------------------------------

        static unsafe void exec_unaligned(byte* src, int srcStride, byte* dst, int dstStride,
            int width, int height)
        {
            // Out-of-place SSE2 kernel for any alignment.
            byte* srcRowEnd = src + height * srcStride;

            var invertMask = Vector128.Create((byte)0xFF);

            int vectorWidth = width - width % VectorBytes;
            int scalarWidth = width - vectorWidth;

            while (src != srcRowEnd)
            {
                byte* srcPtr = src;
                byte* dstPtr = dst;

                byte* srcVectorEnd = srcPtr + vectorWidth;

                while (srcPtr != srcVectorEnd)
                {
                    // Each 16-byte source block is loaded unaligned and its complement stored
                    // unaligned to dst.
                    var v1 = Sse2.LoadVector128(srcPtr);

                    var v2 = Sse2.Xor(invertMask, v1);

                    Sse2.Store(dstPtr, v2);

                    srcPtr += VectorBytes;
                    dstPtr += VectorBytes;
                }

                // Extends the end marker past the tail bytes of the row.
                srcVectorEnd += scalarWidth;

                while (srcPtr != srcVectorEnd)
                {
                    *dstPtr = (byte)~*srcPtr;
                    srcPtr++;
                    dstPtr++;
                }

                // Each pointer advances by its own stride to the next row.
                src += srcStride;
                dst += dstStride;
            }
        }
    }
}
