namespace Dalledor.Imaging.GdiPlus
{
  using System.Drawing.Imaging;

  /// <summary>
  /// Wraps locked bitmap memory without copying it. The result is only valid while the bits stay
  /// locked.
  /// </summary>
  public static class BitmapDataExtensions
  {
    /// <summary>
    /// Returns <see cref="ImageData"/> for this <see cref="BitmapData"/> instance.
    /// </summary>
    /// <param name="bitmapData">The bitmap data.</param>
    public static ImageData AsImageData(this BitmapData bitmapData)
    {
      Verify.Argument.IsNotNull(bitmapData, "bitmapData");

      return new ImageData(
        new ImageDataSlice(bitmapData.Scan0, bitmapData.Stride),
        bitmapData.Width,
        bitmapData.Height,
        bitmapData.PixelFormat.ToImageDataFormat());
    }
  }
}
