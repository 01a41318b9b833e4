/*
 * Resamples a row-major byte image to the size of dest by bilinear interpolation, mapping the
 * first and last source pixels of each axis onto the first and last destination pixels. Each
 * destination column gets a source x, then each row within it a source y. A fractional part below
 * a small threshold counts as exact, so no neighbour past the edge is read. Both overloads run the
 * same steps, one on Matrix and one on BaseMatrix<byte>.
 */
using Dalledor.Imaging;

namespace Dalledor.IPL.Algorithms;
/// <summary>
/// Методы преобразования.
/// </summary>
public static class Transform
{
    /// <summary>
    /// Масштабировать изображение.
    /// </summary>
    /// <param name="source">Матрица яркостей исходного изображения.</param>
    /// <param name="dest">Матрица яркостей выходного изображения.</param>
    public static void Resize(Matrix source, Matrix dest)
    {
        // Source width 5 and destination width 9 give a scale of 4 / 8 = 0.5, so destination
        // column 3 reads x = 1.5. A one-pixel destination gets scale 0 and samples only column 0,
        // which avoids dividing by zero.
        double scalex = dest.Width == 1 ? 0 : (double)(source.Width - 1) / (dest.Width - 1);
        double scaley = dest.Height == 1 ? 0 : (double)(source.Height - 1) / (dest.Height - 1);

        for (int i = 0; i < dest.Width; i++)
        {
            double x = scalex * i;
            int xint = (int)x;
            // A column that lands within 0.001 of a source column needs no horizontal blend; when
            // x equals source.Width − 1, this branch also avoids reading xint + 1 past the row
            // end.
            if (x - xint < 0.001)
            {
                for (int j = 0; j < dest.Height; j++)
                {
                    double y = scaley * j;
                    int yint = (int)y;
                    var pix = source.Data[(yint * source.Width) + xint];
                    // The vertical blend runs only when y has a fraction, which guards the bottom
                    // row the same way; results are truncated by the byte cast.
                    if (y - yint > 0.001)
                    {
                        var pix2 = source.Data[((yint + 1) * source.Width) + xint];
                        dest.Data[(j * dest.Width) + i] = (byte)(pix + ((y - yint) * (pix2 - pix)));
                    }
                    else
                    {
                        dest.Data[(j * dest.Width) + i] = pix;
                    }
                }
            }
            else
            {
                for (int j = 0; j < dest.Height; j++)
                {
                    double y = scaley * j;
                    int yint = (int)y;
                    var v1 = source.Data[(yint * source.Width) + xint];
                    var v2 = source.Data[(yint * source.Width) + xint + 1];
                    // Blends horizontally within row yint: with v1 = 100, v2 = 200 and a fraction
                    // of 0.5, a is 150.
                    var a = v1 + ((x - xint) * (v2 - v1));
                    if (y - yint > 0.001)
                    {
                        v1 = source.Data[((yint + 1) * source.Width) + xint];
                        v2 = source.Data[((yint + 1) * source.Width) + xint + 1];
                        var b = v1 + ((x - xint) * (v2 - v1));
                        // Row yint + 1 is blended the same way into b, then the two are blended
                        // vertically: a y fraction of 0.25 between a = 150 and b = 250 gives 175.
                        dest.Data[(j * dest.Width) + i] = (byte)(a + ((y - yint) * (b - a)));
                    }
                    else
                    {
                        dest.Data[(j * dest.Width) + i] = (byte)a;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Масштабировать серое изображение.
    /// </summary>
    /// <param name="source">Матрица яркостей исходного изображения.</param>
    /// <param name="dest">Матрица яркостей выходного изображения.</param>
    public static void Resize(BaseMatrix<byte> source, BaseMatrix<byte> dest)
    {
        // Uses the same end-aligned scale as the Matrix overload, read through the Width, Height
        // and Data of BaseMatrix<byte>.
        double scalex = dest.Width == 1 ? 0 : (double)(source.Width - 1) / (dest.Width - 1);
        double scaley = dest.Height == 1 ? 0 : (double)(source.Height - 1) / (dest.Height - 1);

        for (int i = 0; i < dest.Width; i++)
        {
            double x = scalex * i;
            int xInt = (int)x;
            if (x - xInt < 0.001)
            {
                for (int j = 0; j < dest.Height; j++)
                {
                    double y = scaley * j;
                    int yInt = (int)y;
                    var pix = source.Data[(yInt * source.Width) + xInt];
                    if (y - yInt > 0.001)
                    {
                        var pix2 = source.Data[((yInt + 1) * source.Width) + xInt];
                        dest.Data[(j * dest.Width) + i] = (byte)(pix + ((y - yInt) * (pix2 - pix)));
                    }
                    else
                    {
                        dest.Data[(j * dest.Width) + i] = pix;
                    }
                }
            }
            else
            {
                for (int j = 0; j < dest.Height; j++)
                {
                    double y = scaley * j;
                    int yInt = (int)y;
                    var v1 = source.Data[(yInt * source.Width) + xInt];
                    var v2 = source.Data[(yInt * source.Width) + xInt + 1];
                    double a = v1 + ((x - xInt) * (v2 - v1));
                    if (y - yInt > 0.001)
                    {
                        v1 = source.Data[((yInt + 1) * source.Width) + xInt];
                        v2 = source.Data[((yInt + 1) * source.Width) + xInt + 1];
                        double b = v1 + ((x - xInt) * (v2 - v1));
                        dest.Data[(j * dest.Width) + i] = (byte)(a + ((y - yInt) * (b - a)));
                    }
                    else
                    {
                        dest.Data[(j * dest.Width) + i] = (byte)a;
                    }
                }
            }
        }
    }
}
