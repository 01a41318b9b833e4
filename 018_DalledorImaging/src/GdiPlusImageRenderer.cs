/*
 * Renders the matrix with GDI+. In FastDraw mode, Matrix and ColorMatrix instances are drawn
 * directly on each paint. Otherwise the matrix is copied into a cached Bitmap, which is scaled
 * from MatrixRect into ViewRect. The cache refreshes on every paint unless the image asks for
 * manual updates; then only ResetCache, or a missing bitmap, triggers a refresh.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging.GdiPlus;
using Bitmap = System.Drawing.Bitmap;

namespace Dalledor.Imaging
{
    /// <summary>
    /// Предоставляет методы для рендеринга матричных изображений, используя потенциал GDI+.
    /// </summary>
    internal class GdiPlusImageRenderer<T> : BaseGdiRenderer<T> where T : Image
    {
        protected static readonly ILog Log = LogManager.GetCurrentClassLog();

        public GdiPlusImageRenderer(T image) : base(image)
        {
        }

        /// <summary>
        /// Set by ResetCache and cleared once DrawImage has refreshed the bitmap.
        /// </summary>
        private bool _resetCache;
        private Bitmap _bitmapCache;

        public override void ResetCache()
        {
            _resetCache = true;
        }

        /// <summary>
        /// Reuses the existing bitmap when FillBitmap accepts it. Otherwise the bitmap is disposed
        /// and TryCreateBitmap builds a new one, which may be null. A null matrix drops the cache.
        /// </summary>
        private void UpdateBitmapCache()
        {
            var matrix = _image.Matrix;
            if (matrix != null)
            {
                if (_bitmapCache == null || !matrix.FillBitmap(_bitmapCache))
                {
                    if (_bitmapCache != null)
                    {
                        _bitmapCache.Dispose();
                        _bitmapCache = null;
                    }
                    _bitmapCache = matrix.TryCreateBitmap();
                }
            }
            else
            {
                if (_bitmapCache != null)
                {
                    _bitmapCache.Dispose();
                    _bitmapCache = null;
                }
            }
        }

        protected sealed override void DrawImage(PaintEventArgs e)
        {
            if (_image.FastDraw)
            {
                var matrix = _image.Matrix as Matrix;
                if (matrix != null)
                {
                    ImagingUtility.DrawMatrix(e.Graphics, matrix, _image.MatrixRect, _image.ViewRect, _image.Smooth);
                    return;
                }

                var colorMatrix = _image.Matrix as ColorMatrix;
                if (colorMatrix != null)
                {
                    ImagingUtility.DrawMatrix(e.Graphics, colorMatrix, _image.MatrixRect, _image.ViewRect, _image.Smooth);
                    return;
                }

                // Neither type matched. A null matrix draws nothing, and any other type is
                // rejected with an exception.
                if (_image.Matrix == null)
                    return;

                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not supported in FastDraw mode.",
                    _image.Matrix.GetType().Name));
            }

            // Without a bitmap the refresh is forced even in manual mode, so a null result from
            // TryCreateBitmap is retried on every paint.
            if (_bitmapCache == null)
                _resetCache = true;
            if (!_image.ManualUpdateRendererCache || _resetCache)
            {
                UpdateBitmapCache();
                _resetCache = false;
            }
            if (_bitmapCache != null)
            {
                Graphics graphics = e.Graphics;
                // Interpolation and pixel offset are saved and restored, so later drawing on the
                // same Graphics, such as text and frames, is unaffected. PixelOffsetMode.Half maps
                // pixel edges, not centres, onto the destination edges when scaling.
                InterpolationMode interpolationMode = graphics.InterpolationMode;
                PixelOffsetMode pixelOffsetMode = graphics.PixelOffsetMode;
                graphics.InterpolationMode = _image.Smooth ? InterpolationMode.Bilinear : InterpolationMode.NearestNeighbor;
                graphics.PixelOffsetMode = PixelOffsetMode.Half;
                graphics.DrawImage(_bitmapCache, _image.ViewRect, _image.MatrixRect, GraphicsUnit.Pixel);
                graphics.InterpolationMode = interpolationMode;
                graphics.PixelOffsetMode = pixelOffsetMode;
            }
        }

        /// <summary>
        /// The bitmap is disposed and the field cleared before the base frees its brushes.
        /// </summary>
        protected override void FreeResources()
        {
            Bitmap bmp = _bitmapCache;
            bmp?.Dispose();
            _bitmapCache = null;
            base.FreeResources();
        }
    }
}
