/*
 * Draws a small frames-per-second readout through either a GDI+ or an OpenGL render context.
 * Assigning FpsCounter subscribes to its FrameTick and ValueChanged events. Each tick advances
 * _frameCounter, which moves a small marker block across the top row so that redraws are visible.
 * ValueChanged can request a repaint. At render time, OnRender picks the larger of the counter's
 * Value and Accumulated, caps it by DisplayedDigits and draws the "FPS:" label on the left and the
 * number on the right. Two nested resource classes hold the OpenGL sprite font and a reusable GDI+
 * brush.
 */
namespace Dalledor.Imaging.Widgets
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.Windows.Forms;
	using Dalledor.Framework;
	using Dalledor.GdiPlus;
	using Dalledor.OpenGL;
	using Dalledor.Widgets;

	public class FpsWidget : Widget
	{
		private const string FpsLabelText = "FPS:";
		private const int BlockSize = 2;
		private static readonly Font DefaultFont = SystemFonts.MessageBoxFont ?? SystemFonts.DefaultFont;
		private static readonly Color DefaultBackground = Color.FromArgb(128, 0, 0, 0);
		private static readonly Color DefaultForeground = Color.White;
		/// <summary>
		/// Shared by all instances, this caches the invariant-culture string for each value shown.
		/// Values are capped at 9999, so it holds at most 10000 entries.
		/// </summary>
		private static readonly Dictionary<int, string> _fpsValues = new();

		private readonly FpsWidgetOpenGLResources _glResources;
		private readonly FpsWidgetGdiPlusResources _gdiResources;

		private FpsCounter _fpsCounter;
		/// <summary>
		/// Non-negative frame count that sets the marker block's horizontal position. It wraps to 0
		/// rather than going negative.
		/// </summary>
		private volatile int _frameCounter;
		private int _displayedDigits;
		/// <summary>
		/// Always 10^_displayedDigits - 1. The constructor's defaults of 2 and 99 keep that
		/// relation.
		/// </summary>
		private int _maxDisplayedFpsValue;
		private readonly WidgetInvalidateHelper _invalidateHelper;
		private Font _font;
		private Color _background;
		private Color _foreground;

		public static Size GetDefaultSizeForDpi(int dpi)
		{
			// Scales 45x20 pixels at 96 dpi with integer division. At 144 dpi, 45*144/96 = 67
			// (67.5 truncated) and 20*144/96 = 30.
			return new Size(45 * dpi / 96, 20 * dpi / 96);
		}
		
		private static string FpsToString(int fps)
		{
			if (!_fpsValues.TryGetValue(fps, out var r))
			{
				r = fps.ToString(CultureInfo.InvariantCulture);
				_fpsValues.Add(fps, r);
			}

			return r;
		}
		
		public FpsWidget()
			: base(WidgetFlags.None)
		{
			this._invalidateHelper = new WidgetInvalidateHelper(this);
			this._font = DefaultFont;
			this._background = DefaultBackground;
			this._foreground = DefaultForeground;
			this._displayedDigits = 2;
			this._maxDisplayedFpsValue = 99;

			this.Size = GetDefaultSizeForDpi(this.DeviceDpi);
			this.HandlesMouseEvents = false;

			var widget = this;
			// Only the two resource objects are kept, in fields, so the render methods can reach
			// the font and the brush. The WidgetResources object itself is not stored here.
			new WidgetResources(widget, this._glResources = new FpsWidgetOpenGLResources(), this._gdiResources = new FpsWidgetGdiPlusResources());
		}

		public Font Font
		{
			get => this._font;
			set
			{
				// A null font is rejected. A repaint happens only when a different font object is
				// assigned.
				Dalledor.Verify.Argument.IsNotNull(value, "value");
				if (!ReferenceEquals(this._font, value)) {
					this._font = value;
					this.Invalidate();
				}
			}
		}
		public Color Background
		{
			get => this._background;
			set
			{
				if (this._background != value) {
					this._background = value;
					this.Invalidate();
				}
			}
		}
		public Color Foreground
		{
			get => this._foreground;
			set
			{
				if (this._foreground != value) {
					this._foreground = value;
					this.Invalidate();
				}
			}
		}
		public FpsCounter FpsCounter
		{
			get => _fpsCounter;
			set
			{
				// The old counter is unsubscribed before the new one is stored, so events from a
				// replaced counter no longer reach this widget. Null is allowed and turns
				// rendering off, because CanRender is then false.
				if (!ReferenceEquals(_fpsCounter, value)) {
					if (_fpsCounter is not null) {
						_fpsCounter.FrameTick -= OnFpsCounterFrameTick;
						_fpsCounter.ValueChanged -= OnFpsCounterValueChanged;
					}

					_fpsCounter = value;
					if (_fpsCounter is not null) {
						_fpsCounter.ValueChanged += OnFpsCounterValueChanged;
						_fpsCounter.FrameTick += OnFpsCounterFrameTick;
					}

					Invalidate();
				}
			}
		}
		public int DisplayedDigits
		{
			get => this._displayedDigits;
			set
			{
				// Accepts only 1 to 4 digits. The loop builds 10^value and subtracts one, so 3
				// digits gives 1000 - 1 = 999 as the largest value shown.
				Verify.Argument.IsInRange(1, value, 4, "value");
				if (this._displayedDigits != value) {
					this._displayedDigits = value;
					int maxFpsValue = 1;
					for (int i = 0; i < value; ++i)
						maxFpsValue *= 10;
					--maxFpsValue;
					this._maxDisplayedFpsValue = maxFpsValue;
					if (this.CanRender)
						Invalidate();
				}
			}
		}
		public bool InvalidateOnEachFrame { get; set; }

		/// <summary>
		/// Every tick moves the marker block. A repaint per frame is requested only when
		/// InvalidateOnEachFrame is set.
		/// </summary>
		private void OnFpsCounterFrameTick(object sender, EventArgs e) {
			Increment();
			if (this.InvalidateOnEachFrame)
				this._invalidateHelper.Invalidate();
		}

		private void Increment()
		{
			// Masking with int.MaxValue clears the sign bit. When the counter is at int.MaxValue,
			// the unchecked add gives int.MinValue, and the mask turns it into 0. This keeps the
			// modulo in the render code non-negative.
			this._frameCounter = (this._frameCounter + 1) & int.MaxValue;
		}

		/// <summary>
		/// A repaint is requested only while the widget is effectively visible, only for the
		/// counter currently assigned, and only when that counter's Value is 1 or less. Higher
		/// values are left for later repaints.
		/// </summary>
		private void OnFpsCounterValueChanged(object sender, EventArgs e) {
			if (!this.IsEffectiveVisible)
				return;
			var counter = sender as FpsCounter;
			if (counter is null)
				return;

			if (!ReferenceEquals(this.FpsCounter, counter))
				return;

			if ((counter.Value > 1))
				return;

			this._invalidateHelper.Invalidate();
		}

		private bool CanRender => !ReferenceEquals(this.FpsCounter, null);

		/// <summary>
		/// Shows whichever of Value and Accumulated is larger, capped at the digit limit. With 2
		/// digits, Value 58 and Accumulated 61 show 61, and 120 shows 99.
		/// </summary>
		private int GetValueToDisplay(FpsCounter counter)
		{
			if (counter is null)
				return 0;
			int r = counter.Value;
			int accumulated = counter.Accumulated;
			if (accumulated > r)
				r = accumulated;
			if (r > this._maxDisplayedFpsValue)
				r = this._maxDisplayedFpsValue;
			return r;
		}
		
		/// <summary>
		/// Renders nothing without a counter. Contexts other than GDI+ and OpenGL fall back to the
		/// base widget rendering.
		/// </summary>
		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			if (!this.CanRender) return;
			
			int fps = GetValueToDisplay(this.FpsCounter);
			string fpsString = FpsToString(fps);
			var bounds = new Rectangle(location, this.Size);

			if (context is GdiPlusRenderContext gdi)
				RenderGDIPlus(gdi, fps, fpsString, bounds, clipRectangle);
			else if (context is OpenGLRenderContext)
				RenderOpenGL(fps, fpsString, bounds);
			else base.OnRender(context, location, clipRectangle);
		}

		/// <summary>
		/// Fills the clip rectangle rather than the widget bounds. Fully transparent colors are
		/// skipped, opaque ones use GdiFill, and partly transparent ones go through the shared
		/// brush.
		/// </summary>
		private void FillBackground(Graphics graphics, Rectangle clipRectangle)
		{
			byte alpha = this.Background.A;
			if (alpha is 0)
				return;
			if (alpha is 255)
				graphics.GdiFill(this.Background, clipRectangle);
			else {
				var scratchBrush = this._gdiResources.GetBrush(this.Background);
				graphics.FillRectangle(scratchBrush, clipRectangle);
			}
		}

		private void RenderGDIPlus(GdiPlusRenderContext gdiPlus, int fps, string fpsString, Rectangle bounds, Rectangle clipRectangle)
		{
			var graphics = gdiPlus.Graphics;
			FillBackground(graphics, clipRectangle);

			// Marker size scales with DPI: 2 pixels at 96 dpi, 3 at 144 dpi.
			int blockSize = 2 * this.DeviceDpi / 96;
			var lineBounds = bounds;
			// Отображаем текущее количество отрисованных кадров
			if (this.Width > 5) {
				// For a 45-pixel-wide widget with blockSize 2, the modulus is 42, so the offset
				// runs from 1 to 42. A frame count of 100 gives 100 % 42 + 1 = 17.
				int blockOffset = (1 + this._frameCounter % (this.Width - blockSize - 1));
				var blockRect = Rectangle.Intersect(
					new Rectangle(bounds.X + blockOffset, bounds.Y + 1, blockSize, blockSize),
					clipRectangle);
				// The marker is drawn only where it overlaps the clip rectangle. It is green while
				// the shown value is non-zero and red at 0.
				if (blockRect.Width > 0 && blockRect.Height > 0) {
					Color blockColor = (fps != 0) ? Color.LightGreen : Color.Red;
					graphics.GdiFill(blockColor, blockRect);
				}
			}

			// Зона с FPS
			lineBounds.Y += blockSize;
			// Text goes below the marker row, with the label left-aligned and the value
			// right-aligned in the same rectangle.
			lineBounds.Height -= blockSize;

			TextRenderer.DrawText(graphics, FpsLabelText, this.Font, lineBounds, this.Foreground, TextFormatFlags.VerticalCenter);
			TextRenderer.DrawText(graphics, fpsString, this.Font, lineBounds, this.Foreground, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
		}

		private void RenderOpenGL(int fps, string fpsString, Rectangle bounds)
		{
			// Unlike the GDI+ path, this fills the whole widget bounds, and there is no clipping.
			if (this.Background.A != 0)
				Shapes.FillRectangle(bounds, this.Background);

			int blockSize = 2 * this.DeviceDpi / 96;
			var lineBounds = bounds;
			// Отображаем текущее количество отрисованных кадров
			if (this.Width > 5) {
				int blockOffset = (1 + this._frameCounter % (this.Width - blockSize - 1));
				Shapes.FillRectangle(
					new Rectangle(bounds.X + blockOffset, bounds.Y + 1, blockSize, blockSize),
					(fps != 0) ? Color.LightGreen : Color.Red);
			}

			// Зона с FPS
			if (this._glResources.Allocated) {
				var font = this._glResources.Font;
				if (font is not null) {
					lineBounds.Y += blockSize;
					lineBounds.Height -= blockSize;
					font.DrawString(FpsLabelText, lineBounds, this.Foreground, TextFormatFlags.VerticalCenter);
					font.DrawString(fpsString, lineBounds, this.Foreground, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
				}
			}
		}

		private sealed class FpsWidgetOpenGLResources : OpenGLWidgetResourcesBase
		{
			private readonly Reference<SpriteFont> _fontRef = new Reference<SpriteFont>();

			public SpriteFont Font => this._fontRef.Value;

			protected override void AllocateCore(OpenGLRenderContext renderContext)
			{
				base.AllocateCore(renderContext);
				// Looks the sprite font up by key into _fontRef. If the lookup fails, Font stays
				// null, and the OpenGL render path skips the text.
				renderContext.RenderContext.Resources.TryGetResource("SystemFonts.MessageBoxFont", this._fontRef);
			}

			protected override void FreeCore(OpenGLRenderContext renderContext)
			{
				// Releases the font reference before the base class frees its own resources.
				this._fontRef.UnreferenceValue();
				base.FreeCore(renderContext);
			}
		}

		private sealed class FpsWidgetGdiPlusResources : WidgetResources<GdiPlusRenderContext>
		{
			private SolidBrush _brush;

			/// <summary>
			/// One brush is reused and recolored on each call, so the returned brush reflects only
			/// the most recent color requested.
			/// </summary>
			public Brush GetBrush(Color color)
			{
				if (this._brush is null)
					this._brush = new SolidBrush(color);
				else
					this._brush.Color = color;
				return this._brush;
			}

			/// <summary>
			/// Nothing is created up front. The brush is made lazily on the first GetBrush call.
			/// </summary>
			protected override void Allocate(GdiPlusRenderContext renderContext) { }

			protected override void Free(GdiPlusRenderContext renderContext)
			{
				// Disposes the brush and clears the field, so a later GetBrush call creates a
				// fresh one.
				if (this._brush is not null) {
					this._brush.Dispose();
					this._brush = null;
				}
			}
		}
	}
}
