/*
 * Draws an 8-bit grayscale or 24-bit color image matrix, or a sub-rectangle of one, onto a GDI
 * device context through StretchDIBits. SetImageMatrix records the source and invalidates a cache.
 * UpdateCache then does one of two things: when the matrix rows already have a stride that is a
 * multiple of four, it points the DIB header straight at them; otherwise it copies or converts the
 * region into a padded byte buffer. Render rebuilds a stale cache, can shrink the target to keep
 * the aspect ratio, paints the spare bars black and stretches the pixels. SetImageMatrix,
 * UpdateCache, ClearCache and Render all take the same lock object.
 */
using System;
using System.Runtime.InteropServices;
using Native;

namespace Dalledor.Imaging
{
	internal class GdiImageMatrixRenderer
	{
		/// <summary>
		/// Stock black brush used for every background fill, looked up once on first use; stock
		/// objects belong to GDI and are not deleted here.
		/// </summary>
		private static readonly Lazy<IntPtr> BackgroundBrush = new Lazy<IntPtr>(() => Gdi32.GetStockObject(StockObject.BLACK_BRUSH));

		/// <summary>
		/// DIB header plus 256-entry palette, reused for every draw; the UpdateCache methods
		/// rewrite its bit count, width and image size for the current matrix before Render passes
		/// it by ref to StretchDIBits.
		/// </summary>
		private Native.BITMAPINFO256 _bitmapHeader;
		/// <summary>
		/// Padded copy of the source region, or null when Render should read the matrix's own
		/// DataArray directly; it only ever grows, so a later smaller image reuses the larger
		/// buffer.
		/// </summary>
		private byte[] _cache;
		/// <summary>
		/// Source X in pixels and byte offset to the first source row; both are nonzero only when
		/// the matrix array is drawn directly, since a copied buffer starts at the region itself.
		/// </summary>
		private int _xoffset;
		private int _dataoffset;

		private bool _smooth;

		private ImageRendererCacheUpdateMode _cacheUpdateMode;
		/// <summary>
		/// False after a lazy invalidation or ClearCache; Render checks it and rebuilds before
		/// drawing.
		/// </summary>
		private bool _isCacheValid;

		public GdiImageMatrixRenderer()
		{
			_bitmapHeader = CreateBitmapInfo();
			CacheSyncRoot = new object();
			_smooth = true;
			KeepAspectRatio = true;
		}

		private object CacheSyncRoot { get; }

		public ImageRendererCacheUpdateMode CacheUpdateMode
		{
			get { return _cacheUpdateMode; }
			set
			{
				if (_cacheUpdateMode != value)
				{
					_cacheUpdateMode = value;

					// Switching to Immediate while a lazy invalidation is pending rebuilds at
					// once, so the pending rebuild is not carried into Immediate mode.
					if (_cacheUpdateMode == ImageRendererCacheUpdateMode.Immediate && !_isCacheValid)
						UpdateCache();
				}
			}
		}

		public bool Smooth
		{
			get { return _smooth; }
			set
			{
				if (_smooth != value)
				{
					_smooth = value;
				}
			}
		}

		private static unsafe Native.BITMAPINFO256 CreateBitmapInfo()
		{
			// Width, height, bit count and image size are left for the UpdateCache methods to fill
			// in per image.
			Native.BITMAPINFO256 info = new Native.BITMAPINFO256()
			{
				bmiHeader = {
					biSize = (uint)Marshal.SizeOf(typeof(Native.BITMAPINFOHEADER)),
					biPlanes = 1,
					biClrImportant = 0,
					biCompression = Native.DibCompression.RGB,
					biXPelsPerMeter = 0,
					biYPelsPerMeter = 0
				}
			};

			byte* ptr = info.bmiColors;

			// Grayscale palette: entry i gets blue, green and red all equal to i and a zero
			// reserved byte, so an 8-bit pixel value of 128 shows as mid gray.
			for (int i = 0; i < 256; i++)
			{
				byte color24 = (byte)i;
				byte stride = 0;
				ptr[i * 4 + 0] = color24;
				ptr[i * 4 + 1] = color24;
				ptr[i * 4 + 2] = color24;
				ptr[i * 4 + 3] = stride;
			}
			return info;
		}

