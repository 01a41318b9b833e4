/*
 * Draws a small FPS readout for either a GDI+ or an OpenGL render context. It subscribes to an
 * FpsCounter: each frame tick advances a frame counter, which moves a two-pixel marker along the
 * top edge, and a value change can schedule a repaint. Repaints requested from other threads are
 * passed to the host control's thread. The OpenGL path holds a sprite font tied to the context it
 * was loaded from and releases it when a different context renders.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.OpenGL;
using Dalledor.Widgets;

namespace Dalledor.Imaging.Widgets
{
	public class FpsWidget : Widget
	{
		private const string FpsLabelText = "FPS:";
		/// <summary>
		/// Cache of formatted values shared by all instances, so each displayed number is formatted
		/// only once.
		/// </summary>
		private static readonly Dictionary<int, string> _fpsValues = new Dictionary<int, string>();

		private FpsCounter _fpsCounter;
		/// <summary>
		/// Volatile because frame ticks may arrive on a thread other than the one that renders.
		/// </summary>
		private volatile int _frameCounter;

		private Font _font;
		private Color _background;
		private Color _foreground;

		private Reference<SpriteFont> _glFont;
		private IWidgetRenderContext _resourcesContext;

		private static string FpsToString(int fps)
		{
			// Values above 99 are shown as 99, which also keeps the cache keys at 99 or below.
			if (fps > 99)
				fps = 99;

			string fpsString;
			if (!_fpsValues.TryGetValue(fps, out fpsString))
			{
				fpsString = fps.ToString(System.Globalization.CultureInfo.InvariantCulture);
				_fpsValues.Add(fps, fpsString);
			}
			return fpsString;
		}

		public FpsWidget()
			: base(WidgetFlags.None)
		{
			_font = DefaultFont;
			_background = DefaultBackground;
			_foreground = DefaultForeground;

			this.Size = DpiConverter.DefaultToCurrent.Rescale(new Size(45, 20));
			this.HandlesMouseEvents = false;
		}

		public Font Font
		{
			get { return _font; }
			set
			{
				Verify.Argument.IsNotNull(value, nameof(value));

				if (_font != value)
				{
					_font = value;
					this.Invalidate();
				}
			}
		}

		public Color Background
		{
			get { return _background; }
			set
			{
				if (_background != value)
				{
					_background = value;
					this.Invalidate();
				}
			}
		}

		public Color Foreground
		{
			get { return _foreground; }
			set
			{
				if (_foreground != value)
				{
					_foreground = value;
					this.Invalidate();
				}
			}
		}

		public FpsCounter FpsCounter
		{
			get { return _fpsCounter; }
			set
			{
				if (_fpsCounter != value)
				{
					// The handlers move from the old counter to the new one, so a detached counter
					// no longer drives this widget.
					if (_fpsCounter != null)
					{
						_fpsCounter.FrameTick -= this.OnFpsCounterFrameTick;
						_fpsCounter.ValueChanged -= this.OnFpsCounterValueChanged;
					}
					_fpsCounter = value;
					if (_fpsCounter != null)
					{
						_fpsCounter.ValueChanged += this.OnFpsCounterValueChanged;
						_fpsCounter.FrameTick += this.OnFpsCounterFrameTick;
					}
				}
			}
		}

		public bool InvalidateOnEachFrame { get; set; }

		private void OnFpsCounterFrameTick(object sender, System.EventArgs e)
		{
			this.Increment();

			if (InvalidateOnEachFrame)
				this.InvalidateSafe();
		}

		private void Increment()
		{
			// Wraps to 0 instead of overflowing, which keeps the counter non-negative so the
			// marker offset computed in the render methods never goes negative.
			if (_frameCounter >= int.MaxValue) _frameCounter = 0;
			else _frameCounter++;
		}

		private void OnFpsCounterValueChanged(object sender, System.EventArgs e)
		{
			if (!this.IsEffectiveVisible)
				return;

			var counter = (FpsCounter)sender;
			if (this.FpsCounter != counter)
				return;

			// A value change repaints only while the widget is visible, the sender is still the
			// attached counter and the value is at most 1; other values do not trigger a repaint
			// from here.
			if (counter.Value > 1)
				return;

			this.InvalidateSafe();
		}

		private void InvalidateSafe()
		{
			Control host = this.HostControl;
			if (host == null || host.IsDisposed)
				return;

			// When called off the UI thread, Invalidate is queued on the host's thread; an
			// ObjectDisposedException from a host disposed after the check above is ignored.
			if (host.InvokeRequired)
			{
				try
				{
					host.BeginInvoke(new MethodInvoker(Invalidate));
				}
				catch (System.ObjectDisposedException)
				{
				}
			}
			else this.Invalidate();
		}

		private static Font DefaultFont { get; } = SystemFonts.MessageBoxFont;

		private static Color DefaultBackground { get; } = Color.FromArgb(0x80, 0x00, 0x00, 0x00);

		private static Color DefaultForeground { get; } = Color.White;

		private bool CanRender => this.FpsCounter != null;

		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			// Switching to another context drops the font loaded for the old one; RenderOpenGL
			// reloads it on its next call.
			if (_resourcesContext != null && _resourcesContext != context)
			{
				_glFont?.UnreferenceValue();
				_resourcesContext = null;
			}

			if (this.CanRender)
			{
				int fps = this.FpsCounter.Value;
				int a = this.FpsCounter.Accumulated;
				// Shows the larger of the current value and the accumulated count.
				if (a > fps) fps = a;

				string fpsString = FpsToString(fps);
				var bounds = new Rectangle(location, this.Size);
				switch (context)
				{
					case GdiPlusRenderContext gdiPlus:
						this.RenderGDIPlus(gdiPlus, fps, fpsString, bounds);
						break;
					case OpenGLRenderContext openGl:
						this.RenderOpenGL(openGl, fps, fpsString, bounds);
						break;
				}
			}
		}

		private void RenderGDIPlus(GdiPlusRenderContext gdiPlus, int fps, string fpsString, Rectangle bounds)
		{
			System.Drawing.Graphics gr = gdiPlus.Graphics;
			if (this.Background != Color.Transparent)
			{
				using (var brush = new SolidBrush(this.Background))
					gr.FillRectangle(brush, bounds);
			}

			float dpiScale = gr.DpiY / 96.0F;
			// Marker height scales with DPI: at 144 DPI, 2 × 1.5 gives 3 pixels.
			int borderWidth = (int)(2.0F * dpiScale);
			Rectangle textBounds = bounds;

			if (this.Width > 5)
			{
				// Needs Width > 5 so the divisor is at least 3; with Width 45 the marker's x runs
				// from 1 to 42 and moves one pixel per frame, green while fps is nonzero and red
				// at zero.
				int x = (1 + _frameCounter % (this.Width - 3));
				gr.FillRectangle(fps != 0 ? Brushes.LightGreen : Brushes.Red, new Rectangle(bounds.X + x, bounds.Y + 1, 2, borderWidth));
			}

			// Text sits below the marker strip; the label and the value share the same bounds,
			// left-aligned and right-aligned.
			textBounds.Y += borderWidth;
			textBounds.Height -= borderWidth;
			TextRenderer.DrawText(gr, FpsLabelText, this.Font, textBounds, this.Foreground, TextFormatFlags.VerticalCenter);
			TextRenderer.DrawText(gr, fpsString, this.Font, textBounds, this.Foreground, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
		}

		private void RenderOpenGL(OpenGLRenderContext openGl, int fps, string fpsString, Rectangle bounds)
		{
			// A new context gets its font fetched again into the same Reference, after releasing
			// any value it still held.
			if (_resourcesContext != openGl)
			{
				if (_glFont == null) _glFont = new Reference<SpriteFont>();
				else _glFont.UnreferenceValue();
				openGl.RenderContext.Resources.TryGetResource<SpriteFont>("SystemFonts.MessageBoxFont", _glFont);
				_resourcesContext = openGl;
			}

			if (this.Background != Color.Transparent)
				Shapes.FillRectangle(bounds, this.Background);

			int borderWidth = DpiConverter.DefaultToCurrent.RescaleY(2);
			Rectangle textBounds = bounds;
			if (this.Width > 5)
			{
				int x = (1 + _frameCounter % (this.Width - 3));
				Shapes.FillRectangle(new Rectangle(bounds.X + x, bounds.Y + 1, 2, borderWidth), fps != 0 ? Color.LightGreen : Color.Red);
			}

			// Text is skipped when the font resource could not be found.
			if(_glFont != null && _glFont.HasValue)
			{
				textBounds.Y += borderWidth;
				textBounds.Height -= borderWidth;

				SpriteFont font = _glFont.Value;
				font.DrawString(FpsLabelText, textBounds, this.Foreground, TextFormatFlags.VerticalCenter);
				font.DrawString(fpsString, textBounds, this.Foreground, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
			}
		}
	}
}
