/*
 * Holds two flag bitmaps behind Lazy wrappers, so each is created on first Value access and then
 * reused.
 */
using System;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
  static class KgStencilResources
  {
    public static Lazy<Bitmap> SvgKgSmallFlag { get; } = Utility.LazyLoadBitmap("Recar2.Resources.KgSmallFlag.png");

    public static Lazy<Bitmap> SvgKgBigFlag { get; } = Utility.LazyLoadBitmap("Recar2.Resources.KgBigFlag.png");
  }
}
