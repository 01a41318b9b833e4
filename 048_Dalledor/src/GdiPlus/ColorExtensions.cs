/*
 * Passes a Color's red, green and blue to Native.Macro.RGB and returns the result; the alpha
 * channel is not passed on.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Dalledor.GdiPlus;

#pragma warning disable CA1416

public static class ColorExtensions
{
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static uint ToNative(this Color color)
	{
		return Native.Macro.RGB(color.R, color.G, color.B);
	}
}
