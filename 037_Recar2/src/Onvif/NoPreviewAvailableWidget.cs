/*
 * Fills the widget with opaque dark gray and draws a broken gray circle with a localized
 * no-preview message centred on it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Widgets;

namespace Recar2.Onvif
{
	internal class NoPreviewAvailableWidget : Widget
	{
		public NoPreviewAvailableWidget()
			: base(WidgetFlags.None)
		{
		}

		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(nameof(NoPreviewAvailableWidget));

		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			if (context is GdiPlusRenderContext gdiPlusContext)
			{
				RenderGdiPlus(gdiPlusContext.Graphics, location, clipRectangle);
			}
		}

		private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
		{
			var bounds = new Rectangle(location, Size);

			using (var bgd = new SolidBrush(Color.FromArgb(255, 50, 50, 50)))
			{
				graphics.FillRectangle(bgd, clipRectangle);
			}

			int cx = bounds.X + bounds.Width / 2;
			int cy = bounds.Y + bounds.Height / 2;

			var smoothingMode = graphics.SmoothingMode;

			graphics.SmoothingMode = SmoothingMode.HighQuality;

			using (Pen pen = new Pen(Color.Gray, 4))
			{
				// Angles run clockwise from the positive x-axis. The first arc covers the upper
				// span from -30 to -150 degrees and the second the lower span from 30 to 150,
				// which leaves 60-degree gaps at the left and right.
				graphics.DrawArc(pen, new Rectangle(cx - 32, cy - 32, 64, 64), -30, -120);
				graphics.DrawArc(pen, new Rectangle(cx - 32, cy - 32, 64, 64), 30, 120);
			}

			// Restoring the previous mode keeps anti-aliasing to the arcs and leaves the caller's
			// Graphics as it was found.
			graphics.SmoothingMode = smoothingMode;

			// The text is centred on the widget's midpoint, the same point as the circle.
			using (var font = new Font(SystemFonts.MessageBoxFont.FontFamily, 12, FontStyle.Bold))
			{
				TextRenderer.DrawText(graphics, Locale.Current.GetString(LocalizationScope.GetFullStringId("NoPreviewAvailable"), "NoPreviewAvailable"),
					font, bounds, Color.Gray, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
			}
		}
	}
}