		private static Dalledor.Primitives.Rectangle MaintainAspectRatio(Dalledor.Primitives.Rectangle imageRect, Dalledor.Primitives.Rectangle viewRect)
		{
			int width = imageRect.Width;
			int height = imageRect.Height;
			int viewWidth = viewRect.Width;
			int viewHeight = viewRect.Height;

			// A zero-sized image returns the whole view, which also avoids dividing by zero below.
			if (width == 0 || height == 0)
				return viewRect;

			// Example: a 200x100 image in a 400x400 view gives 100*400/200 = 200, which fits, so
			// the result is 400x200 placed at Y+100. A 100x200 image in a 400x300 view gives 800,
			// too tall, so the width becomes 100*300/200 = 150, placed at X+125.
			var aspectHeight = (height * viewWidth) / width;

			if (aspectHeight <= viewHeight)
			{
				viewHeight = aspectHeight;
			}
			else
			{
				var aspectWidth = (width * viewHeight) / height;
				viewWidth = aspectWidth;
			}

			var xoffset = viewRect.X + (viewRect.Width - viewWidth) / 2;
			var yoffset = viewRect.Y + (viewRect.Height - viewHeight) / 2;

			return new Dalledor.Primitives.Rectangle(xoffset, yoffset, viewWidth, viewHeight);
		}

		private void AllocateCache(int size)
		{
			if (_cache == null || _cache.Length < size)
			{
				_cache = new byte[size];
			}
		}

		private unsafe void UpdateCacheFromMatrix(Matrix m)
		{
			var rect = this.MatrixRect;
			int stride = m.Stride;
			// DIB rows must start on 4-byte boundaries. This rounds the stride up, so 10 becomes
			// 12 and 8 stays 8; equality below means the matrix rows already qualify.
			int align = (4 - (stride % 4)) % 4;
			stride += align;

			_bitmapHeader.bmiHeader.biBitCount = 8;
			// Negative height makes a top-down DIB, matching a matrix that stores its first row
			// first.
			_bitmapHeader.bmiHeader.biHeight = -rect.Height;
			_bitmapHeader.bmiHeader.biClrUsed = 256;
			// Aligned stride needs no copy: the header describes the full matrix width, and Render
			// skips rect.Y rows through _dataoffset and rect.X columns through the source X
			// argument.
			if (stride == m.Stride)
			{
				_cache = null;
				_xoffset = rect.X;
				_dataoffset = rect.Y * m.Stride;

				_bitmapHeader.bmiHeader.biWidth = m.Width;
				_bitmapHeader.bmiHeader.biSizeImage = (uint)(stride * rect.Height);
			}
			else
			{
				// Unaligned stride: only the region is copied, row by row, into _cache, and each
				// row is padded to a multiple of four bytes, so a width of 10 gives rows of 12.
				_xoffset = 0;
				_dataoffset = 0;

				int wd = rect.Width;
				int align2 = (4 - (wd % 4)) % 4;
				wd += align2;

				_bitmapHeader.bmiHeader.biWidth = rect.Width;
				_bitmapHeader.bmiHeader.biSizeImage = (uint)(wd * rect.Height);

				AllocateCache(wd * rect.Height);

				fixed (byte* src = m.Data)
				fixed (byte* dest = _cache)
				{
					ColorSpaceConverter.Y8_to_Y8(src + rect.X + rect.Y * m.Stride, m.Stride, dest, wd, rect.Width, rect.Height);
				}
			}
		}

		private unsafe void UpdateCacheFromColorMatrix(ColorMatrix m)
		{
			var rect = this.MatrixRect;
			int stride = m.Stride;
			int align = (4 - (stride % 4)) % 4;
			stride += align;

			// Same scheme as the 8-bit path, but with three bytes per pixel and no palette.
			_bitmapHeader.bmiHeader.biBitCount = 24;
			_bitmapHeader.bmiHeader.biWidth = rect.Width;
			_bitmapHeader.bmiHeader.biHeight = -rect.Height;
			_bitmapHeader.bmiHeader.biClrUsed = 0;
			if (stride == m.Stride)
			{
				_cache = null;
				_xoffset = rect.X;
				_dataoffset = rect.Y * m.Stride;

				_bitmapHeader.bmiHeader.biWidth = m.Width;
				_bitmapHeader.bmiHeader.biSizeImage = (uint)(stride * rect.Height);
			}
			else
			{
				_xoffset = 0;
				_dataoffset = 0;

				// Padded row length in bytes: a width of 5 is 15 bytes, rounded up to 16.
				int wd = rect.Width * 3;
				int align2 = (4 - (wd % 4)) % 4;
				wd += align2;

				_bitmapHeader.bmiHeader.biWidth = rect.Width;
				_bitmapHeader.bmiHeader.biSizeImage = (uint)(wd * rect.Height);

				AllocateCache(wd * rect.Height);

				fixed (Color24* src = m.Data)
				fixed (byte* dest = _cache)
				{
					// The source pointer moves rect.X*3 bytes across and rect.Y strides down to
					// reach the region's first pixel.
					ColorSpaceConverter.BGR24_to_BGR24((byte*)src + rect.X * 3 + rect.Y * m.Stride, m.Stride, dest, wd, rect.Width, rect.Height);
				}
			}
		}

