/*
 * Holds one displayed frame for the GDI display path and draws it into a Graphics. Update converts
 * each incoming frame into a buffer in a format GDI can draw, and reallocates that buffer only
 * when the size or target format changes. On Windows the buffer is a DIB section selected into a
 * private memory DC, so Render can blit from it; under Mono it is a padded byte array drawn
 * through GDI+. Render first paints the background around the image with a brush cache shared with
 * the other entries, then copies or stretches the buffer into place.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Dalledor.Framework;
using Dalledor.Imaging.GdiPlus;
using Native;
using Dalledor.Verify;
using Dalledor.Widgets;

namespace Dalledor.Imaging.Widgets.GDI;
internal sealed class GdiBufferEntry : ImageDataDisplayWidget.IBufferEntry, IDisposable
{
	private readonly GdiPlusRenderContext _context;

	private readonly GdiSharedResources _sharedResources;

	/// <summary>
	/// The DIB header is reused for every allocation; only the bit count, width and height change,
	/// and the grayscale palette stays.
	/// </summary>
	private BITMAPINFO256 _header;

	private ImageData _imageData;

	/// <summary>
	/// This memory DC is created once and kept until Dispose; _oldBitmap holds the bitmap the DC
	/// had before _dib was selected, and it is put back before _dib is deleted.
	/// </summary>
	private IntPtr _hdc;

	private IntPtr _dib;

	private IntPtr _oldBitmap;

	public object SyncRoot { get; } = new object();


	public Size ImageSize { get; private set; }

	private static unsafe BITMAPINFO256 CreateBitmapInfo()
	{
		// Only the fixed fields are set here; Allocate fills in the bit count and size for each
		// frame.
		BITMAPINFO256 header = default(BITMAPINFO256);
		header.bmiHeader.biSize = (uint)Marshal.SizeOf(typeof(BITMAPINFOHEADER));
		header.bmiHeader.biPlanes = 1;
		header.bmiHeader.biClrImportant = 0u;
		header.bmiHeader.biCompression = DibCompression.RGB;
		header.bmiHeader.biXPelsPerMeter = 0;
		header.bmiHeader.biYPelsPerMeter = 0;
		header.bmiHeader.biSizeImage = 0u;
		CreateDefault8bppPalette(header.bmiColors);
		return header;
	}

	/// <summary>
	/// Fills the 256 RGBQUAD entries (blue, green, red, reserved) with a gray ramp, so an 8 bpp Y8
	/// DIB shows index i as gray level i.
	/// </summary>
	private static unsafe void CreateDefault8bppPalette(byte* palette)
	{
		for (int i = 0; i < 256; i++)
		{
			palette[4 * i] = (byte)i;
			palette[4 * i + 1] = (byte)i;
			palette[4 * i + 2] = (byte)i;
			palette[4 * i + 3] = 0;
		}
	}

	public GdiBufferEntry(GdiPlusRenderContext context, GdiSharedResources sharedResources)
	{
		Verify.Argument.IsNotNull(context, "context");
		Verify.Argument.IsNotNull(sharedResources, "sharedResources");
		_context = context;
		_sharedResources = sharedResources;
		_header = CreateBitmapInfo();
	}

	/// <summary>
	/// Only these formats are drawn as they come; every other format is converted first.
	/// </summary>
	private static bool HasNativeSupport(ImageDataFormat format)
	{
		if (format == ImageDataFormat.Y8)
		{
			return true;
		}
		if (format == ImageDataFormat.BGR24)
		{
			// libgdiplus cannot draw a 24 bpp bitmap over memory it does not own; mono gets BGRX32.
			return !DpiSystemInformation.IsMono;
		}
		return false;
	}

	/// <summary>
	/// Y16 is narrowed to Y8 so it stays grayscale; any other unsupported format, including BGR24
	/// under Mono, becomes BGRX32.
	/// </summary>
	private static ImageDataFormat PickBestFormat(ImageDataFormat format)
	{
		if (format == ImageDataFormat.Y16)
		{
			return ImageDataFormat.Y8;
		}
		return ImageDataFormat.BGRX32;
	}

	private static ImageDataFormat PickTargetFormat(ImageDataFormat format)
	{
		if (!HasNativeSupport(format))
		{
			return PickBestFormat(format);
		}
		return format;
	}

	private ImageData Allocate(ImageData imageData)
	{
		int width = imageData.Width;
		int height = imageData.Height;
		ImageDataFormat format = PickTargetFormat(imageData.Format);
		// Reallocation happens only when the width, height or target format differ, so frames of a
		// steady size reuse the same buffer and DIB.
		if (_imageData == null || _imageData.Width != width || _imageData.Height != height || _imageData.Format != format)
		{
			// The DIB is unselected before it is deleted, because GDI does not delete a bitmap
			// that is still selected into a DC.
			if (_dib != IntPtr.Zero)
			{
				Gdi32.SelectObject(_hdc, _oldBitmap);
				Gdi32.DeleteObject(_dib);
				_dib = IntPtr.Zero;
			}
			if (_imageData != null)
			{
				_imageData.Dispose();
				_imageData = null;
			}
			if (DpiSystemInformation.IsMono)
			{
				// Mono's gdi32 has no DIB sections: the frame is kept in memory with rows padded to 4
				// bytes, as in a DIB, and Render draws it through GDI+.
				return _imageData = ImageData.FromArray(new byte[ImageDataLayout.GetRequiredCapacity(format, width, height, 4)], width, height, format, 4);
			}
			EnsureHDCExists();
			// Rows are padded to 4 bytes as in a DIB. A 3-pixel BGR24 row is (72 + 7) / 8 = 9
			// bytes, plus 3 padding bytes, giving 12. Update set ImageSize to this frame's size
			// just before.
			int stride = (ImageSize.Width * format.Bpp + 7) / 8;
			stride += GetAlign(stride, 4);
			_header.bmiHeader.biBitCount = (short)format.Bpp;
			_header.bmiHeader.biWidth = width;
			// A negative height makes a top-down DIB, so row 0 starts at the returned pointer.
			_header.bmiHeader.biHeight = -height;
			_dib = Gdi32.CreateDIBSection(IntPtr.Zero, ref _header, DibUsage.DIB_RGB_COLORS, out var pointer, IntPtr.Zero, 0u);
			if (_dib == IntPtr.Zero)
			{
				throw new Win32Exception(Marshal.GetLastWin32Error(), "CreateDIBSection() failed.");
			}
			// Selecting the DIB into _hdc is what lets RenderImage use _hdc as the blit source.
			_oldBitmap = Gdi32.SelectObject(_hdc, _dib);
			// The ImageData wraps the DIB's own memory, so Update's conversion writes straight
			// into the bitmap.
			_imageData = new ImageData(new ImageDataSlice(pointer, stride), width, height, format);
		}
		return _imageData;
	}

	/// <summary>
	/// Creates the memory DC on first use and keeps it for later allocations; only Dispose deletes
	/// it.
	/// </summary>
	private void EnsureHDCExists()
	{
		if (_hdc == IntPtr.Zero)
		{
			_hdc = Gdi32.CreateCompatibleDC(IntPtr.Zero);
			if (_hdc == IntPtr.Zero)
			{
				throw new Win32Exception(Marshal.GetLastWin32Error(), "CreateCompatibleDC() failed.");
			}
		}
	}

	private static int GetAlign(int count, int align)
	{
		// Returns the bytes needed to reach the next multiple of align: a count of 10 gives (4 −
		// 2) % 4 = 2, and a count of 12 gives 0 rather than 4.
		return (align - count % align) % align;
	}

	public ImageDataDisplayWidget.BufferUpdateFlags Update(ImageData imageData)
	{
		State.IsNotDisposed(this, IsDisposed);
		// Null or empty frames only reset ImageSize; the existing buffer is kept for the next
		// nonempty frame.
		if (imageData == null || imageData.Width <= 0 || imageData.Height <= 0)
		{
			Clear(0, 0);
			return ImageDataDisplayWidget.BufferUpdateFlags.None;
		}
		ImageSize = new Size(imageData.Width, imageData.Height);
		ImageData targetImageData = Allocate(imageData);
		// Converts from the caller's format into the buffer's format chosen by PickTargetFormat.
		ColorSpaceConverter.Convert(imageData, targetImageData);
		return ImageDataDisplayWidget.BufferUpdateFlags.None;
	}

	public ImageDataDisplayWidget.BufferUpdateFlags Update(IReadOnlyReference<ImageData> imageData)
	{
		return Update(imageData.Value);
	}

	public ImageDataDisplayWidget.BufferUpdateFlags Clear(int width, int height)
	{
		// Only the reported size is reset; the buffer and its memory stay allocated.
		ImageSize = Size.Empty;
		return ImageDataDisplayWidget.BufferUpdateFlags.None;
	}

	private void RenderImage(IntPtr hdc, Rectangle srcRect, Rectangle destRect)
	{
		// Equal sizes take a plain BitBlt; otherwise StretchBlt scales using the mode Render set
		// on the DC.
		if (srcRect.Width == destRect.Width && srcRect.Height == destRect.Height)
		{
			Gdi32.BitBlt(hdc, destRect.X, destRect.Y, destRect.Width, destRect.Height, _hdc, srcRect.X, srcRect.Y, RasterOperation.SRCCOPY);
		}
		else
		{
			Gdi32.StretchBlt(hdc, destRect.X, destRect.Y, destRect.Width, destRect.Height, _hdc, srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height, RasterOperation.SRCCOPY);
		}
	}

	private void Fill(IntPtr hdc, Rectangle bounds, ImageDataDisplayWidget.RenderOptions options)
	{
		// RECT takes the right and bottom edges, not the width and height.
		RECT lpRect = new RECT(bounds.X, bounds.Y, bounds.Right, bounds.Bottom);
		IntPtr hbrush = _sharedResources.BackgroundBrush.GetHandle(options.BackColor);
		User32.FillRect(hdc, ref lpRect, hbrush);
	}

	/// <summary>
	/// Fills the strips of bounds above and below the image, with target given relative to bounds.
	/// For bounds (10, 10, 100, 100) and a target at Y 20 with height 60, the bars run from y 10 to
	/// 30 and from 90 to 110; an empty strip is skipped.
	/// </summary>
	private void PaintHorizontalBars(IntPtr hdc, Rectangle target, Rectangle bounds, ImageDataDisplayWidget.RenderOptions options)
	{
		IntPtr hbrush = _sharedResources.BackgroundBrush.GetHandle(options.BackColor);
		RECT lpRect = new RECT(bounds.X, bounds.Y, bounds.Right, bounds.Y + target.Y);
		if (lpRect.Bottom > lpRect.Top)
		{
			User32.FillRect(hdc, ref lpRect, hbrush);
		}
		RECT lpRect2 = new RECT(bounds.X, bounds.Y + target.Bottom, bounds.Right, bounds.Bottom);
		if (lpRect2.Bottom > lpRect2.Top)
		{
			User32.FillRect(hdc, ref lpRect2, hbrush);
		}
	}

	/// <summary>
	/// Fills the strips left and right of the image, covering only the image's own rows, since the
	/// horizontal bars already cover the rows above and below.
	/// </summary>
	private void PaintVerticalBars(IntPtr hdc, Rectangle target, Rectangle bounds, ImageDataDisplayWidget.RenderOptions options)
	{
		IntPtr hbrush = _sharedResources.BackgroundBrush.GetHandle(options.BackColor);
		RECT lpRect = new RECT(bounds.X, bounds.Y + target.Y, bounds.X + target.X, bounds.Y + target.Bottom);
		if (lpRect.Right > lpRect.Left)
		{
			User32.FillRect(hdc, ref lpRect, hbrush);
		}
		RECT lpRect2 = new RECT(bounds.X + target.Right, bounds.Y + target.Y, bounds.Right, bounds.Y + target.Bottom);
		if (lpRect2.Right > lpRect2.Left)
		{
			User32.FillRect(hdc, ref lpRect2, hbrush);
		}
	}

	public void Render(Rectangle source, Rectangle target, Rectangle bounds, Rectangle clipRectangle, ImageDataDisplayWidget.RenderOptions options)
	{
		State.IsNotDisposed(this, IsDisposed);
		Graphics graphics = _context.Graphics;
		if (graphics == null)
		{
			return;
		}
		if (DpiSystemInformation.IsMono)
		{
			RenderGdiPlus(graphics, source, target, bounds, clipRectangle, options);
			return;
		}
		// The HDC is released in the outer finally, even on the early returns, before the Graphics
		// is used again.
		IntPtr hdc = graphics.GetHdc();
		try
		{
			// An empty source fills just the clip rectangle with the background and draws no
			// image.
			if (source.Width <= 0 || source.Height <= 0)
			{
				Fill(hdc, clipRectangle, options);
				return;
			}
			if (target.Height < bounds.Height)
			{
				PaintHorizontalBars(hdc, target, bounds, options);
			}
			if (target.Width < bounds.Width)
			{
				PaintVerticalBars(hdc, target, bounds, options);
			}
			// target is moved from bounds-relative to device coordinates before clipping and
			// blitting.
			target.X += bounds.X;
			target.Y += bounds.Y;
			Rectangle clip = Rectangle.Intersect(clipRectangle, target);
			// No part of the image lies in the clip rectangle, so the blit is skipped; the bars
			// are already painted.
			if (clip.Width <= 0 || clip.Height <= 0)
			{
				return;
			}
			// HALFTONE is used only when smoothing is asked for and the image is scaled; 1:1
			// copies and unsmoothed scaling use COLORONCOLOR.
			StretchBltMode stretchBltMode = ((options.Smooth && (source.Width != target.Width || source.Height != target.Height)) ? StretchBltMode.HALFTONE : StretchBltMode.COLORONCOLOR);
			StretchBltMode langOldStretchBltMode = Gdi32.SetStretchBltMode(hdc, stretchBltMode);
			try
			{
				RenderImage(hdc, source, target);
			}
			finally
			{
				// The DC's previous stretch mode is put back only when the mode was actually
				// changed.
				if (langOldStretchBltMode != stretchBltMode)
				{
					Gdi32.SetStretchBltMode(hdc, langOldStretchBltMode);
				}
			}
		}
		finally
		{
			graphics.ReleaseHdc(hdc);
		}
	}

	/// <summary>
	/// Mono's path: the same background and image as the GDI path, drawn through GDI+. The
	/// background goes under the whole image too, as the smoothed edges blend with what is under
	/// them.
	/// </summary>
	private void RenderGdiPlus(Graphics graphics, Rectangle source, Rectangle target, Rectangle bounds, Rectangle clipRectangle, ImageDataDisplayWidget.RenderOptions options)
	{
		using (SolidBrush brush = new SolidBrush(options.BackColor))
		{
			// With an empty source only the clip rectangle is filled, as on the GDI path;
			// otherwise the whole bounds is filled under the image.
			graphics.FillRectangle(brush, source.Width <= 0 || source.Height <= 0 ? clipRectangle : bounds);
		}
		if (source.Width <= 0 || source.Height <= 0)
		{
			return;
		}
		target.Offset(bounds.Location);
		// libgdiplus ignores InterpolationMode when DrawImage is given a source rectangle, so the
		// bitmap is made over the source rectangle alone.
		IntPtr scan0 = _imageData.Scan0 + source.Y * _imageData.Stride + source.X * _imageData.Format.Bpp / 8;
		// scan0 points at the source rectangle's first pixel. For a source at (2, 1) in a BGRX32
		// buffer with stride 16, that is 1·16 + 2·32/8 = 24 bytes in. The Bitmap shares that
		// memory and keeps the full stride, so it spans only the source rectangle.
		using (Bitmap bitmap = new Bitmap(source.Width, source.Height, _imageData.Stride, _imageData.Format.ToGDIPixelFormat(), scan0))
		{
			// Y8 data is given the pixel format's default palette before drawing.
			if (_imageData.Format == ImageDataFormat.Y8)
			{
				bitmap.Palette = bitmap.PixelFormat.GetDefaultPalette();
			}
			// InterpolationMode is changed only between Save and Restore, so the caller's Graphics
			// keeps its own mode afterwards.
			var state = graphics.Save();
			graphics.InterpolationMode = options.Smooth && source.Size != target.Size ? InterpolationMode.HighQualityBilinear : InterpolationMode.NearestNeighbor;
			graphics.DrawImage(bitmap, target);
			graphics.Restore(state);
		}
	}

	public bool IsDisposed { get; private set; }

	public void Dispose()
	{
		// A second call does nothing. The DIB is unselected and deleted before the DC itself is
		// deleted.
		if (!IsDisposed)
		{
			if (_dib != IntPtr.Zero)
			{
				Gdi32.SelectObject(_hdc, _oldBitmap);
				Gdi32.DeleteObject(_dib);
				_dib = IntPtr.Zero;
			}
			if (_hdc != IntPtr.Zero)
			{
				Gdi32.DeleteDC(_hdc);
				_hdc = IntPtr.Zero;
			}
			// Update and Render check IsDisposed first, so later calls are refused rather than
			// touching freed handles.
			_imageData?.Dispose();
			IsDisposed = true;
		}
	}
}
