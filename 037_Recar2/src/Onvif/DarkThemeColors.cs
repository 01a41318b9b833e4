/*
 * Supplies a dark palette for toolbar buttons and backgrounds. It has idle, mouse-over and pressed
 * sets, each with a border, a highlight line and two gradient ends, plus text and background
 * colors. Every property is expression-bodied, so each read builds a fresh opaque Color from its
 * three components.
 */
using System.Drawing;

namespace Recar2.Onvif
{
	public static class DarkThemeColors
	{
		/// <summary>
		/// Red, green and blue are equal in every entry here, so all colors are neutral grays that
		/// differ only in brightness.
		/// </summary>
		public static Color ButtonBorder => Color.FromArgb(0x09, 0x09, 0x09);
		public static Color ButtonBorderHightLight => Color.FromArgb(0x55, 0x55, 0x57);
		public static Color ButtonBackground => Color.FromArgb(0x36, 0x36, 0x38);
		public static Color ButtonBackground2 => Color.FromArgb(0x2F, 0x2F, 0x2F);

		public static Color ButtonBorderMouseOver => Color.FromArgb(0x09, 0x09, 0x09);
		public static Color ButtonBorderMouseOverHightLight => Color.FromArgb(0x55, 0x55, 0x57);
		public static Color ButtonBackgroundMouseOver => Color.FromArgb(0x4A, 0x4A, 0x4C);
		public static Color ButtonBackgroundMouseOver2 => Color.FromArgb(0x39, 0x39, 0x39);

		public static Color ButtonBorderPressed => Color.FromArgb(0x09, 0x09, 0x09);
		public static Color ButtonBorderPressedHightLight => Color.FromArgb(0x32, 0x32, 0x32);
		public static Color ButtonBackgroundPressed => Color.FromArgb(0x18, 0x18, 0x18);
		public static Color ButtonBackgroundPressed2 => Color.FromArgb(0x11, 0x11, 0x11);

		public static Color ForeColor => Color.FromArgb(0xC8, 0xC8, 0xC8);
		public static Color ButtonForeColor => Color.FromArgb(0xE6, 0xE6, 0xE6);
		public static Color BackgroundColor => Color.FromArgb(0x2B, 0x2B, 0x2B);
		public static Color BackgroundColor2 => Color.FromArgb(0x18, 0x18, 0x18);
	}
}
