/*
 * Draws a rectangular region of an image matrix into a GDI device context with StretchDIBits. A
 * shared BITMAPINFO header is filled in per matrix type. When the matrix rows are already 4-byte
 * aligned, rendering points straight into the matrix data, offset to the region. Otherwise the
 * region is copied or converted into a padded cache buffer. SetImageMatrix invalidates the cache,
 * which is rebuilt at once or on the next Render depending on CacheUpdateMode. All cache state is
 * guarded by CacheSyncRoot.
 */
using System;
using System.Runtime.InteropServices;

using Point = Dalledor.Primitives.Point;
using Rectangle = Dalledor.Primitives.Rectangle;

namespace Dalledor.Imaging
{
	internal class GdiImageMatrixRenderer
	{
		/// <summary>
		/// A stock black brush, fetched once on first use and shared by all instances to paint the
		/// area around the image.
		/// </summary>
		private static readonly Lazy<IntPtr> BackgroundBrush = new Lazy<IntPtr>(() => Native.Gdi32.GetStockObject(Native.StockObject.BLACK_BRUSH));

		/// <summary>
		/// Reused for every draw; the palette is built once, while width, height, bit count and
		/// size are rewritten by each cache update.
		/// </summary>
		private Native.BITMAPINFO256 _bitmapHeader;

        /// <summary>
        /// Holds padded or converted pixel rows; null while Render reads the matrix's own data
        /// array instead.
        /// </summary>
        private byte[] _cache;
		/// <summary>
		/// Column in the source bitmap where the region starts; nonzero only when drawing straight
		/// from the matrix data.
		/// </summary>
		private int    _xoffset;
		/// <summary>
		/// Byte offset of the region's first row in the matrix data; zero when drawing from the
		/// cache.
		/// </summary>
		private int    _dataoffset;

		private bool _smooth;

		private ImageRendererCacheUpdateMode _cacheUpdateMode;
		private bool                         _isCacheValid;

		/// <summary>
		/// Builds a header whose 256 palette entries map each value i to gray (i, i, i), so 8-bit
		/// matrices display as grayscale.
		/// </summary>
		private static unsafe Native.BITMAPINFO256 CreateBitmapInfo()
		{
			Native.BITMAPINFO256 result = new Native.BITMAPINFO256
			{
				bmiHeader =
				{
					biSize          = (uint)(Marshal.SizeOf(typeof(Native.BITMAPINFOHEADER))),
					biPlanes        = 1,
					biClrImportant  = 0,
					biCompression   = Native.DibCompression.RGB,
					biXPelsPerMeter = 0,
					biYPelsPerMeter = 0,
					biWidth         = 0,
					biHeight        = 0,
					biBitCount      = 0,
					biClrUsed       = 0
				}
			};

			byte* pColors = result.bmiColors;

			for (int i = 0; i < 256; i++)
			{
				*pColors++ = (byte)i; // B
				*pColors++ = (byte)i; // G
				*pColors++ = (byte)i; // R
				*pColors++ = 0;
			}

			return result;
		}

		/// <summary>
		/// Fits the image into the view and centers it, rounding down by integer division. For a
		/// 400x200 image in a 300x300 view, newHeight = 200*300/400 = 150 fits, giving 300x150 at y
		/// = 75. A 200x400 image gives newHeight 600, which is too tall, so the width becomes
		/// 200*300/400 = 150 at x = 75.
		/// </summary>
		private static Rectangle MaintainAspectRatio(Rectangle imageRect, Rectangle viewRect)
		{
			int width = imageRect.Width, height = imageRect.Height;
			int destWidth = viewRect.Width, destHeight = viewRect.Height;
			if (width == 0 || height == 0) return viewRect;
			int newHeight = height * destWidth / width;
			if (newHeight <= destHeight)
			{
				destHeight = newHeight;
			}
			else
			{
				destWidth = (int)(width * destHeight / (height));
			}
			int x = viewRect.X + (viewRect.Width - destWidth) / 2;
			int y = viewRect.Y + (viewRect.Height - destHeight) / 2;
			return new Rectangle(x, y, destWidth, destHeight);
		}

