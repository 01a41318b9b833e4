using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging.GdiPlus;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	/// <summary>
	/// Описывает способ отображения изображения и объектов с помощью GDI+.
	/// </summary>
	internal class GdiPlusImageRenderer<T> : BaseGdiRenderer<T> where T : Image
	{
		protected static readonly ILog Log = LogManager.GetCurrentClassLog();

		bool _resetCache;
		Bitmap _bitmapCache;

		#region Управление жизнью и ресурсами объекта
		/// <summary>
		/// Создает рендерер на основе указанного элемента управления <paramref name="image"/>. 
		/// </summary>
		/// <param name="image">Элемент управления, необходимый для отображения изображения.</param>
		public GdiPlusImageRenderer(T image) : base(image)
		{
		}

		/// <summary>
		/// Оповещает рендерер о том, что матрица-источник устарела, например, на ней перезаписали пиксели.
		/// (внутренний кэш изображения становится недействительным).
		/// </summary>
		public override void ResetCache()
		{
			_resetCache = true;
		}
		#endregion

		/// <summary>
		/// The cached bitmap is refilled in place when FillBitmap succeeds; otherwise a new one is
		/// created, and it is released when there is no matrix.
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

		/// <summary>
		/// Отрисовывает картинку в графическом контексте <see cref="PaintEventArgs.Graphics"/> по координатам <see cref="PaintEventArgs.ClipRectangle"/>.
		/// </summary>
		protected sealed override void DrawImage(PaintEventArgs e)
		{
			// Fast draw goes straight through GDI on each paint and does not use the bitmap cache.
			if (_image.FastDraw)
			{
                if (_image.Matrix is Matrix mx)
                    ImagingUtility.DrawMatrix(e.Graphics, mx, _image.MatrixRect, _image.ViewRect, _image.Smooth);
                else if (_image.Matrix is ColorMatrix cmx)
                    ImagingUtility.DrawMatrix(e.Graphics, cmx, _image.MatrixRect, _image.ViewRect, _image.Smooth);
                else if (_image.Matrix == null)
                    return;
                else
					throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not supported in FastDraw mode.", _image.Matrix.GetType().Name));
			}
			else
			{
				// A missing bitmap forces a rebuild even in manual cache mode.
				if (_bitmapCache == null)
					_resetCache = true;

				// In manual mode the bitmap is rebuilt only after ResetCache; otherwise it is
				// rebuilt on every paint.
				if (!_image.ManualUpdateRendererCache || _resetCache)
				{
					UpdateBitmapCache();
					_resetCache = false;
				}

				if (_bitmapCache != null)
				{
					Graphics g = e.Graphics;
					InterpolationMode savedInterpolationMode = g.InterpolationMode;
					PixelOffsetMode savedPixelOffsetMode = g.PixelOffsetMode;
					g.InterpolationMode = _image.Smooth ? InterpolationMode.Bilinear : InterpolationMode.NearestNeighbor;
					// Half pixel offset with nearest-neighbour keeps enlarged pixels aligned to
					// the screen grid; both modes are restored afterwards.
					g.PixelOffsetMode = PixelOffsetMode.Half;
					g.DrawImage(_bitmapCache, _image.ViewRect, _image.MatrixRect, GraphicsUnit.Pixel);
					g.InterpolationMode = savedInterpolationMode;
					g.PixelOffsetMode = savedPixelOffsetMode;
				}
			}
		}

		/// <summary>
		/// Освобождает внутренние ресурсы.
		/// </summary>
		protected override void FreeResources()
		{
			if (_bitmapCache != null)
			{
				_bitmapCache.Dispose();
				_bitmapCache = null;
			}
			base.FreeResources();
		}
	}
}
