using System.Drawing;
using System.Windows.Forms;

using Dalledor.Widgets;

namespace Recar2.Onvif
{
	/// <summary>
	/// Camera hostname widget.
	/// </summary>
	internal class CameraHostNameWidget : Widget
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		public CameraHostNameWidget()
			: base(WidgetFlags.None)
		{ }

		/// <summary>
		/// Hostname text.
		/// </summary>
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				if (_text != value)
				{
					_text = value;
					// Only a real change repaints, so assigning the same text every update costs
					// no redraw.
					Invalidate();	// Update if changed.
				}
			}
		}

		#region Widget

		/// <inheritdoc/>
		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			// Other render contexts (such as OpenGL) draw nothing here; the widget only paints
			// under GDI+.
			if (context is GdiPlusRenderContext gdi)
				RenderGdiPlus(gdi.Graphics, location, clipRectangle);
		}

		#endregion

		#region WinForms

		/// <summary>
		/// GdiPlus render pipeline.
		/// </summary>
		/// <param name="graphics"></param>
		/// <param name="location"></param>
		/// <param name="clipRectangle"></param>
		/// <remarks>
		/// This render method is the most effective method to use with Windows-based applications
		/// because the Windows operating system uses the GDI+ API for its drawing routines.
		/// </remarks>
		private void RenderGdiPlus(System.Drawing.Graphics graphics, System.Drawing.Point location, System.Drawing.Rectangle clipRectangle)
		{
			// Draw overrlay
			using (var overlayBrush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(150, 0, 0, 0)))
			{
				// The overlay fills the whole clip rectangle, not the text bounds, so any
				// repainted area is darkened at alpha 150 of 255.
				graphics.FillRectangle(overlayBrush, clipRectangle);
			}

			// Draw text
			if (!string.IsNullOrWhiteSpace(Text))
			{
				Rectangle rectangle = new Rectangle(location, Size);

				// EndEllipsis truncates long host plus display names with "..." instead of
				// wrapping within the fixed strip height.
				TextRenderer.DrawText(
					graphics,
					Text,
					SystemFonts.MessageBoxFont,
					rectangle,
					Color.White,
					TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter
				);
			}
		}

		#endregion

		private string _text;
	}
}
