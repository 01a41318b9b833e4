/*
 * Computes the absolute horizontal Sobel response of a grayscale matrix into a caller-supplied
 * short buffer. It slides a 3x3 window over three adjacent rows using raw pointers and writes each
 * result at the window's centre pixel.
 */
using Dalledor.Imaging;
using Dalledor.Verify;

namespace Dalledor.IPL
{
    public static class Gradient
    {


        public static unsafe void Horizontal(Matrix matrix, short[] gradient)
        {
            Argument.IsNotNull(matrix, "matrix");
            Argument.IsNotNull(gradient, "gradient");
            // The buffer is indexed like the matrix data, so it needs at least one entry per
            // pixel.
            Argument.IsTrue(gradient.Length >= matrix.Data.Length, "gradient", "Gradient buffer is too small.");

            int width = matrix.Width;
            int height = matrix.Height;
            byte[] data = matrix.Data;

            if (data.Length == 0) return;
            // A single pixel has no neighbours, so its value is copied unchanged.
            if (data.Length == 1)
            {
                gradient[0] = data[0];
                return;
            }
            fixed (byte* startPointer = data)
            {
                byte* pointer0 = startPointer;
                byte* pointer1 = pointer0 + width;
                byte* pointer2 = pointer1 + width;

                int index = width;

                // The top row of the window ranges over rows 0 to height - 3, so results land on
                // rows 1 to height - 2; entries for border pixels are never written.
                byte* endPointer = startPointer + width * (height - 2);
                while (pointer0 < endPointer)
                {
                    byte* p0 = pointer0;
                    byte* p1 = pointer1;
                    byte* p2 = pointer2;

                    // p0 points at the window's left column, so its result belongs to the pixel
                    // one to the right; the increment after the inner loop skips the last column.
                    index++;

                    byte* eoLinePointer = p0 + width - 2;
                    while (p0 < eoLinePointer)
                    {
                        // Right column minus left column, with the middle row weighted by two; the
                        // absolute value is at most 4 * 255 = 1020, which fits in a short.
                        int val = -*p0 + -1 * (*p1 << 1) + -*p2 + p0[2] + (p1[2] << 1) + p2[2];
                        if (val < 0) val = -val;
                        gradient[index] = (short)val;

                        index++;
                        p0++;
                        p1++;
                        p2++;
                    }
                    index++;
                    pointer0 = pointer1;
                    pointer1 = pointer2;
                    pointer2 += width;
                }
            }
        }

    }
}
