using System;
using System.Drawing;
using System.Windows.Forms;

using Dalledor.Imaging.Widgets;
using Dalledor.Onvif;
using Dalledor.Widgets;

namespace Recar2.Onvif
{
	/// <summary>
	/// Device tile widget.
	/// </summary>
	internal class DeviceTileWidget : Widget
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		/// <param name="deviceNode">ONVIF device node.</param>
		public DeviceTileWidget(DeviceNode deviceNode)
			: base(WidgetFlags.None)
		{
			DeviceNode = deviceNode;

			Cursor = Cursors.Hand;

			Width = 200;
			Height = 150;

			_snapshot = new ImageDataDisplayWidget()
			{
				Layout = new WidgetLayout()
				{
					Dock = DockStyle.Fill,
					Margin = new Padding(1)
				},
				Parent = this,
				BackColor = Color.Gray,
				KeepAspectRatio = false,
				HandlesMouseEvents = false,
				IsVisible = false
			};
			// Crop bounds depend on both widget size and image size, so they must be recomputed
			// whenever the tile resizes.
			_snapshot.SizeChanged += (s, e) =>
			{
				_snapshot.ImageRenderBounds = PickRenderBounds(_snapshot.Size, new Dalledor.Primitives.Size(_snapshot.ImageSize.Width, _snapshot.ImageSize.Height));
			};

			_noPreview = new NoPreviewAvailableWidget()
			{
				Layout = new WidgetLayout()
				{
					Dock = DockStyle.Fill,
					Margin = new Padding(1)
				},
				Parent = this,
				HandlesMouseEvents = false,
				IsVisible = true
			};

			_hostName = new CameraHostNameWidget()
			{
				Height = 20,
				Layout = new WidgetLayout()
				{
					Dock = DockStyle.Top,
					Margin = new Padding(2)
				},
				Parent = this,
				HandlesMouseEvents = false
			};

			// Placed 2 pixels in from the bottom-right corner of the 200x150 tile; the anchor
			// keeps that corner offset if the tile resizes.
			_message = new CameraMessageWidget()
			{
				Bounds = new Rectangle(Width - 160 - 2, Height - 20 - 2, 160, 20),
				Layout = new WidgetLayout
				{
					Anchor = AnchorStyles.Bottom | AnchorStyles.Right
				},
				Parent = this,
				HandlesMouseEvents = false,
				State = deviceNode.State,
				IsVisible = deviceNode.State != DeviceNodeState.Unknown
			};

			_hover = new HoverOverlay()
			{
				Layout = new WidgetLayout { Dock = DockStyle.Fill },
				Parent = this,
				HandlesMouseEvents = false,
				IsVisible = false
			};

			// The sidebar makes tiles only for responses with at least one address.
			string hostName = deviceNode.DiscoveryResponse.ProbeMatch.Addresses[0].Host;
			// The display name is appended after four spaces only when non-blank, so a camera
			// without name scopes shows just its host.
			string displayName = GetDisplayName(deviceNode.DiscoveryResponse.ProbeMatch);
			if (!string.IsNullOrWhiteSpace(displayName))
				hostName += "    " + displayName;

			_hostName.Text = hostName;

			deviceNode.StateChanged += OnDeviceNodeStateChanged;
			deviceNode.SnapshotUpdated += OnSnapshotUpdated;

			// Updates.
			_message.State = deviceNode.State;
			_message.IsVisible = deviceNode.State != DeviceNodeState.Unknown;
		}

		/// <summary>
		/// Get display name of device from probe result scopes collection.
		/// </summary>
		/// <param name="match">Probe match result.</param>
		private static string GetDisplayName(ProbeMatch match)
		{
			const string prefixName = "onvif://www.onvif.org/name/";
			const string prefixHardware = "onvif://www.onvif.org/hardware/";

			string displayName = null;
			string displayHardware = null;

			foreach (string scope in match.Scopes)
			{
				// The first name scope wins; an empty name is kept as the slot is filled, but the
				// loop continues so a hardware scope can still be picked up.
				if (scope.StartsWith(prefixName, StringComparison.OrdinalIgnoreCase) && displayName == null)
				{
					displayName = scope.Substring(prefixName.Length);
					if (displayName.Length > 0)
						break;
				}
				else if (scope.StartsWith(prefixHardware, StringComparison.OrdinalIgnoreCase) && displayHardware == null)
				{
					displayHardware = scope.Substring(prefixHardware.Length);
				}
			}

			// A name takes precedence over hardware; whitespace-only values count as absent, and
			// with neither the result is empty, never null.
			if (!string.IsNullOrWhiteSpace(displayName))
				return displayName;

			if (!string.IsNullOrWhiteSpace(displayHardware))
				return displayHardware;

			return string.Empty;
		}

