/*
 * Edits a row-major grayscale matrix in place: paints vertical or horizontal runs, or every run of
 * a flat shape, to 255, or inverts every byte.
 */
using System.Runtime.CompilerServices;
using Dalledor.Imaging;
using Dalledor.Primitives;

namespace Recar2.Algorithms
{
    internal static class MatrixUtility
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void EraseVerticalLine(Matrix matrix, in VerticalLine verticalLine)
        {
            byte[] data = matrix.Data;

            int width = matrix.Width;

            // Pixel (X, Y) is at X + Y*width; the loop steps one row at a time from Y1 through Y2
            // inclusive and stops only when index equals end, so Y2 must not be below Y1 - 1.
            int index = verticalLine.X + verticalLine.Y1 * width;

            int end = index + (verticalLine.Y2 - verticalLine.Y1 + 1) * width;

            while (index != end)
            {
                data[index] = 255;
                index += width;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void EraseHorizontalLine(Matrix matrix, HorizontalLine horizontalLine)
        {
            var data = matrix.Data;

            int index = horizontalLine.Y * matrix.Width;

            // Unlike the vertical case, X2 is exclusive: pixels X1 up to X2 - 1 of row Y are
            // painted, and X1 must not exceed X2.
            int end = index + horizontalLine.X2;
            index += horizontalLine.X1;

            while (index != end)
            {
                data[index++] = 255;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void EraseFlatObject(Matrix matrix, FlatObject<VerticalLine> flatObject)
        {
            foreach (var line in flatObject.Lines)
            {
                EraseVerticalLine(matrix, in line);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void EraseFlatObject(Matrix matrix, FlatObject<HorizontalLine> flatObject)
        {
            foreach (HorizontalLine hl in flatObject.Lines)
            {
                EraseHorizontalLine(matrix, hl);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void InvertMatrixInPlace(Matrix matrix)
        {
            byte[] data = matrix.Data;
            for (int i = 0; i < data.Length; i++)
            {
                // Example: 0 becomes 255 and 200 becomes 55.
                data[i] = (byte)(255 - data[i]);
            }
        }
    }
}
