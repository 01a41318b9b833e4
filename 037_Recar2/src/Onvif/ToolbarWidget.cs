/*
 * Builds a fixed toolbar of three caption-and-button pairs (profile, stream type, transport) at
 * hard-coded pixel positions, and paints its own gradient background. The buttons share
 * ToolbarButtonRenderer for their frame and draw their own text on top of it. Profile data enters
 * through DeviceNode: the setter pushes the node's first profile into the profile button, whose
 * setter invalidates it so the new text is painted. The stream and transport buttons invalidate
 * the same way when their values change.
 */
using Dalledor.Localization;
using Dalledor.Onvif;
using Dalledor.Widgets;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace Recar2.Onvif
{
	internal sealed class ToolbarWidget : Widget
	{
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(nameof(ToolbarWidget));

		/// <summary>
		/// Captions are attached through Parent and not stored in fields; the inner braces keep
		/// each label variable local. Each caption sits at its button's x plus 3 on rows 7 to 22,
		/// just above the buttons on rows 25 to 49. Consecutive buttons leave a 5-pixel gap:
		/// 10+200=210 to 215, and 215+80=295 to 300.
		/// </summary>
		public ToolbarWidget() : base(WidgetFlags.OwnerDraw)
		{
			{
				var label = new ToolbarLabelWidget
				{
					Bounds = new Rectangle(13, 7, 100, 16),
					Text = Locale.Current.GetString(LocalizationScope.GetFullStringId("Profile"), "Profile:")
				};
				label.Parent = this;
			}
			_profileButton = new ProfileButtonWidget
			{
				Bounds = new Rectangle(10, 25, 200, 25),
				Renderer = new ToolbarButtonRenderer(),
				Parent = this,
				Cursor = Cursors.Hand
			};
			{
				var label = new ToolbarLabelWidget
				{
					Bounds = new Rectangle(218, 7, 80, 16),
					Text = Locale.Current.GetString(LocalizationScope.GetFullStringId("Stream"), "Stream:")
				};
				label.Parent = this;
			}
			_streamTypeButton = new StreamTypeButton
			{
				Bounds = new Rectangle(215, 25, 80, 25),
				Renderer = new ToolbarButtonRenderer(),
				Parent = this,
				Cursor = Cursors.Hand
			};
			{
				var label = new ToolbarLabelWidget
				{
					Bounds = new Rectangle(303, 7, 80, 16),
					Text = Locale.Current.GetString(LocalizationScope.GetFullStringId("Transport"), "Transport:")
				};
				label.Parent = this;
			}

			_transportProtocolButton = new TransportProtocolButton
			{
				Bounds = new Rectangle(300, 25, 80, 25),
				Renderer = new ToolbarButtonRenderer(),
				Parent = this,
				Cursor = Cursors.Hand
			};
		}

		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
			// Only GDI+ contexts get the background; other contexts leave the toolbar unpainted.
			if (context is GdiPlusRenderContext gdiPlusRenderContext)
			{
				RenderGdiPlus(gdiPlusRenderContext.Graphics, location, clipRectangle);
			}
		}

		private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
		{
			//Gradient background
			Rectangle rectangle = new Rectangle(location, Size);
			// With WhiteThemeColors both gradient ends are the system control color, so the fill
			// comes out flat.
			using (var brush = new LinearGradientBrush(rectangle, WhiteThemeColors.BackgroundColor, WhiteThemeColors.BackgroundColor2, LinearGradientMode.Vertical))
			{
				graphics.FillRectangle(brush, rectangle);
			}
		}

		public DeviceNode DeviceNode
		{
			get => _deviceNode;
			set
			{
				// Assigning the same node again does nothing, so the profile button keeps its
				// current profile. A null node, or a node without profiles, yields a null profile,
				// and the profile button then draws no text.
				if (_deviceNode != value)
				{
					_deviceNode = value;
					_profileButton.Profile = value?.Profiles?.FirstOrDefault();
				}
			}
		}

		private sealed class ToolbarLabelWidget : Widget
		{
			public string Text { get; set; }
			/// <summary>
			/// Defaults to the system control text color through WhiteThemeColors.
			/// </summary>
			public Color Foreground { get; set; } = WhiteThemeColors.ForeColor;
			public ToolbarLabelWidget() : base(WidgetFlags.None) { }
			protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
			{
				if (context is GdiPlusRenderContext gdiPlusRenderContext)
				{
					RenderGdiPlus(gdiPlusRenderContext.Graphics, location, clipRectangle);
				}
			}

			private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
			{
				var rectangle = new Rectangle(location, Size);
				// NoPadding lets the text start at the label's own left edge, three pixels right
				// of the button below it. VerticalCenter centers it in the 16-pixel row.
				TextRenderer.DrawText((IDeviceContext)graphics, Text, SystemFonts.MessageBoxFont, rectangle, Foreground,
					TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
			}
		}

		private sealed class StreamTypeButton : Widget
		{
			private StreamType _streamType;

			public StreamType StreamType
			{
				get => _streamType;
				set
				{
					// Only an actual change invalidates, so assigning the same value again does
					// not trigger a redraw.
					if (_streamType != value)
					{
						_streamType = value;
						Invalidate();
					}
				}
			}
			public Color Foreground { get; set; } = WhiteThemeColors.ButtonForeColor;
			public StreamTypeButton() : base(WidgetFlags.None) { }

			protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
			{
				// Base rendering runs first, so the text drawn afterwards lands on top of whatever
				// it paints.
				base.OnRender(context, location, clipRectangle);
				if (context is GdiPlusRenderContext gdiPlusRenderContext)
				{
					RenderGdiPlus(gdiPlusRenderContext.Graphics, location, clipRectangle);
				}
			}

			private static string GetName(StreamType streamType)
			{
				switch (streamType)
				{
					case StreamType.RTPUnicast: return "Unicast";
					case StreamType.RTPMulticast: return "Multicast";
					// Values other than the two handled cases produce an empty caption rather than
					// an error.
					default: return string.Empty;
				}
			}

			private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
			{
				var rectangle = new Rectangle(location, Size);
				var text = GetName(StreamType);
				// When pressed, the text rectangle moves one pixel right and down while its right
				// edge stays fixed, so the caption appears pushed in. For example, (215,25,80,25)
				// becomes (216,26,79,25).
				if (IsPressed)
				{
					rectangle.X += 1;
					rectangle.Y += 1;
					rectangle.Width -= 1;
				}
				TextRenderer.DrawText((IDeviceContext)graphics, text, SystemFonts.MessageBoxFont, rectangle, Foreground,
					TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
			}
		}

		private sealed class TransportProtocolButton : Widget
		{
			private TransportProtocol _transportProtocol;

			public TransportProtocol Protocol
			{
				get => _transportProtocol;
				set
				{
					if (_transportProtocol != value)
					{
						_transportProtocol = value;
						Invalidate();
					}
				}
			}
			public Color Foreground { get; set; } = WhiteThemeColors.ButtonForeColor;
			public TransportProtocolButton() : base(WidgetFlags.None) { }

			protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
			{
				base.OnRender(context, location, clipRectangle);
				if (context is GdiPlusRenderContext gdiPlusRenderContext)
				{
					RenderGdiPlus(gdiPlusRenderContext.Graphics, location, clipRectangle);
				}
			}

			private static string GetName(TransportProtocol transportProtocol)
			{
				switch (transportProtocol)
				{
					case TransportProtocol.UDP: return "UDP";
					case TransportProtocol.TCP: return "TCP";
					case TransportProtocol.RTSP: return "RTSP";
					case TransportProtocol.HTTP: return "HTTP";
					// Unlisted protocols render as an empty caption.
					default: return string.Empty;
				}
			}

			private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
			{
				var rectangle = new Rectangle(location, Size);
				var text = GetName(Protocol);
				if (IsPressed)
				{
					rectangle.X += 1;
					rectangle.Y += 1;
					rectangle.Width -= 1;
				}
				TextRenderer.DrawText((IDeviceContext)graphics, text, SystemFonts.MessageBoxFont, rectangle, Foreground,
					TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
			}
		}

		private sealed class ProfileButtonWidget : Widget
		{
			private Profile _profile;

			public Profile Profile
			{
				get => _profile;
				set
				{
					if (_profile != value)
					{
						_profile = value;
						Invalidate();
					}
				}
			}
			public Color Foreground { get; set; } = WhiteThemeColors.ButtonForeColor;
			public ProfileButtonWidget() : base(WidgetFlags.None) { }

			protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
			{
				base.OnRender(context, location, clipRectangle);
				// With no profile the button still gets its base rendering but no text.
				if (Profile != null)
				{
					if (context is GdiPlusRenderContext gdiPlusRenderContext)
					{
						RenderGdiPlus(gdiPlusRenderContext.Graphics, location, clipRectangle);
					}
				}
			}

			private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
			{
				var rectangle = new Rectangle(location, Size);
				// The text takes the form "Name (Encoding, Resolution)", or just "Name" when
				// VideoEncoderConfiguration is not set.
				var text = Profile.VideoEncoderConfiguration == null
					? Profile.Name
					: Profile.Name + " (" + Profile.VideoEncoderConfiguration.Encoding + ", " + Profile.VideoEncoderConfiguration.Resolution + ")";
				if (IsPressed)
				{
					rectangle.X += 1;
					rectangle.Y += 1;
					rectangle.Width -= 1;
				}
				TextRenderer.DrawText((IDeviceContext)graphics, text, SystemFonts.MessageBoxFont, rectangle, Foreground,
					TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
			}
		}

		/// <summary>
		/// DeviceNode updates the profile button through this field.
		/// </summary>
		private readonly ProfileButtonWidget _profileButton;
		private readonly TransportProtocolButton _transportProtocolButton;
		private readonly StreamTypeButton _streamTypeButton;
		private DeviceNode _deviceNode;
	}
}