		/// <summary>
		/// Fills up to four strips around destRect. The left and right strips span the full view
		/// height, and the top and bottom strips span only the image width, so the strips never
		/// overlap. Empty strips are skipped.
		/// </summary>
		private static void ClearBackground(IntPtr hDC, Rectangle viewRect, Rectangle destRect, IntPtr hBrush)
		{
			Native.RECT left = new Native.RECT(viewRect.X, viewRect.Y, destRect.X, viewRect.Bottom);
			if (left.Left < left.Right && left.Bottom > left.Top)
				Native.User32.FillRect(hDC, ref left, BackgroundBrush.Value);
			Native.RECT right = new Native.RECT(destRect.Right, viewRect.Y, viewRect.Right, viewRect.Bottom);
			if (right.Left < right.Right && right.Bottom > right.Top)
				Native.User32.FillRect(hDC, ref right, BackgroundBrush.Value);
			Native.RECT top = new Native.RECT(destRect.X, viewRect.Y, destRect.Right, destRect.Y);
			if (top.Left < top.Right && top.Bottom > top.Top)
				Native.User32.FillRect(hDC, ref top, BackgroundBrush.Value);
			Native.RECT bottom = new Native.RECT(destRect.X, destRect.Bottom, destRect.Right, viewRect.Bottom);
			if (bottom.Left < bottom.Right && bottom.Bottom > bottom.Top)
				Native.User32.FillRect(hDC, ref bottom, BackgroundBrush.Value);
		}

		public GdiImageMatrixRenderer()
		{
			this._bitmapHeader = CreateBitmapInfo();
			this.CacheSyncRoot = new object();
			this.Smooth        = true;
			this.KeepAspectRatio = true;
		}

		private object CacheSyncRoot
		{ get; }

		/// <summary>
		/// Switching to Immediate while the cache is stale rebuilds it right away, so later renders
		/// never wait on a rebuild.
		/// </summary>
		public ImageRendererCacheUpdateMode CacheUpdateMode
		{
			get
			{
				return this._cacheUpdateMode;
			}
			set
			{
				if (this._cacheUpdateMode != value)
				{
					this._cacheUpdateMode = value;

					if (this._cacheUpdateMode == ImageRendererCacheUpdateMode.Immediate && !this._isCacheValid)
						this.UpdateCache();
				}
			}
		}

		public bool Smooth
		{
			get
			{
				return this._smooth;
			}
			set
			{
				if (this._smooth != value)
				{
					this._smooth = value;
				}
			}
		}

		public IImageMatrix ImageMatrix
		{ get; private set; }

		public Rectangle MatrixRect
		{ get; private set; }

		public bool KeepAspectRatio
		{ get; set; }

		/// <summary>
		/// Only grows the buffer and reuses a larger one, so the cache can be longer than the
		/// current region needs.
		/// </summary>
		private byte[] AllocateCache(int size)
		{
			if (this._cache == null || this._cache.Length < size)
			{
				this._cache = new byte[size];
			}

			return this._cache;
		}

		/// <summary>
		/// DIB rows must be padded to 4 bytes. For example, a stride of 10 gives (4 - 2) % 4 = 2
		/// and becomes 12, while a stride of 12 stays 12.
		/// </summary>
		private unsafe void UpdateCacheFromMatrix(Matrix m)
		{
			Rectangle rect = this.MatrixRect;

			int stride = m.Stride;
			stride += (4 - stride % 4) % 4;

			this._bitmapHeader.bmiHeader.biBitCount = 8;
			// A negative height makes the DIB top-down, so a data pointer advanced to row rect.Y
			// is the top of the region.
			this._bitmapHeader.bmiHeader.biHeight   = -rect.Height;
			this._bitmapHeader.bmiHeader.biClrUsed  = 256;

			if (stride == m.Stride)
			{
				// Dropping the cache makes Render use the matrix's DataArray, advanced by
				// _dataoffset and read from column _xoffset.
				this._cache           = null;
				this._xoffset         = rect.X;
				this._dataoffset      = rect.Y * m.Stride;
				this._bitmapHeader.bmiHeader.biWidth     = m.Width;
				this._bitmapHeader.bmiHeader.biSizeImage = (uint)(stride * rect.Height);
			}
			else
			{
				this._xoffset         = 0;
				this._dataoffset      = 0;
				int datastride = rect.Width;
				datastride += (4 - datastride % 4) % 4;
				this._bitmapHeader.bmiHeader.biWidth     = rect.Width;
				this._bitmapHeader.bmiHeader.biSizeImage = (uint)(datastride * rect.Height);
				// Copies only the region, one row at a time, into rows padded to datastride.
				this.AllocateCache(datastride * rect.Height);

				fixed (byte* pSrc = m.Data)
				{
					fixed (byte* pDst = this._cache)
					{
						ColorSpaceConverter.Y8_to_Y8(pSrc + rect.X + rect.Y * m.Stride,
													 m.Stride,
													 pDst,
													 datastride,
													 rect.Width, rect.Height);
					}
				}
			}
		}

