/*
 * Shows a device status as an icon and a line of text over a translucent dark backdrop. Setting
 * State picks the localized text and the matching icon. The Text and Image setters repaint only
 * when the value changes, and rendering places the icon first and gives the text whatever width
 * remains.
 */
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Widgets;
using Recar2.Properties;

namespace Recar2.Onvif
{
	internal class CameraMessageWidget : Widget
	{
		private static readonly Bitmap ImgAuthRequired = Resources.exclamation;
		private static readonly Bitmap ImgError = Resources.cross_circle_frame;
		private static readonly Bitmap ImgUpdating = Resources.network;
		private static readonly Bitmap ImgReady = Resources.tick_circle_frame;

		public CameraMessageWidget()
			: base(WidgetFlags.None)
		{
		}

		/// <summary>
		/// Backs State, and is stored even for states the switch does not handle; Text and Image
		/// then keep their previous values.
		/// </summary>
		private DeviceNodeState _state;

		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(nameof(CameraMessageWidget));

		public string Text
		{
			get => _text;
			set
			{
				if (_text != value)
				{
					_text = value;
					Invalidate();
				}
			}
		}

		public Image Image
		{
			get => _image;
			set
			{
				if (_image != value)
				{
					_image = value;
					Invalidate();
				}
			}
		}

		public DeviceNodeState State
		{
			get => _state;
			set
			{
				_state = value;

				switch (_state)
				{
					case DeviceNodeState.AuthorizationRequired:
						Text = Locale.Current.GetString(LocalizationScope.GetFullStringId("AuthorizationRequired"), "AuthorizationRequired");
						Image = ImgAuthRequired;
						break;
					case DeviceNodeState.Error:
						Text = Locale.Current.GetString(LocalizationScope.GetFullStringId("Error"), "Error");
						Image = ImgError;
						break;
					case DeviceNodeState.Updating:
						Text = Locale.Current.GetString(LocalizationScope.GetFullStringId("Updating"), "Updating");
						Image = ImgUpdating;
						break;
					case DeviceNodeState.Ready:
						Text = Locale.Current.GetString(LocalizationScope.GetFullStringId("Ready"), "Ready");
						Image = ImgReady;
						break;
				}
			}
		}

		private string _text;
		private Image _image;

		/// <summary>
		/// Only GDI+ contexts are drawn, so any other render context leaves the widget blank.
		/// </summary>
		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			if (context is GdiPlusRenderContext gdiPlusContext)
			{
				RenderGdiPlus(gdiPlusContext.Graphics, location, clipRectangle);
			}
		}

		private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
		{
			// Alpha 150 of 255 darkens what lies beneath while leaving it visible.
			using (var bgd = new SolidBrush(Color.FromArgb(150, 0, 0, 0)))
			{
				graphics.FillRectangle(bgd, clipRectangle);
			}

			var bounds = new Rectangle(location, Size);

			if (_image != null)
			{
				// The icon sits 2 pixels from the left edge and is centred vertically: a 16-pixel
				// icon in a 32-pixel widget is drawn at Y + 8.
				var imgrect = new Rectangle(location.X + 2, location.Y + (bounds.Height - _image.Height) / 2, _image.Width, _image.Height);

				graphics.DrawImage(_image, imgrect);

				// The text area starts after the icon plus a 4-pixel gap, so a 16-pixel icon moves
				// it right and narrows it by 20 pixels.
				bounds.X += imgrect.Width + 4;
				bounds.Width -= imgrect.Width + 4;
			}

			if (!string.IsNullOrWhiteSpace(Text))
			{
				// Long text is cut with an ellipsis rather than wrapped, keeping it on one
				// vertically centred line.
				TextRenderer.DrawText(graphics, Text, SystemFonts.MessageBoxFont, bounds, Color.White, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
			}
		}
	}
}
