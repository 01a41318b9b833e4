using System;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Contains common functions, used in imaging..
    /// </summary>
    internal static partial class ImagingUtility
    {
        /// <summary>
        /// 256 entries of 4 bytes each: a grey ramp i, i, i with the fourth byte 0.
        /// </summary>
        private static Byte[] CreateDefaultHalftonePalette()
        {
            Byte[] arr = new Byte[1024];

            for(Int32 i = 0; i < 256; i++)
            {
                arr[i * 4 + 0] = (Byte)(i);
                arr[i * 4 + 1] = (Byte)(i);
                arr[i * 4 + 2] = (Byte)(i);
                arr[i * 4 + 3] = 0;
            }
            return arr;
        }


        /// <summary>
        /// One shared array: every caller gets the same instance, so a write to it is seen by all.
        /// </summary>
        private static readonly Byte[] _palette = CreateDefaultHalftonePalette();

        /// <summary>
        /// Gets default halftone palette for Format8bppIndexed.
        /// </summary>
        public static Byte[] GetDefaultHalftonePalette() => _palette;


        /// <summary>
        /// Bloat bit line of image to byte boundaries.
        /// </summary>
        /// <example>Bloat from 7 bit to 8 bit.</example>
        /// <param name="width">Bit count for one row of image (line). </param>
        /// <param name="bitCount">Bit depth of image.</param>
        /// <returns>Amount of bytes, added for alignment.</returns>
        public static Int32 GetAlignBytesCount(this Int32 width, Int16 bitCount)
        {
            Int32 a = width * bitCount;  // bits per row
            Int32 b = a % 8;  // first align

            if(b != 0) a += 8 - b;

            // Returns the padding needed to reach a 4-byte row boundary. Width 5 at 24 bits is 120
            // bits, or 15 bytes, so 1 byte is added.
            return (4 - ((a >> 3) % 4)) % 4;
        }



        /// <summary>
        /// Compares raw bytes. The same reference, including both null, is equal, and a single null
        /// is not. Blocks of 8 bytes are compared first, then the remaining bytes one by one.
        /// </summary>
        public static unsafe Boolean CompareArrays<T>(T[] arr1, T[] arr2)
            where T : unmanaged
        {
            if(arr1 == arr2) return true;
            if(arr1 == null || arr2 == null) return false;
            if(arr1.Length != arr2.Length) return false;

            fixed(T* p1 = arr1)
            fixed(T* p2 = arr2)
            {
                Int32 totalSize = sizeof(T) * arr1.Length;
                Byte* pByte1 = (Byte*)p1;
                Byte* pByte2 = (Byte*)p2;

                Byte* pByte1End = pByte1 + totalSize - (totalSize % 8);
                while(pByte1 != pByte1End)
                {
                    if(*(Int64*)pByte1 != *(Int64*)pByte2) return false;

                    pByte1 += 8;
                    pByte2 += 8;
                }
                // The tail is totalSize % 8 bytes. Three 3-byte elements make 9 bytes: one block
                // plus 1 byte.
                pByte1End += totalSize % 8;
                while(pByte1 != pByte1End)
                {
                    if(*pByte1++ != *pByte2++) return false;
                }

                return true;
            }
        }




        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe void CopyMemory(void* src, void* dst, Int32 length)
        {
            Buffer.MemoryCopy(src, dst, length, length);
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static unsafe void CopyMemory(IntPtr src, IntPtr dst, Int32 length)
        {
            Buffer.MemoryCopy(src.ToPointer(), dst.ToPointer(), length, length);
        }
    }
}