		private void UpdateCacheFromUnknownMatrix(IImageMatrix m)
		{
			var rect = this.MatrixRect;
			int stride = m.Stride;
			int align = (4 - (stride % 4)) % 4;
			stride += align;

			// Any other matrix type is always converted into the RGB24 buffer with padded rows and
			// is never drawn in place.
			_xoffset = 0;
			_dataoffset = 0;
			int wd = rect.Width * 3;
			int align2 = (4 - (wd % 4)) % 4;
			wd += align2;
			_bitmapHeader.bmiHeader.biBitCount = 24;
			_bitmapHeader.bmiHeader.biWidth = rect.Width;
			_bitmapHeader.bmiHeader.biHeight = -rect.Height;
			_bitmapHeader.bmiHeader.biClrUsed = 0;
			_bitmapHeader.bmiHeader.biWidth = rect.Width;
			_bitmapHeader.bmiHeader.biSizeImage = (uint)(wd * rect.Height);

			AllocateCache(wd * rect.Height);

			var converter = ColorSpaceConverter.GetConverter<IToPackedColorConverter>(m.DataFormat, ImageDataFormat.RGB24);

			// A region smaller than the matrix uses the cropping overload; a full-size region
			// converts the whole matrix.
			if (rect.Width != m.Width || rect.Height != m.Height)
				converter.ConvertFromMatrix(m, rect, _cache, wd);
			else
				converter.ConvertFromMatrix(m, _cache, wd);
		}

		private void UpdateCache()
		{
			lock (CacheSyncRoot)
			{
				IImageMatrix im = ImageMatrix;
				// With no image there is nothing to build, and marking the cache valid keeps
				// Render from calling back in on every draw.
				if (im == null)
				{
					_isCacheValid = true;
					return;
				}

				// Type dispatch order: plain 8-bit Matrix, then ColorMatrix, then the generic
				// converter path.
				Matrix m = im as Matrix;
				if (m != null)
				{
					UpdateCacheFromMatrix(m);
					_isCacheValid = true;
					return;
				}

				ColorMatrix cm = im as ColorMatrix;
				if (cm != null)
				{
					UpdateCacheFromColorMatrix(cm);
					_isCacheValid = true;
					return;
				}

				UpdateCacheFromUnknownMatrix(im);
				_isCacheValid = true;
			}
		}

		public IImageMatrix ImageMatrix { get; private set; }
		public Dalledor.Primitives.Rectangle MatrixRect { get; private set; }
		public bool KeepAspectRatio { get; set; }

		public bool SetImageMatrix(IImageMatrix imageMatrix)
		{
			// Without an explicit region the whole matrix is shown; a null matrix pairs with an
			// empty rectangle.
			var matrixRect = imageMatrix == null
				? Dalledor.Primitives.Rectangle.Empty
				: new Dalledor.Primitives.Rectangle(Primitives.Point.Empty, imageMatrix.Size);
			return SetImageMatrix(imageMatrix, matrixRect);
		}

		public bool SetImageMatrix(IImageMatrix imageMatrix, Dalledor.Primitives.Rectangle matrixRect)
		{
			lock (CacheSyncRoot)
			{
				// Returns true only when the matrix reference or the region changed; setting the
				// same pair again does no cache work.
				if (ImageMatrix != imageMatrix || MatrixRect != matrixRect)
				{
					ImageMatrix = imageMatrix;
					MatrixRect = matrixRect;
					InvalidateCache();
					return true;
				}
				return false;
			}
		}

		public void InvalidateCache()
		{
			// Immediate rebuilds now, under the lock; Lazy only clears the flag so the next Render
			// rebuilds; any other mode value does nothing.
			switch (CacheUpdateMode)
			{
				case ImageRendererCacheUpdateMode.Immediate:
					UpdateCache();
					break;
				case ImageRendererCacheUpdateMode.Lazy:
					_isCacheValid = false;
					break;
			}
		}

