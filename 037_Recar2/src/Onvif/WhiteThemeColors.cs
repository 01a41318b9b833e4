/*
 * Supplies the light palette read by ToolbarButtonRenderer and ToolbarWidget. It holds a border, a
 * highlight and two gradient ends for each of the idle, mouse-over and pressed button states. Each
 * read builds a fresh Color.
 */
using System.Drawing;

namespace Recar2.Onvif
{
	public static class WhiteThemeColors
	{
		public static Color ButtonBorder => Color.FromArgb(0xB5, 0xB5, 0xB5);
		public static Color ButtonBorderHightLight => Color.FromArgb(0xD3, 0xD3, 0xD3);
		public static Color ButtonBackground => Color.FromArgb(0xE1, 0xE1, 0xE1);
		public static Color ButtonBackground2 => Color.FromArgb(0xDC, 0xDC, 0xDC);

		public static Color ButtonBorderMouseOver => Color.FromArgb(0x0B, 0x7E, 0xD9);
		public static Color ButtonBorderMouseOverHightLight => Color.FromArgb(0x1F, 0x9C, 0xF7);
		public static Color ButtonBackgroundMouseOver => Color.FromArgb(0xE5, 0xF1, 0xFB);
		public static Color ButtonBackgroundMouseOver2 => Color.FromArgb(0xDE, 0xEA, 0xF4);

		public static Color ButtonBorderPressed => Color.FromArgb(0x2A, 0x72, 0xAC);
		public static Color ButtonBorderPressedHightLight => Color.FromArgb(0x52, 0x9A, 0xD4);
		public static Color ButtonBackgroundPressed => Color.FromArgb(0xCC, 0xE4, 0xF7);
		public static Color ButtonBackgroundPressed2 => Color.FromArgb(0xC8, 0xE0, 0xF3);

		/// <summary>
		/// Text and background follow SystemColors, so they track the current system colors. Both
		/// background ends are the same color, which makes the toolbar gradient a flat fill.
		/// </summary>
		public static Color ForeColor => SystemColors.ControlText;
		public static Color ButtonForeColor => SystemColors.ControlText;
		public static Color BackgroundColor => SystemColors.Control;
		public static Color BackgroundColor2 => SystemColors.Control;
	}
}
