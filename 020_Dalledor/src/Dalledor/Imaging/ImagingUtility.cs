using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Dalledor.Imaging.GdiPlus;
using Dalledor.Primitives;
using Rectangle = System.Drawing.Rectangle;

namespace Dalledor.Imaging
{
	internal static partial class ImagingUtility
	{
		/// <summary>
		/// The bitmap is copied from its point (x, y) to the top-left corner of the target, at the
		/// bitmap's width and height.
		/// </summary>
		public static void DrawBitmap(Graphics graphics, Bitmap bitmap, int x, int y)
		{
			// Under mono gdi32 is libgdiplus, which has no CreateCompatibleDC or BitBlt.
			if (Dalledor.Widgets.DpiSystemInformation.IsMono)
			{
				graphics.DrawImage(bitmap, new Rectangle(0, 0, bitmap.Width, bitmap.Height), new Rectangle(x, y, bitmap.Width, bitmap.Height), GraphicsUnit.Pixel);
				return;
			}

			IntPtr hdc = IntPtr.Zero;
			IntPtr hdcMem = IntPtr.Zero;
			IntPtr handleNew = IntPtr.Zero;
			IntPtr hBitmap = IntPtr.Zero;
			try
			{
				hdc = graphics.GetHdc();
				hdcMem = Native.Gdi32.CreateCompatibleDC(hdc);

				// The handle SelectObject returns is the DC's previous object and is put back in
				// the finally before the memory DC and then the GDI bitmap are deleted.
				hBitmap = bitmap.GetHbitmap();
				handleNew = Native.Gdi32.SelectObject(hdcMem, hBitmap);

				Native.Gdi32.BitBlt(hdc, 0, 0, bitmap.Width, bitmap.Height, hdcMem, x, y,
					Native.RasterOperation.SRCCOPY);
			}
			finally
			{
				if (handleNew != IntPtr.Zero)
					Native.Gdi32.SelectObject(hdcMem, handleNew);

				if (hdcMem != IntPtr.Zero)
					Native.Gdi32.DeleteDC(hdcMem);

				if (hBitmap != IntPtr.Zero)
					Native.Gdi32.DeleteObject(hBitmap);

				if (hdc != IntPtr.Zero)
					graphics.ReleaseHdc(hdc);
			}

			// основной объект не должен быть сборщиком закрыт (если это окно формы),
			// так как произойдет ошибка вывода SRCCOPY и закроется процесс на 
			// Win2000 или выше
			GC.KeepAlive(graphics);
		}

