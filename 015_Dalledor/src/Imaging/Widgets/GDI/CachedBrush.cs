/*
 * Keeps one GDI brush handle for a solid color and reuses it until a different color is asked for.
 * Black, gray and white map to stock brushes, and any other color gets a created solid brush. Only
 * created brushes are deleted, either on a color change or in Dispose.
 */
using System;
using System.Drawing;
using Native;

namespace Dalledor.Imaging.Widgets.GDI;
internal sealed class CachedBrush : IDisposable
{
	private Color _color;

	private IntPtr _handle;

	private bool _ownsBrush;

	private static bool HasStockBrush(Color color, out StockObject stockObject)
	{
		if (color == Color.Black)
		{
			stockObject = StockObject.BLACK_BRUSH;
			return true;
		}
		if (color == Color.Gray)
		{
			stockObject = StockObject.GRAY_BRUSH;
			return true;
		}
		if (color == Color.White)
		{
			stockObject = StockObject.WHITE_BRUSH;
			return true;
		}
		stockObject = StockObject.NULL_BRUSH;
		return false;
	}

	public IntPtr GetHandle(Color color)
	{
		// The check uses Color equality, so a color built from the same ARGB values as Color.Black
		// does not match it and gets a created brush.
		if (color != _color || _handle == IntPtr.Zero)
		{
			if (_handle != IntPtr.Zero)
			{
				if (_ownsBrush)
				{
					Gdi32.DeleteObject(_handle);
				}
				_handle = IntPtr.Zero;
			}
			if (HasStockBrush(color, out var stockObject))
			{
				_handle = Gdi32.GetStockObject(stockObject);
				_ownsBrush = false;
			}
			else
			{
				_handle = Gdi32.CreateSolidBrush(Macro.RGB(color.R, color.G, color.B));
				_ownsBrush = true;
			}
			_color = color;
		}
		return _handle;
	}

	public void Dispose()
	{
		if (_handle != IntPtr.Zero)
		{
			if (_ownsBrush)
			{
				Gdi32.DeleteObject(_handle);
			}
			_handle = IntPtr.Zero;
		}
	}
}