		public void ClearCache()
		{
			lock (CacheSyncRoot)
			{
				// Only an existing buffer is dropped; on the direct path _cache is already null,
				// so the validity flag stays as it is.
				if (_cache != null)
				{
					_cache = null;
					_isCacheValid = false;
				}
			}
		}

		public unsafe void Render(IntPtr hDC, Dalledor.Primitives.Rectangle viewRect)
		{
			// An empty or negative view draws nothing, not even the background.
			if (viewRect.Width <= 0 || viewRect.Height <= 0)
				return;

			lock (CacheSyncRoot)
			{
				if (!_isCacheValid)
					UpdateCache();

				if (ImageMatrix != null && !ImageMatrix.IsEmpty)
				{
					// A null _cache means the direct path, so GDI reads the matrix array using the
					// offsets set by UpdateCacheFromMatrix or UpdateCacheFromColorMatrix.
					var m = _cache ?? ImageMatrix.DataArray;
					if (m != null)
					{
						Dalledor.Primitives.Rectangle matrixRect = MatrixRect;
						Dalledor.Primitives.Rectangle targetRect = KeepAspectRatio
							? MaintainAspectRatio(matrixRect, viewRect)
							: viewRect;

						// When the target is smaller than the view, the bars around it are painted
						// black and the image covers the rest.
						if (targetRect != viewRect)
						{
							ClearBackground(hDC, viewRect, targetRect, BackgroundBrush.Value);
						}

						// Pinned so the garbage collector cannot move the array while GDI reads
						// through the raw pointer.
						GCHandle hpin = GCHandle.Alloc(m, GCHandleType.Pinned);
						try
						{
							// HALFTONE averages source pixels when scaling; COLORONCOLOR drops
							// them, which is faster but blockier.
							StretchBltMode mode = Smooth ? StretchBltMode.HALFTONE : StretchBltMode.COLORONCOLOR;
							Gdi32.SetStretchBltMode(hDC, mode);
							Gdi32.StretchDIBits(hDC, targetRect.X, targetRect.Y, targetRect.Width, targetRect.Height,
								_xoffset, 0, matrixRect.Width, matrixRect.Height, (byte*)(void*)hpin.AddrOfPinnedObject() + _dataoffset,
								ref _bitmapHeader, DibUsage.DIB_RGB_COLORS, RasterOperation.SRCCOPY);
						}
						finally
						{
							hpin.Free();
						}
					}
				}
				else
				{
					// With no image, or an empty one, the whole view is filled with the black
					// brush.
					Native.RECT r = new Native.RECT(viewRect.X, viewRect.Y, viewRect.Right, viewRect.Bottom);
					User32.FillRect(hDC, ref r, BackgroundBrush.Value);
				}
			}
		}

		/// <summary>
		/// Fills up to four strips. Left and right strips run the full view height, while top and
		/// bottom span only the target's width, so no corner is painted twice. Empty strips are
		/// skipped.
		/// </summary>
		private static void ClearBackground(IntPtr hDC, Dalledor.Primitives.Rectangle viewRect, Dalledor.Primitives.Rectangle destRect, IntPtr hBrush)
		{
			// Left
			Native.RECT rLeft = new Native.RECT(viewRect.X, viewRect.Y, destRect.X, viewRect.Bottom);
			if (rLeft.Left < rLeft.Right && rLeft.Bottom > rLeft.Top)
				User32.FillRect(hDC, ref rLeft, BackgroundBrush.Value);
			// Right
			Native.RECT rRight = new Native.RECT(destRect.Right, viewRect.Y, viewRect.Right, viewRect.Bottom);
			if (rRight.Left < rRight.Right && rRight.Bottom > rRight.Top)
				User32.FillRect(hDC, ref rRight, BackgroundBrush.Value);
			// Top
			Native.RECT rTop = new Native.RECT(destRect.X, viewRect.Y, destRect.Right, destRect.Y);
			if (rTop.Left < rTop.Right && rTop.Bottom > rTop.Top)
				User32.FillRect(hDC, ref rTop, BackgroundBrush.Value);
			// Bottom
			Native.RECT rBottom = new Native.RECT(destRect.X, destRect.Bottom, destRect.Right, viewRect.Bottom);
			if (rBottom.Left < rBottom.Right && rBottom.Bottom > rBottom.Top)
				User32.FillRect(hDC, ref rBottom, BackgroundBrush.Value);

		}

	}
}
