using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Dalledor.GdiPlus;

#pragma warning disable CA1416

public static class Gdi
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Native.StockObject GetStockBrush(Color color)
	{
		// Color equality also compares known-color identity, so white from Color.FromArgb misses
		// here and gets a created brush instead.
		if (color == Color.White)
		{
			return Native.StockObject.WHITE_BRUSH;
		}

		if (color == Color.Black)
		{
			return Native.StockObject.BLACK_BRUSH;
		}

		return Native.StockObject.NULL_BRUSH;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	internal static Native.StockObject GetStockPen(Color color)
	{
		if (color == Color.White)
		{
			return Native.StockObject.WHITE_PEN;
		}

		if (color == Color.Black)
		{
			return Native.StockObject.BLACK_PEN;
		}

		return Native.StockObject.NULL_PEN;
	}

	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	static void FillRectangleCore(nint hdc, nint brush, Rectangle bounds)
	{
		Native.Gdi32.SelectObject(hdc, brush);
		Native.Gdi32.SelectObject(hdc, Native.Gdi32.GetStockObject(Native.StockObject.NULL_PEN));
		// With the null pen, GDI Rectangle fills one pixel less in width and height, so Right + 1
		// and Bottom + 1 cover exactly bounds: X=0, Width=10 passes 11 and fills pixels 0 to 9.
		Native.Gdi32.Rectangle(hdc, bounds.X, bounds.Y, bounds.Right + 1, bounds.Bottom + 1);
	}

	public static void FillRectangle(nint hdc, Color color, Rectangle bounds)
	{
		Native.StockObject stockObject = GetStockBrush(color);
		if (stockObject != Native.StockObject.NULL_BRUSH)
		{
			FillRectangleCore(hdc, Native.Gdi32.GetStockObject(stockObject), bounds);
		}
		else
		{
			nint brush = Native.Gdi32.CreateSolidBrush(Native.Macro.RGB(color.R, color.G, color.B));
			nint oldBrush = Native.Gdi32.SelectObject(hdc, brush);
			try
			{
				FillRectangleCore(hdc, brush, bounds);
			}
			finally
			{
				// Only the created brush is deleted, even if drawing throws; stock objects are
				// never deleted here. It is deselected first, as a selected object cannot be deleted.
				Native.Gdi32.SelectObject(hdc, oldBrush);
				Native.Gdi32.DeleteObject(brush);
			}
		}
	}

	/// <summary>
	/// Fills the rectangle with one colour and draws its one-pixel border in another. Stock brushes
	/// and pens are used where the colour has one; any other is created for the call and deleted.
	/// </summary>
	public static void FillRectangle(nint hdc, Color color, Color borderColor, Rectangle bounds)
	{
		Native.StockObject stockBrush = GetStockBrush(color);
		Native.StockObject stockPen = GetStockPen(borderColor);
		nint brush = stockBrush != Native.StockObject.NULL_BRUSH
			? Native.Gdi32.GetStockObject(stockBrush)
			: Native.Gdi32.CreateSolidBrush(Native.Macro.RGB(color.R, color.G, color.B));
		nint pen = stockPen != Native.StockObject.NULL_PEN
			? Native.Gdi32.GetStockObject(stockPen)
			: Native.Gdi32.CreatePen(Native.Gdi32.PS_SOLID, 1, Native.Macro.RGB(borderColor.R, borderColor.G, borderColor.B));
		nint oldBrush = Native.Gdi32.SelectObject(hdc, brush);
		nint oldPen = Native.Gdi32.SelectObject(hdc, pen);
		try
		{
			Native.Gdi32.Rectangle(hdc, bounds.X, bounds.Y, bounds.Right, bounds.Bottom);
		}
		finally
		{
			Native.Gdi32.SelectObject(hdc, oldBrush);
			Native.Gdi32.SelectObject(hdc, oldPen);
			if (stockBrush == Native.StockObject.NULL_BRUSH) Native.Gdi32.DeleteObject(brush);
			if (stockPen == Native.StockObject.NULL_PEN) Native.Gdi32.DeleteObject(pen);
		}
	}

	/// <summary>
	/// Draws a one-pixel line from (x1, y1) up to, but not including, (x2, y2).
	/// </summary>
	public static void Line(nint hdc, Color color, int x1, int y1, int x2, int y2)
	{
		Native.StockObject stockPen = GetStockPen(color);
		nint pen = stockPen != Native.StockObject.NULL_PEN
			? Native.Gdi32.GetStockObject(stockPen)
			: Native.Gdi32.CreatePen(Native.Gdi32.PS_SOLID, 1, Native.Macro.RGB(color.R, color.G, color.B));
		nint oldPen = Native.Gdi32.SelectObject(hdc, pen);
		try
		{
			Native.Gdi32.MoveToEx(hdc, x1, y1, IntPtr.Zero);
			Native.Gdi32.LineTo(hdc, x2, y2);
		}
		finally
		{
			Native.Gdi32.SelectObject(hdc, oldPen);
			if (stockPen == Native.StockObject.NULL_PEN) Native.Gdi32.DeleteObject(pen);
		}
	}
}