		/// <summary>
		/// Pick render bounds based on image and target sizes.
		/// </summary>
		/// <param name="targetSize">Target size to fit image into.</param>
		/// <param name="imageSize">Image size to fit into target size.</param>
		/// <remarks>
		/// Image size is initally picked in such a way that it fits the target size
		/// preserving aspect ratio of image (default ImageDataDisplayWidget behavior).
		/// This method tries to avoid image stretching with any aspect ratio by cropping
		/// excessive image parts.
		/// </remarks>
		private static Rectangle? PickRenderBounds(Size targetSize, Dalledor.Primitives.Size imageSize)
		{
			// Null means no crop; any zero or negative dimension gives that instead of dividing by
			// zero.
			if (imageSize.Width <= 0 || imageSize.Height <= 0 || targetSize.Width <= 0 || targetSize.Height <= 0)
				return null;

			double targetAspect = (double)targetSize.Width / (double)targetSize.Height;

			// Width the image would need at its own height to match the target aspect; if that
			// exceeds the real width the image is too tall and its height is cropped, otherwise
			// its width is cropped.
			double imageAspectForTargetWidth = imageSize.Height * targetAspect;
			double imageAspectForTargetHeight = imageSize.Width / targetAspect;

			int x = 0;
			int y = 0;
			int w = imageSize.Width;
			int h = imageSize.Height;

			// Example: image 1920x1080, target 200x100 (aspect 2). 1080*2 = 2160 > 1920, so h =
			// 1920/2 = 960 and y = 60, giving 1920x960 at (0,60).
			if (imageAspectForTargetWidth > imageSize.Width)
			{
				h = (int)imageAspectForTargetHeight;
				y = (imageSize.Height - h) / 2;
			}
			else
			{
				w = (int)imageAspectForTargetWidth;
				x = (imageSize.Width - w) / 2;
			}

			return new Rectangle(x, y, w, h);
		}

		private void OnDeviceNodeStateChanged(object sender, EventArgs e)
		{
			// Node events may arrive off the UI thread, so widget updates are marshalled to it.
			BeginInvoke(new MethodInvoker(() =>
			{
				_message.State = DeviceNode.State;
				_message.IsVisible = DeviceNode.State != DeviceNodeState.Unknown;
			}));
		}

		private void OnSnapshotUpdated(object sender, EventArgs e)
		{
			BeginInvoke(new MethodInvoker(() =>
			{
				// Locks the snapshot reference so its value cannot be swapped while it is read and
				// handed to the display.
				lock (DeviceNode.Snapshot)
				{
					var image = DeviceNode.Snapshot.Value;
					if (image is not null)
					{
						// Sync bounds with image.
						_snapshot.ImageRenderBounds = PickRenderBounds(_snapshot.Size, image.Size);

						// Update and show.
						_snapshot.UpdateImage(DeviceNode.Snapshot);
						_snapshot.IsVisible = true;
						_noPreview.IsVisible = false;
					}
					else
					{
						_noPreview.IsVisible = true;
						_snapshot.IsVisible = false;
						_snapshot.Clear();
						_snapshot.ImageRenderBounds = null;
					}
				}
			}));
		}

		/// <summary>
		/// ONVIF device node.
		/// </summary>
		public DeviceNode DeviceNode
		{
			get;
		}

		/// <summary>
		/// Is item selected?
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (_isSelected != value)
				{
					_isSelected = value;
					_hover.Foreground = value ? Color.LightBlue : Color.White;	// Set color.
					// The overlay stays visible while either selected or hovered; hiding it on
					// deselect alone would drop the hover highlight.
					_hover.IsVisible = value || IsMouseOver;
				}
			}
		}

		#region Widget

		/// <inheritdoc/>
		protected override void OnIsMouseOverChanged(EventArgs e)
		{
			base.OnIsMouseOverChanged(e);
			_hover.IsVisible = IsSelected || IsMouseOver;
			Invalidate();
		}

		/// <inheritdoc/>
		protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
		{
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
			// Render border
			var rectangle = new Rectangle(location.X, location.Y, Width - 1, Height - 1);
			// The border highlights on hover only; selection is shown by the overlay colour
			// instead.
			using (var pen = new System.Drawing.Pen(IsMouseOver ? SystemColors.Highlight : System.Drawing.Color.FromArgb(63, 63, 70)))
			{
				graphics.DrawRectangle(pen, rectangle);
			}
		}

		#endregion

		private readonly ImageDataDisplayWidget _snapshot;
		private readonly NoPreviewAvailableWidget _noPreview;
		private readonly CameraHostNameWidget _hostName;
		private readonly CameraMessageWidget _message;
		private readonly HoverOverlay _hover;

		// State.
		private bool _isSelected;
	}
}