		/// <summary>
		/// Отрисовывает матрицу целиком или фрагмент до DC контекста GDI.
		/// </summary>
		/// <param name="graphics">Графический контекст.</param>
		/// <param name="matrix">Матрица-источник для отрисовки.</param>
		/// <param name="srcRect">Фрагмент матрицы, который будет отрисован на контекст.</param>
		/// <param name="destRect">Конечный прямоугольник контекста, в который будет вписан фрагмент <paramref name="srcRect"/>.</param>
		/// <param name="smooth">Указывает на необходимость сглаживания растянутого изображения (если масштабирование есть).</param>
		public static unsafe void DrawMatrix(Graphics graphics, Matrix matrix, Rectangle srcRect, Rectangle destRect, bool smooth)
		{
			if (Dalledor.Widgets.DpiSystemInformation.IsMono)
			{
				DrawMatrixGdiPlus(graphics, matrix, srcRect, destRect, smooth);
				return;
			}

			int scrMatrixWidth = matrix.Width;
			int scrMatrixHeight = matrix.Height;
			int matrixStride = matrix.Stride;
			// Rounds the stride up to a multiple of 4 bytes, which is the row alignment a DIB
			// needs; e.g. 641 becomes 644 and 640 stays 640.
			matrixStride += (4 - matrixStride % 4) % 4;

			IntPtr hdc = graphics.GetHdc();
			try
			{
				Native.StretchBltMode smode = smooth ? Native.StretchBltMode.HALFTONE : Native.StretchBltMode.COLORONCOLOR;
				Native.Gdi32.SetStretchBltMode(hdc, smode);

				// Taken only when the rows are already 4-byte aligned with no padding, so the
				// matrix rows can go to StretchDIBits directly with no copy.
				if (matrixStride == scrMatrixWidth)
				{
					// используем западдинг битмапа
					Native.BITMAPINFO256 bitmapInfo = new Native.BITMAPINFO256
					{
						bmiHeader = new Native.BITMAPINFOHEADER
						{
							biSize = (uint)Marshal.SizeOf(typeof(Native.BITMAPINFOHEADER)), //sizeof(BITMAPINFOHEADER)
							biPlanes = 1,         // 1
							biBitCount = 8,
							biHeight = -srcRect.Height,
							biWidth = scrMatrixWidth,
							biSizeImage = (uint)(matrixStride * srcRect.Height),
							biClrImportant = 0,
							biClrUsed = 256,
							biCompression = Native.DibCompression.RGB,
							biXPelsPerMeter = 0,
							biYPelsPerMeter = 0
						}
					};

					// копируем в битмап заранее созданную таблицу цветов примерно как в wingdi.h для GetStockObject(DEFAULT_PALETTE)
					Marshal.Copy(_palette, 0, new IntPtr(bitmapInfo.bmiColors), _palette.Length);

					unsafe
					{
						fixed (byte* pMatrixData = matrix.Data)
						{
							// The data pointer starts at row srcRect.Y, so the source Y passed
							// here is 0 and only the X offset is passed to GDI.
							Native.Gdi32.StretchDIBits(hdc, destRect.X, destRect.Y, destRect.Width, destRect.Height,
								srcRect.X, 0, srcRect.Width, srcRect.Height,
								pMatrixData + scrMatrixWidth * srcRect.Y, ref bitmapInfo, Native.DibUsage.DIB_RGB_COLORS, Native.RasterOperation.SRCCOPY);
						}
					}
				}
				else
				{
					// используем заоддинг битмапа
					int srcRectWidthStride = srcRect.Width;
					// The sub-rectangle is copied into a tightly padded buffer, e.g. 101 px wide
					// gives 104-byte rows.
					srcRectWidthStride += (4 - srcRectWidthStride % 4) % 4;
					Native.BITMAPINFO256 bitmapInfo = new Native.BITMAPINFO256
					{
						bmiHeader = new Native.BITMAPINFOHEADER
						{
							biSize = (uint)Marshal.SizeOf(typeof(Native.BITMAPINFOHEADER)), //sizeof(BITMAPINFOHEADER)
							biPlanes = 1,         // 1
							biBitCount = 8,
							biHeight = -srcRect.Height,
							biWidth = srcRect.Width,
							biSizeImage = (uint)(srcRectWidthStride * srcRect.Height),
							biClrImportant = 0,
							biClrUsed = 256,
							biCompression = Native.DibCompression.RGB,
							biXPelsPerMeter = 0,
							biYPelsPerMeter = 0
						}
					};

					// заранее создаем буфер, чтобы не было лишних выделений памяти
					byte[] data = new byte[srcRectWidthStride * srcRect.Height];

					// копируем в битмап заранее созданную таблицу цветов примерно как в wingdi.h для GetStockObject(DEFAULT_PALETTE)
					Marshal.Copy(_palette, 0, new IntPtr(bitmapInfo.bmiColors), _palette.Length);

					unsafe
					{
						fixed (byte* pMatrixData = matrix.Data)
						{
							fixed (byte* pData = data)
							{
								// Copies srcRect.Height rows of srcRect.Width bytes from the
								// matrix, read at its width, into rows of srcRectWidthStride bytes
								// in the buffer.
								ColorSpaceConverter.Y8_to_Y8(pMatrixData + srcRect.X + srcRect.Y * scrMatrixWidth, scrMatrixWidth,
									pData, srcRectWidthStride, srcRect.Width, srcRect.Height);
								Native.Gdi32.StretchDIBits(hdc, destRect.X, destRect.Y, destRect.Width, destRect.Height,
									0, 0, srcRect.Width, srcRect.Height,
									pData, ref bitmapInfo, Native.DibUsage.DIB_RGB_COLORS, Native.RasterOperation.SRCCOPY);
							}
						}
					}
				}
			}
			finally
			{
				graphics.ReleaseHdc(hdc);
			}
		}

