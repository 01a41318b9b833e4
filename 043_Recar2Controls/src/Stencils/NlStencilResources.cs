/*
 * Holds a hologram bitmap loaded through Utility on first access.
 */
using System;
using System.Drawing;

namespace Recar2.Controls.Stencils
{
  internal static class NlStencilResources
  {
    public static Lazy<Bitmap> SvgNlHologram { get; } = Utility.LazyLoadBitmap("Recar2.Resources.NlHologram.png");
  }
}
