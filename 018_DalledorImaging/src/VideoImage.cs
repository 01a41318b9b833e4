/*
 * Image control that creates a video renderer for the chosen backend and carries the settings for
 * a frames-per-second overlay: visibility, font and two colors. GDI gets GdiVideoImageRenderer,
 * GDI+ and any unlisted value get GdiPlusVideoImageRenderer, and D3D throws NotSupportedException.
 * Each FPS setter stores the value, raises its own change event and invalidates the control, even
 * when the value has not changed.
 */
namespace Dalledor.Imaging
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	[ToolboxBitmap(typeof(VideoImage), "Dalledor.Imaging.Resources.image.bmp")]
	public class VideoImage : Image
	{
		/// <summary>
		/// A single static 10-pixel bold sans-serif font that every instance shares as its initial
		/// FPSFont.
		/// </summary>
		private static readonly Font _defaultFPSFont = new Font(FontFamily.GenericSansSerif, 10, FontStyle.Bold, GraphicsUnit.Pixel);

		private bool _fpsVisible = true;

		private Font _fpsFont;

		private Color _fpsColor1 = Color.Salmon;

		private Color _fpsColor2 = Color.OrangeRed;

		public event EventHandler FPSVisibleChanged;

		public event EventHandler FPSFontChanged;

		public event EventHandler FPSColor1Changed;

		public event EventHandler FPSColor2Changed;

		public VideoImage()
		{
			_fpsFont = _defaultFPSFont;
		}

		protected override IImageRenderer GetRenderer(ImageRenderer renderer)
		{
			switch (renderer)
			{
				case ImageRenderer.GDI:
					return new GdiVideoImageRenderer<VideoImage>(this);
				case ImageRenderer.GDIPlus:
					return new GdiPlusVideoImageRenderer<VideoImage>(this);
				case ImageRenderer.D3D:
					throw new NotSupportedException();
				default:
					return new GdiPlusVideoImageRenderer<VideoImage>(this);
			}
		}

		[Category("Appearance")]
		[DefaultValue(true)]
		public bool FPSVisible
		{
			get { return _fpsVisible; }
			set
			{
				_fpsVisible = value;
				FPSVisibleChanged?.Invoke(this, EventArgs.Empty);
				Invalidate();
			}
		}

		[Category("Appearance")]
		public Font FPSFont
		{
			get { return _fpsFont; }
			set
			{
				_fpsFont = value;
				FPSFontChanged?.Invoke(this, EventArgs.Empty);
				Invalidate();
			}
		}

		[Category("Appearance")]
		[DefaultValue(typeof(Color), "Salmon")]
		public Color FPSColor1
		{
			get { return _fpsColor1; }
			set
			{
				_fpsColor1 = value;
				FPSColor1Changed?.Invoke(this, EventArgs.Empty);
				Invalidate();
			}
		}

		[Category("Appearance")]
		[DefaultValue(typeof(Color), "OrangeRed")]
		public Color FPSColor2
		{
			get { return _fpsColor2; }
			set
			{
				_fpsColor2 = value;
				FPSColor2Changed?.Invoke(this, EventArgs.Empty);
				Invalidate();
			}
		}
	}
}