		/// <summary>
		/// Works like UpdateCacheFromMatrix, but with 3 bytes per pixel and no palette.
		/// </summary>
		private unsafe void UpdateCacheFromColorMatrix(ColorMatrix m)
		{
			Rectangle rect = this.MatrixRect;

			int stride = m.Stride;
			stride += (4 - stride % 4) % 4;

			this._bitmapHeader.bmiHeader.biBitCount = 24;
			this._bitmapHeader.bmiHeader.biWidth    = rect.Width;
			this._bitmapHeader.bmiHeader.biHeight   = -rect.Height;
			this._bitmapHeader.bmiHeader.biClrUsed  = 0;

			if (stride == m.Stride)
			{
				this._cache           = null;
				this._xoffset         = rect.X;
				this._dataoffset      = rect.Y * m.Stride;
				this._bitmapHeader.bmiHeader.biWidth     = m.Width;
				this._bitmapHeader.bmiHeader.biSizeImage = (uint)(stride * rect.Height);
			}
			else
			{
				this._xoffset         = 0;
				this._dataoffset      = 0;
				int datastride = rect.Width * 3;
				datastride += (4 - datastride % 4) % 4;
				this._bitmapHeader.bmiHeader.biWidth     = rect.Width;
				this._bitmapHeader.bmiHeader.biSizeImage = (uint)(datastride * rect.Height);
				this.AllocateCache(datastride * rect.Height);

				fixed (Color24* pSrc = m.Data)
				{
					fixed (byte* pDst = this._cache)
					{
						// Source is addressed in bytes, so the column offset is rect.X * 3.
						ColorSpaceConverter.BGR24_to_BGR24((byte*)pSrc + rect.X * 3 + rect.Y * m.Stride,
														   m.Stride,
														   pDst,
														   datastride,
														   rect.Width, rect.Height);
					}
				}
			}
		}

		/// <summary>
		/// Any other format is converted to BGR24 into the cache, so Render always reads the cache
		/// for these matrices.
		/// </summary>
		private void UpdateCacheFromUnknownMatrix(IImageMatrix m)
		{
			Rectangle rect = this.MatrixRect;

			this._xoffset       = 0;
			this._dataoffset    = 0;
			int datastride      = rect.Width * 3;
			datastride         += (4 - datastride % 4) % 4;
			this._bitmapHeader.bmiHeader.biBitCount     = 24;
			this._bitmapHeader.bmiHeader.biWidth        = rect.Width;
			this._bitmapHeader.bmiHeader.biHeight       = -rect.Height;
			this._bitmapHeader.bmiHeader.biClrUsed      = 0;
			this._bitmapHeader.bmiHeader.biWidth        = rect.Width;
			this._bitmapHeader.bmiHeader.biSizeImage    = (uint)(datastride * rect.Height);
			byte[] allocatedCache = this.AllocateCache(datastride * rect.Height);

			IToPackedColorConverter converter = ColorSpaceConverter.GetConverter<IToPackedColorConverter>(m.DataFormat, ImageDataFormat.BGR24);

			// The region overload is used only when the region is smaller than the whole matrix.
			if (rect.Width != m.Width || rect.Height != m.Height)
			{
				converter.ConvertFromMatrix(m, rect, allocatedCache, datastride);
			}
			else
			{
				converter.ConvertFromMatrix(m, allocatedCache, datastride);
			}
		}

