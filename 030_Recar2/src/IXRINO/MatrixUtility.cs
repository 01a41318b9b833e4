/*
 * Edits a Matrix's byte buffer, addressed row-major as x + y * Width: painting single runs or
 * whole objects to 255 and inverting every byte. Painting to 255 turns pixels into background for
 * BWLabelAlg, whose dark test is value < threshold.
 */
using System.Runtime.CompilerServices;
using Dalledor.Imaging;

namespace Recar2.IXRINO
{
    internal static class MatrixUtility
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void EraseVerticalLine(Matrix matrix, VerticalLine verticalLine)
        {
            byte[] matrixData = matrix.Data;
            int matrixWidth = matrix.Width;

            // lastIndex is one row past Y2 in the same column; e.g. X 2, Y1 1, Y2 3 and Width 10
            // give index 12 and lastIndex 42, writing 12, 22 and 32.
            int index = verticalLine.X + verticalLine.Y1 * matrixWidth;
            int lastIndex = index + (verticalLine.Y2 - verticalLine.Y1 + 1) * matrixWidth;

            while (index != lastIndex)
            {
                matrixData[index] = 255;
                index += matrixWidth;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void EraseFlatObject(Matrix matrix, FlatObject flatObject)
        {
            foreach (VerticalLine verticalLine in flatObject.VerticalLines)
            {
                EraseVerticalLine(matrix, verticalLine);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static Matrix InvertMatrix(Matrix matrix)
        {
            // Writes into a new matrix of the same size and leaves the input untouched; e.g. 0
            // becomes 255 and 200 becomes 55.
            Matrix resultMatrix = new Matrix(matrix.Width, matrix.Height);
            byte[] matrixData = matrix.Data;
            byte[] resultMatrixData = resultMatrix.Data;
            for (int i = 0; i < matrixData.Length; i++)
            {
                resultMatrixData[i] = (byte)(255 - matrixData[i]);
            }

            return resultMatrix;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void InverMatrixInPlace(Matrix matrix)
        {
            byte[] matrixData = matrix.Data;
            for (int i = 0; i < matrixData.Length; i++)
            {
                matrixData[i] = (byte)(255 - matrixData[i]);
            }
        }
    }
}
