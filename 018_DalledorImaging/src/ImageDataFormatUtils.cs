using Dalledor.Framework;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Computes buffer sizes in bytes for packed and planar layouts, each row padded to the
    /// requested alignment, by using the PixelColorUtils Reduce and Align helpers.
    /// </summary>
    internal static class ImageDataFormatUtils
    {
        public static int GetRequiredCapacityForPackedImage(int width, int height, int bpp, int align)
        {
            Verify.Argument.IsNotNegative(width, "width");
            Verify.Argument.IsNotNegative(height, "height");
            Verify.Argument.IsPositive(bpp, "bpp");
            Verify.Argument.IsPositive(align, "align");

            // The row length in bits, bpp * width, is reduced by 8, aligned, and then multiplied
            // by the row count.
            return PixelColorUtils.Align(PixelColorUtils.Reduce(bpp * width, 8), align) * height;
        }

        public static int GetRequiredCapacityForPlanarImage(int width, int height, int wk, int hk, int align)
        {
            Verify.Argument.IsNotNegative(width, "width");
            Verify.Argument.IsNotNegative(height, "height");
            Verify.Argument.IsPositive(wk, "wk");
            Verify.Argument.IsPositive(hk, "hk");
            Verify.Argument.IsPositive(align, "align");

            // Full-resolution luma plane plus two chroma planes that share one pitch and have a
            // height reduced by hk.
            int pitch1 = PixelColorUtils.Align(width, align);
            int pitch2 = PixelColorUtils.Align(PixelColorUtils.Reduce(width, wk), align);

            return pitch1 * height + 2 * pitch2 * PixelColorUtils.Reduce(height, hk);
        }

        public static int GetRequiredCapacityForNVPlanarImage(int width, int height, int wk, int hk, int align)
        {
            Verify.Argument.IsNotNegative(width, "width");
            Verify.Argument.IsNotNegative(height, "height");
            Verify.Argument.IsPositive(wk, "wk");
            Verify.Argument.IsPositive(hk, "hk");
            Verify.Argument.IsPositive(align, "align");

            // NV layouts hold one chroma plane with interleaved samples, hence width * 2 before
            // reducing by wk and only one chroma term in the sum.
            int pitch1 = PixelColorUtils.Align(width, align);
            int pitch2 = PixelColorUtils.Align(PixelColorUtils.Reduce(width * 2, wk), align);

            return pitch1 * height + pitch2 * PixelColorUtils.Reduce(height, hk);
        }
    }
}
