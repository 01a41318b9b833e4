/*
 * Renders the matrix with native GDI through GdiImageMatrixRenderer, which stretches the matrix
 * rectangle into the view rectangle on a device context taken from the paint Graphics. Under mono
 * it draws through GDI+ instead. The matrix renderer keeps its own cache, refreshed lazily and
 * dropped through ResetCache or on disposal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Imaging
{
    internal class GdiImageRenderer<T> : BaseGdiRenderer<T> where T : Image
    {
        protected static readonly ILog Log = LogManager.GetLog(typeof(GdiPlusImageRenderer<T>));

        private readonly GdiImageMatrixRenderer _renderer;

        public GdiImageRenderer(T image)
            : base(image)
        {
            // Lazy cache updates, and no aspect ratio, so the view rectangle is filled exactly as
            // given.
            _renderer = new GdiImageMatrixRenderer
            {
                CacheUpdateMode = ImageRendererCacheUpdateMode.Lazy,
                KeepAspectRatio = false,
            };
        }

        public override void ResetCache()
        {
            _renderer.InvalidateCache();
        }

        private static Dalledor.Primitives.Rectangle ConvertRectangle(Rectangle rectangle)
        {
            return new Primitives.Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        protected override void DrawImage(PaintEventArgs e)
        {
            // Under mono gdi32 is libgdiplus, which has no SetStretchBltMode or StretchDIBits: the
            // matrix is drawn through GDI+. GdiImageMatrixRenderer's black bands never arise here:
            // the aspect ratio is not kept, and an empty matrix has an empty view.
            if (Dalledor.Widgets.DpiSystemInformation.IsMono)
            {
                ImagingUtility.DrawMatrixGdiPlus(e.Graphics, _image.Matrix, _image.MatrixRect, _image.ViewRect, _image.Smooth);
                return;
            }

            // Matrix and smoothing are pushed to the renderer on every paint, since the image may
            // have changed them since the last one. The HDC is released in finally because the
            // Graphics cannot be used again until ReleaseHdc is called.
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
                if (hDC != IntPtr.Zero)
                {
                    e.Graphics.ReleaseHdc(hDC);
                }
            }
        }

        /// <summary>
        /// The native cache is cleared before the base frees its brushes and formats.
        /// </summary>
        protected override void FreeResources()
        {
            _renderer.ClearCache();
            base.FreeResources();
        }
    }
}
