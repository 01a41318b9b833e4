/*
 * Copies one field of an interlaced frame matrix into a second matrix by taking every other source
 * row, and also every other column when the aspect ratio is kept. The target is resized to fit
 * first. For a field other than even or odd, it is resized to zero by zero and left unfilled.
 */
using Dalledor;
using Dalledor.Imaging;
using Dalledor.Setup.Settings;
using Dalledor.Verify;
using Dalledor.Video;

namespace Recar2.Algorithms
{
    internal static partial class Extensions
    {
        public static void DownsampleMatrix<T>(this BaseMatrix<T> matrix, BaseMatrix<T> resizeMatrix,
            bool keepAspectRatio = true, FrameField displayedField = FrameField.Even) where T : unmanaged
        {
            Argument.IsNotNull(matrix, "matrix");
            Argument.IsNotNull(resizeMatrix, "resizeMatrix");

            var sourceIndex = 0;
            // When the width is odd, halving drops a column, so this extra step lets each row jump
            // still land on a row start.
            var additionalWidth = matrix.Width % 2;
            var resizeMatrixWidth = keepAspectRatio ? matrix.Width / 2 : matrix.Width;
            var resizeMatrixHeight = matrix.Height / 2;
            if (displayedField == FrameField.Even)
            {
                // The even field starts at source row 1. With height 5 that gives rows 1 and 3,
                // which is Height / 2 = 2 rows.
                sourceIndex += matrix.Width;
            }
            else if (displayedField == FrameField.Odd)
            {
                if (matrix.Height % 2 != 0)
                {
                    // The odd field starts at row 0. With height 5 that gives rows 0, 2 and 4,
                    // which is one more row than Height / 2.
                    resizeMatrixHeight++;
                }
            }
            else
            {
                resizeMatrixWidth = 0;
                resizeMatrixHeight = 0;
            }

            if (resizeMatrix.Width != resizeMatrixWidth || resizeMatrix.Height != resizeMatrixHeight)
            {
                resizeMatrix.Resize(resizeMatrixWidth, resizeMatrixHeight);
            }
            if (displayedField == FrameField.None)
            {
                return;
            }

            var source = matrix.Data;
            var dest = resizeMatrix.Data;
            var destIndex = 0;
            var destEndIndex = destIndex + resizeMatrixWidth*resizeMatrixHeight;

            if (keepAspectRatio)
            {
                while (destIndex != destEndIndex)
                {
                    var tmpIndex = destIndex;
                    var tmpEndIndex = tmpIndex + resizeMatrixWidth;
                    while (tmpIndex != tmpEndIndex)
                    {
                        dest[tmpIndex++] = source[sourceIndex];
                        sourceIndex += 2;
                    }
                    destIndex += resizeMatrixWidth;
                    // With width 5 the inner loop advances 2 × 2 = 4 slots, and 5 + 1 more reaches
                    // the next row of the same field.
                    sourceIndex += matrix.Width + additionalWidth;
                }
            }
            else
            {
                while (destIndex != destEndIndex)
                {
                    var tmpIndex = destIndex;
                    var tmpEndIndex = tmpIndex + resizeMatrixWidth;
                    while (tmpIndex != tmpEndIndex)
                    {
                        dest[tmpIndex++] = source[sourceIndex++];
                    }
                    destIndex += resizeMatrixWidth;
                    // The inner loop has already crossed one full row, so adding Width skips the
                    // row of the other field.
                    sourceIndex += matrix.Width;
                }
            }
        }
    }
}
