/*
 * Renders an image through a device context. Each paint borrows the HDC from the Graphics, passes
 * the image's smoothing flag, matrix, matrix rectangle and view rectangle to a matrix renderer,
 * and then releases the HDC. The matrix renderer caches lazily: ResetCache invalidates that cache,
 * and FreeResources clears it before the base frees its own resources.
 */
namespace Dalledor.Imaging
{
  using Dalledor.Diagnostics.Logs;
  using System;
  using System.Drawing;
  using System.Windows.Forms;

  internal class GdiImageRenderer<T> : BaseGdiRenderer<T>
    where T : Image
  {
    protected static readonly ILog Log = LogManager.GetLog(typeof(GdiPlusImageRenderer<T>));
    private readonly GdiImageMatrixRenderer _renderer;

    public GdiImageRenderer(T image)
      : base(image)
    {
      // Lazy cache updates, and the aspect ratio is not preserved when the matrix is drawn into
      // the view rectangle.
      _renderer = new GdiImageMatrixRenderer()
      {
        CacheUpdateMode = ImageRendererCacheUpdateMode.Lazy,
        KeepAspectRatio = false
      };
    }

    public override void ResetCache()
    {
      _renderer.InvalidateCache();
    }

    protected override void DrawImage(PaintEventArgs e)
    {
      IntPtr hDC = IntPtr.Zero;

      try
      {
        hDC = e.Graphics.GetHdc();

        _renderer.Smooth = _image.Smooth;
        _renderer.SetImageMatrix(_image.Matrix, ConvertRectangle(_image.MatrixRect));
        _renderer.Render(hDC, ConvertRectangle(_image.ViewRect));
      }
      finally
      {
        // Release only when GetHdc succeeded; the Graphics cannot be drawn on again until the HDC
        // is released.
        if (hDC != IntPtr.Zero)
        {
          e.Graphics.ReleaseHdc(hDC);
        }
      }
    }

    protected override void FreeResources()
    {
      _renderer.ClearCache();

      base.FreeResources();
    }

    private static Dalledor.Primitives.Rectangle ConvertRectangle(Rectangle rectangle)
    {
      return new Dalledor.Primitives.Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
    }
  }
}