		private void UpdateCache()
		{
			lock (this.CacheSyncRoot)
			{
				IImageMatrix imageMatrix = this.ImageMatrix;

				if (imageMatrix == null)
				{
					// A missing matrix still counts as valid, so Render does not retry and instead
					// paints the background.
					this._isCacheValid = true;
					return;
				}

				if (imageMatrix is Matrix m)
				{
					UpdateCacheFromMatrix(m);
					this._isCacheValid = true;
					return;
				}

				if (imageMatrix is ColorMatrix cm)
				{
					UpdateCacheFromColorMatrix(cm);
					this._isCacheValid = true;
					return;
				}

				this.UpdateCacheFromUnknownMatrix(imageMatrix);
				this._isCacheValid = true;
            }
		}

		/// <summary>
		/// A null matrix gets an empty region, and any other matrix gets its full size at the
		/// origin.
		/// </summary>
		public bool SetImageMatrix(IImageMatrix imageMatrix)
		{
			Rectangle rect = imageMatrix == null ? Rectangle.Empty : new Rectangle(Point.Empty, imageMatrix.Size);
			return this.SetImageMatrix(imageMatrix, rect);
		}

		public bool SetImageMatrix(IImageMatrix imageMatrix, Rectangle matrixRect)
		{
			lock (this.CacheSyncRoot)
			{
				// Compares references, so setting the same matrix object after its pixels change
				// returns false and does not invalidate.
				if (this.ImageMatrix != imageMatrix || this.MatrixRect != matrixRect)
				{
					this.ImageMatrix = imageMatrix;
					this.MatrixRect  = matrixRect;
					this.InvalidateCache();
					return true;
				}
				return false;
			}
		}

		public void InvalidateCache()
		{
			switch (this.CacheUpdateMode)
			{
				case ImageRendererCacheUpdateMode.Immediate:
					this.UpdateCache();
					break;
				case ImageRendererCacheUpdateMode.Lazy:
					this._isCacheValid = false;
					break;
			}
		}

		/// <summary>
		/// Has no effect while drawing straight from matrix data, because _cache is already null
		/// then.
		/// </summary>
		public void ClearCache()
		{
			lock (this.CacheSyncRoot)
			{
				if (this._cache != null)
				{
					this._cache        = null;
					this._isCacheValid = false;
				}
            }
		}

		public unsafe void Render(IntPtr hDC, Rectangle viewRect)
		{
			if (viewRect.Width <= 0 || viewRect.Height <= 0) return;

			lock (this.CacheSyncRoot)
			{
				// Covers Lazy mode, and also the case after ClearCache.
				if (!this._isCacheValid)
				{
					this.UpdateCache();
				}

				IImageMatrix imageMatrix = this.ImageMatrix;
				if (imageMatrix != null && !imageMatrix.IsEmpty)
				{
					Array dataArray = this._cache != null ? this._cache : this.ImageMatrix.DataArray;
					if (dataArray != null)
					{
						Rectangle src  = this.MatrixRect;
						Rectangle dest = this.KeepAspectRatio ? MaintainAspectRatio(src, viewRect) : viewRect;
						if (dest != viewRect) ClearBackground(hDC, viewRect, dest, BackgroundBrush.Value);

						// Pins the array so the garbage collector cannot move it while GDI reads
						// it through the raw pointer.
						GCHandle dataHandle = GCHandle.Alloc(dataArray, GCHandleType.Pinned);
						try
						{
							Native.StretchBltMode mode = this.Smooth ? Native.StretchBltMode.STRETCH_HALFTONE : Native.StretchBltMode.STRETCH_DELETESCANS;
							Native.Gdi32.SetStretchBltMode(hDC, mode);
							// Source Y is 0 because the pointer is already advanced to the first
							// region row by _dataoffset.
							Native.Gdi32.StretchDIBits(hDC,
													   dest.X, dest.Y, dest.Width, dest.Height,
													   this._xoffset, 0, src.Width, src.Height,
													   (byte*)dataHandle.AddrOfPinnedObject() + this._dataoffset,
													   ref this._bitmapHeader,
													   Native.DibUsage.DIB_RGB_COLORS,
													   Native.RasterOperation.SRCCOPY);
						}
						finally
						{
							dataHandle.Free();
						}
					}
				}
				else
				{
					// An empty or missing matrix blanks the whole view.
					Native.RECT background = new Native.RECT(viewRect.X, viewRect.Y, viewRect.Right, viewRect.Bottom);
					Native.User32.FillRect(hDC, ref background, BackgroundBrush.Value);
				}
			}
		}
	}
}
