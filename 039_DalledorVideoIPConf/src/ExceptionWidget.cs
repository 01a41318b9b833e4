/*
 * A click-to-inspect overlay that stays hidden until an exception is assigned, then paints a
 * translucent black layer, a faint white border and a centred localized capture-failure message.
 * OnRender picks the GDI+ or OpenGL path from the type of the render context, and any other
 * context type draws nothing. The OpenGL path draws its text with a font that is looked up when
 * its resources are allocated and released when they are freed. Clicking opens a modal
 * ExceptionForm for the stored exception.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dalledor.Diagnostics;
using Dalledor.Framework;
using Dalledor.Localization;
using Dalledor.OpenGL;
using Dalledor.Widgets;

namespace Dalledor.Video.IPConf
{
	internal sealed class ExceptionWidget : Widget
	{
		public ExceptionWidget()
			: base(WidgetFlags.None)
		{
			Cursor = Cursors.Hand;
			IsVisible = false;

			// The WidgetResources instance is not kept; only the OpenGL resource holder is stored
			// in a field, so the render path can reach its font.
			_ = new WidgetResources(this, _openGlResources = new OpenGlResources());
		}

		public Exception Exception
		{
			get => _exception;
			// Assigning the same instance does nothing. Any other value shows the widget when it
			// is non-null, hides it when it is null, and requests a repaint.
			set
			{
				if (_exception != value)
				{
					_exception = value;

					IsVisible = value is not null;
					Invalidate();
				}
			}
		}

		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			switch (context)
			{
				case GdiPlusRenderContext gdiPlusRenderContext:
					RenderGdiPlus(gdiPlusRenderContext.Graphics, location, clipRectangle);
					break;
				case OpenGLRenderContext:
					RenderOpenGl(location, clipRectangle);
					break;
			}
		}

		private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
		{
			if (Exception is null)
				return;

			using (var brush = new SolidBrush(Color.FromArgb(200, 0, 0, 0)))
			{
				graphics.FillRectangle(brush, clipRectangle);
			}

			// The outline is shrunk by one pixel because a GDI+ rectangle outline of width W
			// covers W+1 pixels: a 100x50 widget at (0,0) gets a border ending at x 99 and y 49,
			// inside its bounds.
			var rectangle = new Rectangle(location, Size);
			var borderRectangle = rectangle;
			borderRectangle.Width -= 1;
			borderRectangle.Height -= 1;

			using (var pen = new Pen(Color.FromArgb(128, 255, 255, 255)))
			{
				graphics.DrawRectangle(pen, borderRectangle);
			}

			TextRenderer.DrawText(
				graphics, GetLocalizedString("FailedToCaptureStream"),
				SystemFonts.MessageBoxFont, rectangle,
				Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping
			);
		}

		private void RenderOpenGl(Point location, Rectangle clipRectangle)
		{
			Shapes.FillEllipse(clipRectangle, Color.FromArgb(200, 0, 0, 0));

			var rectangle = new Rectangle(location, Size);
			var borderRectangle = rectangle;
			borderRectangle.Width -= 1;
			borderRectangle.Height -= 1;

			Shapes.DrawRectangle(borderRectangle, Color.FromArgb(128, 255, 255, 255));

			// Text is drawn only once the resources are allocated and the lookup produced a font;
			// otherwise the overlay and border show without the message.
			if (_openGlResources.Allocated && _openGlResources.Font is not null)
			{
				_openGlResources.Font.DrawString(
					GetLocalizedString("FailedToCaptureStream"),
					rectangle, Color.White,
					TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping
				);
			}
		}

		protected override void OnClick(EventArgs e)
		{
			if (Exception is null)
				return;

			// The form is modal and disposed once it closes. It is owned by the host control when
			// there is one, and base.OnClick runs only after the dialog returns.
			using (var exceptionForm = new ExceptionForm(Exception))
			{
				if (HostControl is not null)
				{
					exceptionForm.ShowDialog(HostControl);
				}
				else
				{
					exceptionForm.ShowDialog();
				}
			}

			base.OnClick(e);
		}

		private static string GetLocalizedString(string stringId, string fallback = null)
		{
			return
				Locale.Current.GetString(LocalizationScope + stringId, fallback);
		}

		private sealed class OpenGlResources : OpenGLWidgetResourcesBase
		{
			public SpriteFont Font => _fontRef.Value;

			protected override void AllocateCore(OpenGLRenderContext renderContext)
			{
				// The result of the lookup is ignored, so the Allocated and non-null font check in
				// RenderOpenGl is what guards against a missing font.
				renderContext.RenderContext.Resources.TryGetResource("SystemFonts.MessageBoxFont", _fontRef);

				base.AllocateCore(renderContext);
			}

			protected override void FreeCore(OpenGLRenderContext renderContext)
			{
				// Releases the font reference taken in AllocateCore before the base cleanup runs.
				_fontRef.UnreferenceValue();

				base.FreeCore(renderContext);
			}

			private readonly Reference<SpriteFont> _fontRef = new();
		}

		private readonly OpenGlResources _openGlResources;
		private static LocalizationScope LocalizationScope { get; } = new("Video.IPConf.VideoPreviewStepView");
		private Exception _exception;
	}
}
