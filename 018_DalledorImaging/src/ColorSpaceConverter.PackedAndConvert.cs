using Dalledor;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Provides methods to convert the image data from one format to another.
    /// </summary>
    public static partial class ColorSpaceConverter
    {
        #region Public Methods


        #region Format Conversion Methods


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format32bppBgr"/> to the destination 
        /// <see cref="PixelFormat.Format16bppGrayScale"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void BGRX32_to_Y16(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* sourceRow = source;
                byte* sourceEndRow = sourceRow + width * 4;
                ushort* targetRow = (ushort*)target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    byte b = *(sourceRow++);   // blue
                    byte g = *(sourceRow++);   // green
                    byte r = *(sourceRow++);   // red
                    // The fourth byte of each BGRX pixel is skipped and plays no part in the gray
                    // value.
                    sourceRow++;               // N/A

                    *(targetRow++) = (ushort)((r * 4915 + g * 9667 + b * 1802) >> 6);
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.YUY2"/> to the destination 
        /// <see cref="PixelFormat.Format16bppGrayScale"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void YUY2_to_Y16(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // YUY2 stores two pixels in four bytes (Y0 U Y1 V), so the loop handles pixel pairs
            // and an odd last pixel is handled after it. For example, width 5 gives processingMod
            // 1, processingWidth 4 and 8 source bytes for the loop.
            int processingMod = width % 2;
            int processingWidth = width - processingMod;    // the width including a mod 2 block count
            // This is the source byte count for the paired pixels (2 bytes per pixel), even though
            // the name says target.
            int targetLengthWidth = processingWidth * 2;

            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* sourceRow = source;
                byte* sourceEndCol = sourceRow + targetLengthWidth;
                ushort* targetRow = (ushort*)target;

                // process the row
                while (sourceRow != sourceEndCol)
                {
                    *(targetRow) = (ushort)(*(sourceRow) << 8); targetRow++;
                    *(targetRow) = (ushort)(*(sourceRow + 2) << 8); targetRow++;

                    // Y0 sits at offset 0 and Y1 at offset 2; the chroma bytes at 1 and 3 are
                    // dropped. Each luma byte is moved into the high byte so 8-bit gray spans the
                    // 16-bit range.
                    sourceRow += 4;
                }

                // process the mod
                if (processingMod != 0)
                {
                    //process the mod
                    *(targetRow) = (ushort)(*(sourceRow) << 8);
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.UYVY"/> to the destination 
        /// <see cref="PixelFormat.Format16bppGrayScale"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void UYVY_to_Y16(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // UYVY stores two pixels in four bytes (U Y0 V Y1). Luma sits at the odd offsets, so
            // each pair skips one chroma byte before each luma byte.
            int processingMod = width % 2;
            int processingWidth = width - processingMod;    // the width including a mod 2 block count
            int targetLengthWidth = processingWidth * 2;

            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* sourceRow = source;
                byte* sourceEndCol = sourceRow + targetLengthWidth;
                ushort* targetRow = (ushort*)target;

                // process the row
                while (sourceRow != sourceEndCol)
                {
                    // Skip U.
                    sourceRow++;

                    *(targetRow++) = (ushort)((*sourceRow++) << 8);
                    // Skip V.
                    sourceRow++;

                    *(targetRow++) = (ushort)((*sourceRow++) << 8);
                }

                // process the mod
                if (processingMod != 0)
                {
                    //process the mod
                    sourceRow++;
                    *targetRow = (ushort)((*sourceRow) << 8);
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format8bppGrayScale"/> to the destination 
        /// <see cref="PixelFormat.Format16bppRgb555"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void Y8_to_BGR555(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* sourceRow = source;
                byte* sourceEndRow = sourceRow + width;
                ushort* targetRow = (ushort*)target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    // 8-bit gray is cut to 5 bits and copied into all three 5-bit fields. For
                    // example, 255 >> 3 = 31, which gives 0x7FFF.
                    int rgb = *(sourceRow++) >> 3;

                    rgb = rgb | rgb << 5 | rgb << 10;

                    *(targetRow++) = (ushort)rgb;
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format8bppGrayScale"/> to the destination 
        /// <see cref="PixelFormat.Format16bppRgb565"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void Y8_to_BGR565(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* sourceRow = source;
                byte* sourceEndRow = sourceRow + width;
                ushort* targetRow = (ushort*)target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    int rgb = *(sourceRow++) >> 3;

                    // The 5-bit value is reused for the 6-bit green field at bit 5, which leaves
                    // green's low bit at 0. Blue is at bits 0-4 and red at bits 11-15.
                    rgb = rgb | rgb << 6 | rgb << 11;

                    *(targetRow++) = (ushort)rgb;
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format16bppRgb555"/> to the destination 
        /// <see cref="PixelFormat.Format16bppRgb565"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void BGR555_to_BGR565(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                ushort* sourceRow = (ushort*)source;
                ushort* sourceEndRow = sourceRow + width;
                ushort* targetRow = (ushort*)target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    ushort rgb = *(sourceRow++);

                    *(targetRow++) = (ushort)(((rgb & 0x1F) | ((rgb & 0x7FE0) << 1)));
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format16bppRgb565"/> to the destination 
        /// <see cref="PixelFormat.Format16bppRgb555"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void BGR565_to_BGR555(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                ushort* sourceRow = (ushort*)source;
                ushort* sourceEndRow = sourceRow + width;
                ushort* targetRow = (ushort*)target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    ushort rgb = *(sourceRow++);

                    *(targetRow++) = (ushort)((rgb & 0x1F) | ((rgb & 0xFFC0) >> 1));
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format24bppRgb"/> to the destination 
        /// <see cref="PixelFormat.Format16bppRgb555"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void BGR24_to_RGB555(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            byte* sourceEndY = source + height * sourceStride;
            int targetLengthWidth = width * 3;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* sourceRow = source;
                byte* sourceEndCol = sourceRow + targetLengthWidth;
                ushort* targetRow = (ushort*)target;

                // process the row
                while (sourceRow != sourceEndCol)
                {
                    int b = (*(sourceRow++)) >> 3;
                    int g = (*(sourceRow++)) >> 3;
                    int r = (*(sourceRow++)) >> 3;

                    *(targetRow++) = (ushort)(b | g << 5 | r << 10);
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format24bppRgb"/> to the destination 
        /// <see cref="PixelFormat.Format16bppRgb565"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void BGR24_to_RGB565(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            byte* sourceEndY = source + height * sourceStride;
            int targetLengthWidth = width * 3;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* sourceRow = source;
                byte* sourceEndCol = sourceRow + targetLengthWidth;
                ushort* targetRow = (ushort*)target;

                // process the row
                while (sourceRow != sourceEndCol)
                {
                    int b = (*sourceRow) >> 3; sourceRow++;
                    // Green keeps 6 bits for the 565 green field.
                    int g = (*sourceRow) >> 2; sourceRow++;
                    int r = (*sourceRow) >> 3; sourceRow++;

                    *targetRow = (ushort)(b | g << 5 | r << 11);

                    targetRow++;
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format16bppRgb555"/> to the destination 
        /// <see cref="PixelFormat.Format16bppRgb555"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void RGB16_to_RGB16(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // Each row's payload is 2 bytes per pixel. When both strides equal that exact length
            // the rows have no padding, so the whole image can be copied as one block.
            int w = width * 2;

            // simple copy
            if ((sourceStride == targetStride) && (targetStride == w))
            {
                ImagingUtility.CopyMemory(source, target, w * height);
                return;
            }

            // has padding
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // Only the pixel bytes of each row are copied, so the target's padding bytes are left
            // untouched.
            while (source != sourceEndY)
            {
                ImagingUtility.CopyMemory(source, target, w);

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format8bppGrayScale"/> to destination 
        /// <see cref="PixelFormat.Format24bppRgb"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void Y8_to_BGR24(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* targetRow = target;
                byte* sourceRow = source;

                // process the row
                for (int col = 0; col < width; col++)
                {
                    byte gray = sourceRow[col];

                    targetRow[0] = gray;
                    targetRow[1] = gray;
                    targetRow[2] = gray;

                    targetRow += 3;
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format16bppGrayScale"/> to destination 
        /// <see cref="PixelFormat.Format24bppRgb"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void Y16_to_BGR24(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                ushort* sourceRow = (ushort*)source;
                ushort* sourceEndRow = sourceRow + width;
                byte* targetRow = target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    // The high byte of a 16-bit gray sample is kept as the 8-bit value, and it is
                    // repeated into B, G and R.
                    byte gray = (byte)(*(sourceRow++) >> 8);

                    targetRow[0] = gray;
                    targetRow[1] = gray;
                    targetRow[2] = gray;

                    targetRow += 3;
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format16bppRgb555"/> to destination 
        /// <see cref="PixelFormat.Format24bppRgb"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void BGR555_to_BGR24(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* sourceRow = source;
                byte* sourceEndRow = sourceRow + width * 2;

                byte* targetRow = target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    ushort rgb555 = *(ushort*)sourceRow;

                    sourceRow += 2;

                    // Blue's 5 bits move to the top of the byte and the low 3 bits stay 0, so 31
                    // becomes 248, not 255. The cast drops the green bits that are shifted above
                    // bit 7.
                    targetRow[0] = (byte)(rgb555 << 3);
                    targetRow++;

                    // Green (bits 5-9) shifted right by 2 lands in bits 3-7.
                    targetRow[0] = (byte)((rgb555 & 0x03E0) >> 2);
                    targetRow++;

                    // Red (bits 10-14) shifted right by 7 lands in bits 3-7.
                    targetRow[0] = (byte)((rgb555 & 0x7C00) >> 7);
                    targetRow++;
                }

                source += sourceStride;
                target += targetStride;
            }
        }

        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format16bppRgb565"/> to destination 
        /// <see cref="PixelFormat.Format24bppRgb"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void BGR565_to_BGR24(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* sourceRow = source;
                byte* sourceEndRow = sourceRow + width * 2;
                byte* targetRow = target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    ushort rgb565 = *(ushort*)sourceRow;

                    sourceRow += 2;

                    targetRow[0] = (byte)(rgb565 << 3);
                    targetRow++;

                    // The 6-bit green field (bits 5-10) shifted right by 3 lands in bits 2-7.
                    targetRow[0] = (byte)((rgb565 & 0x07E0) >> 3);
                    targetRow++;

                    // Red (bits 11-15) shifted right by 8 lands in bits 3-7.
                    targetRow[0] = (byte)((rgb565 & 0xF800) >> 8);
                    targetRow++;
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format24bppRgb"/> to the destination 
        /// <see cref="PixelFormat.Format24bppRgb"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void BGR24_to_BGR24(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // BGR24 rows carry 3 bytes per pixel. The single block copy is used only when neither
            // buffer has row padding.
            int w = width * 3;

            // simple copy
            if ((sourceStride == targetStride) && (targetStride == w))
            {
                ImagingUtility.CopyMemory(source, target, w * height);
                return;
            }

            // has padding
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            while (source != sourceEndY)
            {
                ImagingUtility.CopyMemory(source, target, w);

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format32bppBgr"/> to the destination 
        /// <see cref="PixelFormat.Format24bppRgb"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void BGRX32_to_BGR24(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {

            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* sourceRow = source;
                byte* sourceEndRow = sourceRow + width * 4;
                byte* targetRow = target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    // The first three bytes (B, G, R) are copied and the fourth byte of each
                    // source pixel is dropped.
                    targetRow[0] = sourceRow[0];
                    targetRow[1] = sourceRow[1];
                    targetRow[2] = sourceRow[2];

                    targetRow += 3;
                    sourceRow += 4;
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.IYU2"/> to the destination 
        /// <see cref="PixelFormat.Format24bppRgb"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void IYU2_to_BGR24(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            int B, G, R;
            int U, Y, V;

            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* sourceRow = source;
                byte* sourceEndCol = sourceRow + width * 3;
                byte* targetRow = target;

                // process the row
                while (sourceRow != sourceEndCol)
                {
                    U = (*sourceRow++) - 128;
                    // Fixed-point BT.601 conversion in 1/8192 units: 9535/8192 ≈ 1.164 scales
                    // limited-range luma. 16531, 6660, 3203 and 13074 match ≈2.018, 0.813, 0.391
                    // and 1.596. The sum is shifted right by 13 and then clamped. For example,
                    // Y=235, U=V=128 gives 219*9535 >> 13 = 254.
                    Y = ((*sourceRow++) - 16) * YUVToRGB.YMultiplier;
                    V = (*sourceRow++) - 128;

                    B = YUVToRGB.BUMultiplier * U;
                    G = YUVToRGB.GVMultiplier * V + YUVToRGB.GUMultiplier * U;
                    R = YUVToRGB.RVMultiplier * V;

                    // The result can land outside 0..255 for out-of-gamut YUV, so each channel is
                    // clamped instead of cast, which would wrap. The write order B, G, R gives
                    // BGR24 byte order.
                    int temp = (Y + B) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y + G) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y + R) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.YUY2"/> to the destination 
        /// <see cref="PixelFormat.Format24bppRgb"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void YUY2_to_BGR24(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            int B, G, R, Y, U, V;
            int processingMod = width % 2;
            int processingWidth = width - processingMod;    // the width including a mod 2 block count
            int sourceLengthWidth = processingWidth << 1;


            // setup row variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                byte* sourceRow = source;
                byte* sourceEndRow = sourceRow + sourceLengthWidth;
                byte* targetRow = target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    Y = ((*sourceRow) - 16) * YUVToRGB.YMultiplier; sourceRow++;
                    U = (*sourceRow) - 128; sourceRow++;
                    int Y2 = ((*sourceRow) - 16) * YUVToRGB.YMultiplier; sourceRow++;
                    V = (*sourceRow) - 128; sourceRow++;

                    B = YUVToRGB.BUMultiplier * U;
                    G = YUVToRGB.GVMultiplier * V + YUVToRGB.GUMultiplier * U;
                    R = YUVToRGB.RVMultiplier * V;

                    int temp = (Y + B) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow = 255;
                    else if (temp < 0) *targetRow = 0;
                    else *targetRow = (byte)temp;

                    targetRow++;

                    temp = (Y + G) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow = 255;
                    else if (temp < 0) *targetRow = 0;
                    else *targetRow = (byte)temp;

                    targetRow++;

                    temp = (Y + R) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow = 255;
                    else if (temp < 0) *targetRow = 0;
                    else *targetRow = (byte)temp;

                    targetRow++;

                    temp = (Y2 + B) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow = 255;
                    else if (temp < 0) *targetRow = 0;
                    else *targetRow = (byte)temp;

                    targetRow++;

                    temp = (Y2 + G) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow = 255;
                    else if (temp < 0) *targetRow = 0;
                    else *targetRow = (byte)temp;

                    targetRow++;

                    temp = (Y2 + R) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow = 255;
                    else if (temp < 0) *targetRow = 0;
                    else *targetRow = (byte)temp;

                    targetRow++;
                }

                // process the mod
                if (processingMod != 0)
                {
                    //process the mod
                    Y = ((*sourceRow) - 16) * YUVToRGB.YMultiplier;
                    // The odd last pixel takes its chroma from the same 4-byte group (U at +1, V
                    // at +3), so the source row must still hold that whole group even though only
                    // one pixel is written.
                    U = sourceRow[1] - 128;
                    V = sourceRow[3] - 128;

                    B = YUVToRGB.BUMultiplier * U;
                    G = YUVToRGB.GVMultiplier * V + YUVToRGB.GUMultiplier * U;
                    R = YUVToRGB.RVMultiplier * V;

                    int temp = (Y + B) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow = 255;
                    else if (temp < 0) *targetRow = 0;
                    else *targetRow = (byte)temp;
                    targetRow++;

                    temp = (Y + G) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow = 255;
                    else if (temp < 0) *targetRow = 0;
                    else *targetRow = (byte)temp;
                    targetRow++;

                    temp = (Y + R) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow = 255;
                    else if (temp < 0) *targetRow = 0;
                    else *targetRow = (byte)temp;
                    targetRow++;
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.UYVY"/> to the destination 
        /// <see cref="PixelFormat.Format24bppRgb"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void UYVY_to_BGR24(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            int B, G, R;
            int U, Y, V;

            int processingMod = width % 2;
            int processingWidth = width - processingMod;    // the width including a mod 2 block count
            int sourceLengthWidth = processingWidth * 2;

            // setup row variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                byte* sourceRow = source;
                byte* sourceEndRow = sourceRow + sourceLengthWidth;
                byte* targetRow = target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    U = (*sourceRow++) - 128;
                    Y = ((*sourceRow++) - 16) * YUVToRGB.YMultiplier;
                    V = (*sourceRow++) - 128;

                    int Y2 = ((*sourceRow++) - 16) * YUVToRGB.YMultiplier;

                    B = YUVToRGB.BUMultiplier * U;
                    G = YUVToRGB.GVMultiplier * V + YUVToRGB.GUMultiplier * U;
                    R = YUVToRGB.RVMultiplier * V;

                    int temp = (Y + B) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y + G) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y + R) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y2 + B) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y2 + G) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y2 + R) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                }//</while>

                // process the mod
                if (processingMod != 0)
                {
                    //process the mod
                    U = (*sourceRow++) - 128;
                    Y = ((*sourceRow++) - 16) * YUVToRGB.YMultiplier;
                    V = (*sourceRow++) - 128;

                    B = YUVToRGB.BUMultiplier * U;
                    G = YUVToRGB.GVMultiplier * V + YUVToRGB.GUMultiplier * U;
                    R = YUVToRGB.RVMultiplier * V;

                    int temp = (Y + B) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y + G) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y + R) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Y411"/> to the destination 
        /// <see cref="PixelFormat.Format24bppRgb"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void Y411_to_BGR24(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            int B, G, R, Y, U, V;

            // Y411 packs four pixels into six bytes (U Y0 Y1 V Y2 Y3). For example, width 10 gives
            // processingMod 2, processingWidth 2 blocks and sourceLengthWidth 12 bytes; the last 2
            // pixels go through the mod path.
            int processingMod = width % 4;
            // processingWidth here counts 4-pixel blocks, not pixels, unlike the YUY2 and UYVY
            // methods.
            int processingWidth = (width - processingMod) >> 2;
            int sourceLengthWidth = processingWidth * 6;


            // setup row variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                byte* sourceRow = source;
                byte* sourceEndRow = sourceRow + sourceLengthWidth;
                byte* targetRow = target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    U = (*sourceRow++) - 128;
                    Y = ((*sourceRow++) - 16) * YUVToRGB.YMultiplier;
                    int Y1 = ((*sourceRow++) - 16) * YUVToRGB.YMultiplier;
                    V = (*sourceRow++) - 128;

                    int Y2 = ((*sourceRow++) - 16) * YUVToRGB.YMultiplier;
                    int Y3 = ((*sourceRow++) - 16) * YUVToRGB.YMultiplier;

                    B = YUVToRGB.BUMultiplier * U;
                    G = YUVToRGB.GVMultiplier * V + YUVToRGB.GUMultiplier * U;
                    R = YUVToRGB.RVMultiplier * V;

                    int temp = (Y + B) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y + G) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y + R) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y1 + B) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y1 + G) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y1 + R) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y2 + B) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y2 + G) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y2 + R) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y3 + B) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y3 + G) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y3 + R) >> YUVToRGB.RShiftAmount;
                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;
                }

                // process the mod
                if (processingMod != 0)
                {
                    //process the mod
                    U = (*sourceRow++) - 128;
                    Y = ((*sourceRow++) - 16) * YUVToRGB.YMultiplier;
                    int Y1 = ((*sourceRow++) - 16) * YUVToRGB.YMultiplier;
                    V = (*sourceRow++) - 128;

                    int Y2 = ((*sourceRow++) - 16) * YUVToRGB.YMultiplier;
                    int Y3 = ((*sourceRow++) - 16) * YUVToRGB.YMultiplier;

                    B = YUVToRGB.BUMultiplier * U;
                    G = YUVToRGB.GVMultiplier * V + YUVToRGB.GUMultiplier * U;
                    R = YUVToRGB.RVMultiplier * V;

                    int temp = (Y + B) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y + G) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    temp = (Y + R) >> YUVToRGB.RShiftAmount;

                    if (temp > 255) *targetRow++ = 255;
                    else if (temp < 0) *targetRow++ = 0;
                    else *targetRow++ = (byte)temp;

                    // Each Y411 block carries four luma samples, so a leftover of 1, 2 or 3 pixels
                    // still has a whole 6-byte block to read. Only the first processingMod of its
                    // pixels are written, so the target row never gets more than width pixels.
                    if (processingMod > 1)
                    {
                        temp = (Y1 + B) >> YUVToRGB.RShiftAmount;

                        if (temp > 255) *targetRow++ = 255;
                        else if (temp < 0) *targetRow++ = 0;
                        else *targetRow++ = (byte)temp;

                        temp = (Y1 + G) >> YUVToRGB.RShiftAmount;

                        if (temp > 255) *targetRow++ = 255;
                        else if (temp < 0) *targetRow++ = 0;
                        else *targetRow++ = (byte)temp;

                        temp = (Y1 + R) >> YUVToRGB.RShiftAmount;
                        if (temp > 255) *targetRow++ = 255;
                        else if (temp < 0) *targetRow++ = 0;
                        else *targetRow++ = (byte)temp;

                        if (processingMod == 3)
                        {
                            temp = (Y2 + B) >> YUVToRGB.RShiftAmount;
                            if (temp > 255) *targetRow++ = 255;
                            else if (temp < 0) *targetRow++ = 0;
                            else *targetRow++ = (byte)temp;

                            temp = (Y2 + G) >> YUVToRGB.RShiftAmount;
                            if (temp > 255) *targetRow++ = 255;
                            else if (temp < 0) *targetRow++ = 0;
                            else *targetRow++ = (byte)temp;

                            temp = (Y2 + R) >> YUVToRGB.RShiftAmount;
                            if (temp > 255) *targetRow++ = 255;
                            else if (temp < 0) *targetRow++ = 0;
                            else *targetRow++ = (byte)temp;
                        }
                    }
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format8bppGrayScale"/> to 
        /// <see cref="PixelFormat.BGRX32"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void Y8_to_BGRX32(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* sourceRow = source;
                byte* sourceEndRow = source + width;
                uint* targetRow = (uint*)target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    // The gray byte fills B, G and R and the top byte is set to 0xFF. Written as a
                    // uint on a little-endian layout, the bytes in memory are B, G, R, 0xFF.
                    uint p = *sourceRow;
                    sourceRow++;

                    *(targetRow++) = 0xFF000000 | (p << 16) | (p << 8) | p;
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format16bppGrayScale"/> to 
        /// <see cref="PixelFormat.BGRX32"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void Y16_to_BGRX32(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                ushort* sourceRow = (ushort*)source;
                // Stepping a short* by width moves 2*width bytes, the same as the ushort row end.
                ushort* sourceEndRow = (ushort*)((short*)source + width);
                uint* targetRow = (uint*)target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    // Only the high byte of the 16-bit sample is used.
                    uint p = (uint)(*sourceRow >> 8);
                    sourceRow++;

                    *(targetRow++) = 0xFF000000 | (p << 16) | (p << 8) | p;
                }

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.Format24bppRgb"/> to 
        /// <see cref="PixelFormat.BGRX32"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void BGR24_to_BGRX32(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // With width 0 the row end would be sourceRow - 3, which the forward-stepping loop
            // never reaches, so an empty width has to exit here.
            if (width == 0)
                return;

            int targetLengthWidth = width * 3;
            byte* sourceEndY = source + height * sourceStride;

            // process each row individually.
            while (source != sourceEndY)
            {
                // setup row variables
                byte* sourceRow = source;
                // The loop stops one pixel early because each step reads a full 4-byte uint from a
                // 3-byte pixel; on the last pixel that read would run one byte past the row. The
                // final pixel is assembled byte by byte after the loop. This is also why width 0
                // returns first: the end pointer would sit 3 bytes before the row start and the
                // loop would never meet it.
                byte* sourceEndRow = sourceRow + targetLengthWidth - 3;
                uint* targetRow = (uint*)target;

                // process the row
                while (sourceRow != sourceEndRow)
                {
                    *targetRow = (*(uint*)sourceRow) | 0xFF000000;

                    sourceRow += 3;
                    targetRow++;
                }

                *targetRow = 0xFF000000 | (*sourceRow) | ((uint)sourceRow[1] << 8) | ((uint)sourceRow[2] << 16);

                source += sourceStride;
                target += targetStride;
            }
        }


        /// <summary>
        /// Converts the source data from the <see cref="PixelFormat.BGRX32"/> to the destination 
        /// <see cref="PixelFormat.BGRX32"/> pixel format.
        /// </summary>
        /// <param name="source">The source pixel data.</param>
        /// <param name="sourceStride">The number of bytes in a scanline of source data.</param>
        /// <param name="target">The target pixel data.</param>
        /// <param name="targetStride">The number of bytes in a scanline of target data.</param>
        /// <param name="width">The width, in pixels of the target data.</param>
        /// <param name="height">The height, in pixels of the target data.</param>
        /// <remarks>
        /// The source and target pixel data must be in rows from top to bottom.
        /// </remarks>
        public unsafe static void BGRX32_to_BGRX32(byte* source, int sourceStride, byte* target, int targetStride, int width, int height)
        {
            // BGRX rows carry 4 bytes per pixel. The single block copy is used only when neither
            // buffer has row padding.
            int w = width * 4;

            // simple copy
            if ((sourceStride == targetStride) && (targetStride == w))
            {
                ImagingUtility.CopyMemory(source, target, w * height);
                return;
            }

            // has padding
            // processing variables
            byte* sourceEndY = source + height * sourceStride;

            while (source != sourceEndY)
            {
                ImagingUtility.CopyMemory(source, target, w);

                source += sourceStride;
                target += targetStride;
            }
        }

        #endregion

        #region Converter Helpers

        /// <summary>
        /// Gets a color converter for the specified data formats.
        /// </summary>
        /// <param name="sourceFormat">Source data format.</param>
        /// <param name="targetFormat">Target data format.</param>
        /// <returns>A <see cref="IColorConverter"/> object for the specified data formats.</returns>
        /// <exception cref="NotSupportedException">There is no color converter for the specified source and target data formats.</exception>
        private static IColorConverter GetConverterCore(ImageDataFormat sourceFormat, ImageDataFormat targetFormat)
        {
            ConverterKey key = ConverterKey.Create(sourceFormat, targetFormat);
            IColorConverter converter;

            // Registry reads take _syncRoot so a lookup does not race with changes to _converters.
            // The exception is raised outside the lock.
            lock (_syncRoot)
            {
                if (_converters.TryGetValue(key, out converter))
                    return converter;
            }

            throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture,
                "No converter found for '{0} -> {1}' conversion.", sourceFormat, targetFormat));
        }

        /// <summary>
        /// Gets a color converter of the specified type for the specified data formats.
        /// </summary>
        /// <typeparam name="T">Type of the color converter.</typeparam>
        /// <param name="sourceFormat">Source data format.</param>
        /// <param name="targetFormat">Target data format.</param>
        /// <returns>A <see cref="IColorConverter"/> object of the specified type for the specified data formats.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="sourceFormat"/> is null. -or- <paramref name="targetFormat"/> is null.</exception>
        /// <exception cref="NotSupportedException">There is no color converter for the specified source and target data formats. -or- <see cref="IColorConverter"/> object does not support <typeparamref name="T"/> interface.</exception>
        public static T GetConverter<T>(ImageDataFormat sourceFormat, ImageDataFormat targetFormat)
            where T : class, IColorConverter
        {
            Verify.Argument.IsNotNull(sourceFormat, nameof(sourceFormat));
            Verify.Argument.IsNotNull(targetFormat, nameof(targetFormat));

            IColorConverter converter = GetConverterCore(sourceFormat, targetFormat);

            // A registered converter that does not implement T is reported as
            // NotSupportedException, not InvalidCast, so callers handle one exception type for
            // both failures.
            T genericConverter = converter as T;

            if (genericConverter == null)
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture,
                    "Converter '{0} -> {1}' does not support '{2}' interface.", sourceFormat, targetFormat, typeof(T).Name));

            return genericConverter;
        }

        /// <summary>
        /// Gets a color converter for the specified data formats.
        /// </summary>
        /// <param name="sourceFormat">Source data format.</param>
        /// <param name="targetFormat">Target data format.</param>
        /// <returns>A <see cref="IColorConverter"/> object for the specified data formats.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="sourceFormat"/> is null. -or- <paramref name="targetFormat"/> is null.</exception>
        /// <exception cref="NotSupportedException">There is no color converter for the specified source and target data formats.</exception>
        public static IColorConverter GetConverter(ImageDataFormat sourceFormat, ImageDataFormat targetFormat)
        {
            Verify.Argument.IsNotNull(sourceFormat, nameof(sourceFormat));
            Verify.Argument.IsNotNull(targetFormat, nameof(targetFormat));

            return GetConverterCore(sourceFormat, targetFormat);
        }


        #endregion


        #region Conversion Methods

        /// <summary>
        /// Converts the source data to the target data.
        /// </summary>
        /// <param name="source"><see cref="ImageData"/> for source data.</param>
        /// <param name="target"><see cref="ImageData"/> for target data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null. -or- <paramref name="target"/> is null.</exception>
        public static void Convert(ImageData source, ImageData target)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));

            IColorConverter converter = GetConverter(source.Format, target.Format);

            converter.Convert(source, target);
        }

        /// <summary>
        /// Converts the source data to the target <see cref="IImageMatrix"/> object.
        /// </summary>
        /// <param name="source"><see cref="ImageData"/> for source data.</param>
        /// <param name="target"><see cref="IImageMatrix"/> to store converted data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null. -or- <paramref name="target"/> is null.</exception>
        public static void Convert(ImageData source, IImageMatrix target)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));

            IColorConverter converter = GetConverter(source.Format, target.DataFormat);

            converter.ConvertToMatrix(source, target);
        }

        /// <summary>
        /// Converts the source <see cref="IImageMatrix"/> object to the target data.
        /// </summary>
        /// <param name="source"><see cref="IImageMatrix"/> for source data.</param>
        /// <param name="target"><see cref="ImageData"/> to store converted data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null. -or- <paramref name="target"/> is null.</exception>
        public static void Convert(IImageMatrix source, ImageData target)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));

            IColorConverter converter = GetConverter(source.DataFormat, target.Format);

            converter.ConvertFromMatrix(source, target);
        }

        /// <summary>
        /// Converts the source <see cref="IImageMatrix"/> to the target <see cref="IImageMatrix"/>.
        /// </summary>
        /// <param name="source"><see cref="IImageMatrix"/> for source data.</param>
        /// <param name="target"><see cref="IImageMatrix"/> to store converted data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="source"/> is null. -or- <paramref name="target"/> is null.</exception>
        public static void Convert(IImageMatrix source, IImageMatrix target)
        {
            Verify.Argument.IsNotNull(source, nameof(source));
            Verify.Argument.IsNotNull(target, nameof(target));

            IColorConverter converter = GetConverter(source.DataFormat, target.DataFormat);

            converter.ConvertMatrix(source, target);
        }

        #endregion


        #region Format Conversion Check Methods

        /// <summary>
        /// Gets a value indicating whether conversion from source to target
        /// image data format is supported.
        /// </summary>
        /// <param name="source">Source image data format.</param>
        /// <param name="target">Target image data format.</param>
        /// <returns>True if conversion is supported, false otherwise.</returns>
        public static bool CanConvert(ImageDataFormat source, ImageDataFormat target)
        {
            ConverterKey key = ConverterKey.Create(source, target);

            lock (_syncRoot)
            {
                return _converters.ContainsKey(key);
            }
        }

        /// <summary>
        /// Gets a collection of image data formats that can be converted from 
        /// the specified source format.
        /// </summary>
        /// <param name="source">Source format for conversion.</param>
        /// <returns>An enumerable that represents all of the converted image data formats
        /// that can be converted from the specified source format.</returns>
        public static IEnumerable<ImageDataFormat> CanConvertTo(ImageDataFormat source)
        {
            // A null format gives an empty sequence rather than an exception, unlike GetConverter.
            if (source == null)
                return Enumerable.Empty<ImageDataFormat>();

            // find all converters with such source format
            // and return a target format for each converter

            List<ImageDataFormat> formats = new List<ImageDataFormat>();

            // The matches are copied into a new list while the lock is held, so callers can
            // enumerate the result without the lock and without seeing later changes to the
            // registry.
            lock (_syncRoot)
                foreach (IColorConverter converter in _converters.Values)
                {
                    if (converter.SourceFormat == source)
                        formats.Add(converter.TargetFormat);
                }

            return formats;
        }

        /// <summary>
        /// Gets a collection of image data formats that can be converted to a 
        /// specified target format.
        /// </summary>
        /// <param name="target">Target format for conversion.</param>
        /// <returns>An enumerable that represents all of the converted image data formats
        /// that can be converted to the specified target format.</returns>
        public static IEnumerable<ImageDataFormat> CanConvertFrom(ImageDataFormat target)
        {
            if (target == null)
                return Enumerable.Empty<ImageDataFormat>();

            // find all converters with such target format
            // and return a source format for each converter

            List<ImageDataFormat> formats = new List<ImageDataFormat>();

            lock (_syncRoot)
                foreach (IColorConverter converter in _converters.Values)
                {
                    // Formats are compared with ==, so matching depends on how ImageDataFormat
                    // defines equality.
                    if (converter.TargetFormat == target)
                        formats.Add(converter.SourceFormat);
                }

            return formats;
        }

        #endregion


        #region Private Static Method

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private unsafe static void CopyPlanarImage(ImageData source, ImageData target)
        {
            int processingWidth = source.Width;
            int processingHeight = source.Height;

            Y8_to_Y8((byte*)source.Slice0.Pointer, source.Slice0.Stride, (byte*)target.Slice0.Pointer, target.Slice0.Stride, processingWidth, processingHeight);

            // Slice0 is copied at full size. The two chroma slices use the reduced size set by the
            // format's horizontal and vertical subsampling factors, and both chroma slices share
            // that size.
            processingWidth = PixelColorUtils.Reduce(processingWidth, source.Format.HChromaSubSamplingFactor);
            processingHeight = PixelColorUtils.Reduce(processingHeight, source.Format.VChromaSubSamplingFactor);

            Y8_to_Y8((byte*)source.Slice1.Pointer, source.Slice1.Stride, (byte*)target.Slice1.Pointer, target.Slice1.Stride, processingWidth, processingHeight);
            Y8_to_Y8((byte*)source.Slice2.Pointer, source.Slice2.Stride, (byte*)target.Slice2.Pointer, target.Slice2.Stride, processingWidth, processingHeight);
        }

        #endregion

        #endregion
    }
}