		/// <summary>
		/// Отрисовывает матрицу цветов целиком или фрагмент до DC контекста GDI.
		/// </summary>
		/// <param name="graphics">Графический контекст.</param>
		/// <param name="matrix">Матрица-источник для отрисовки.</param>
		/// <param name="srcRect">Фрагмент матрицы, который будет отрисован на контекст.</param>
		/// <param name="destRect">Конечный прямоугольник контекста, в который будет вписан фрагмент <paramref name="srcRect"/>.</param>
		/// <param name="smooth">Указывает на необходимость сглаживания растянутого изображения (если масштабирование есть).</param>
		public static unsafe void DrawMatrix(Graphics graphics, ColorMatrix matrix, Rectangle srcRect, Rectangle destRect, bool smooth)
		{
			if (Dalledor.Widgets.DpiSystemInformation.IsMono)
			{
				DrawMatrixGdiPlus(graphics, matrix, srcRect, destRect, smooth);
				return;
			}

			int scrMatrixWidth = matrix.Width;
			int scrMatrixHeight = matrix.Height;
			int matrixStride = matrix.Stride;
			matrixStride += (4 - matrixStride % 4) % 4;

			IntPtr hdc = graphics.GetHdc();
			try
			{
				Native.StretchBltMode smode = smooth ? Native.StretchBltMode.HALFTONE : Native.StretchBltMode.COLORONCOLOR;
				Native.Gdi32.SetStretchBltMode(hdc, smode);

				// Here the branch is chosen by the matrix's own stride being a multiple of 4,
				// unlike the 8-bit overload, which compares it with the width.
				if (matrixStride == matrix.Stride)
				{
					Native.BITMAPINFOHEADER bitmapInfo = new Native.BITMAPINFOHEADER
					{
						biSize = (uint)Marshal.SizeOf(typeof(Native.BITMAPINFOHEADER)), //sizeof(BITMAPINFOHEADER)
						biPlanes = 1,         // 1
						biBitCount = 24,
						biClrImportant = 0,
						biClrUsed = 0,
						biCompression = Native.DibCompression.RGB,
						biHeight = -srcRect.Height,
						biWidth = scrMatrixWidth,
						biSizeImage = (uint)(matrixStride * srcRect.Height),
						biXPelsPerMeter = 0,
						biYPelsPerMeter = 0
					};

					unsafe
					{
						fixed (Color24* pMatrixData = matrix.Data)
						{
							Native.Gdi32.StretchDIBits(hdc, destRect.X, destRect.Y, destRect.Width, destRect.Height,
								srcRect.X, 0, srcRect.Width, srcRect.Height,
								(byte*)pMatrixData + matrix.Stride * srcRect.Y, ref bitmapInfo, Native.DibUsage.DIB_RGB_COLORS, Native.RasterOperation.SRCCOPY);
						}
					}
				}
				else
				{
					// Three bytes per pixel; e.g. 10 px gives 30 bytes, rounded up to 32.
					int srcRectWidthStride = srcRect.Width * sizeof(Color24);
					srcRectWidthStride += (4 - srcRectWidthStride % 4) % 4;
					Native.BITMAPINFOHEADER bitmapInfo = new Native.BITMAPINFOHEADER
					{
						biSize = (uint)Marshal.SizeOf(typeof(Native.BITMAPINFOHEADER)), //sizeof(BITMAPINFOHEADER)
						biPlanes = 1,         // 1
						biBitCount = 24,
						biClrImportant = 0, biClrUsed = 0,
						biCompression = Native.DibCompression.RGB,
						biHeight = -srcRect.Height,
						biWidth = srcRect.Width,
						biSizeImage = (uint)(srcRectWidthStride * srcRect.Height),
						biXPelsPerMeter = 0,
						biYPelsPerMeter = 0
					};

					unsafe
					{
						// Unmanaged memory is used because the converter writes to an IntPtr; a
						// zero result skips drawing this frame.
						IntPtr data = Marshal.AllocHGlobal(srcRectWidthStride * srcRect.Height);
						if (data != IntPtr.Zero)
						{
							try
							{
								// The converter turns the matrix's own data format into packed
								// BGR24, the byte order a 24-bit DIB uses.
								var convert = ColorSpaceConverter.GetConverter<IToPackedColorConverter>(matrix.DataFormat,
								ImageDataFormat.BGR24);
								var srcRectEx = new Primitives.Rectangle(srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height);
								convert.ConvertFromMatrix(matrix, srcRectEx, data, srcRectWidthStride);

								Native.Gdi32.StretchDIBits(hdc, destRect.X, destRect.Y, destRect.Width, destRect.Height,
									0, 0, srcRect.Width, srcRect.Height,
									(byte*)data.ToPointer(), ref bitmapInfo, Native.DibUsage.DIB_RGB_COLORS, Native.RasterOperation.SRCCOPY);
							}
							finally
							{
								Marshal.FreeHGlobal(data);
							}
						}
					}
				}
			}
			finally
			{
				graphics.ReleaseHdc(hdc);
			}
		}

		/// <summary>
		/// Under mono gdi32 is libgdiplus, which has no SetStretchBltMode or StretchDIBits: the
		/// fragment is drawn through GDI+ from a bitmap of it, with the modes the GDI+ renderer uses.
		/// </summary>
		internal static void DrawMatrixGdiPlus(Graphics graphics, IImageMatrix matrix, Rectangle srcRect, Rectangle destRect, bool smooth)
		{
			using (Bitmap bitmap = matrix.TryCreateBitmap(srcRect))
			{
				if (bitmap == null)
					return;

				InterpolationMode interpolationMode = graphics.InterpolationMode;
				PixelOffsetMode pixelOffsetMode = graphics.PixelOffsetMode;
				graphics.InterpolationMode = smooth ? InterpolationMode.Bilinear : InterpolationMode.NearestNeighbor;
				graphics.PixelOffsetMode = PixelOffsetMode.Half;
				graphics.DrawImage(bitmap, destRect);
				graphics.InterpolationMode = interpolationMode;
				graphics.PixelOffsetMode = pixelOffsetMode;
			}
		}
	}
}
