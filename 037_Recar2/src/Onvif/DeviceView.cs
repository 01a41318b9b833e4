/*
 * Plays the live stream of one device node in a user control, with a toolbar widget above a video
 * display widget, each hosted in a WidgetHostControl inside a designer panel. The constructor
 * builds a player whose video renderer factory sends each frame to OnFrameReceived. That method
 * counts the frame for the FPS overlay and hands it to the display. Setting DeviceNode passes the
 * node to the toolbar and restarts playback through ReloadVideoFeed. Dispose releases the
 * allocator, the counter and the player.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.Widgets;
using Dalledor.FFmpeg;
using Dalledor.Widgets;

namespace Recar2.Onvif
{
	internal class DeviceView : UserControl, IDeviceNodeView
	{
		public DeviceView()
		{
			InitializeComponent();

			Font = SystemFonts.MessageBoxFont;

			// Imaging.
			_fpsCounter = new FpsCounter();
			_allocator = new ImageDataAllocator();

			// The renderer factory captures _allocator and the OnFrameReceived callback, so the
			// allocator and FPS counter must be created before this line and before the player is
			// built from the factory.
			var videoRendererFactory = VideoRendererImpl.CreateFactory(_allocator, OnFrameReceived);
			_playbackComponentsFactoryBuilder = new PlaybackComponentsFactoryBuilder()
				.AddVideo(videoRendererFactory);

			var playbackComponentsFactory = _playbackComponentsFactoryBuilder.Build();
			_player = new Player(playbackComponentsFactory);

			// Display.
			_videoDisplay = new ImageDataDisplayWidget()
			{
				Layout = new WidgetLayout { Dock = DockStyle.Fill },
				Smooth = OpenGLDefaults.UseForVideoDisplay	// Smooth when OpenGL is used for video display.
			};

			// FPS Widget.
			_fpsWidget = new FpsWidget()
			{
				FpsCounter = _fpsCounter,
				Layout = new WidgetLayout { Anchor = AnchorStyles.Bottom | AnchorStyles.Right }
			};

			// Set positions.
			_fpsWidget.Location = new Point(_videoDisplay.Width - _fpsWidget.Width - 5, _videoDisplay.Height - _fpsWidget.Height - 5);

			// Set parents.
			_fpsWidget.Parent = _videoDisplay;	// Render media info over player.

			_toolbar = new ToolbarWidget()
			{
				Layout = new WidgetLayout()
				{
					Dock = DockStyle.Fill
				}
			};

			var toolbarHost = new WidgetHostControl()
			{
				Dock = DockStyle.Fill,
				Parent = _pnlToolbar,
				Widget = _toolbar
			};

			// The same OpenGLDefaults flag that sets Smooth on the display also picks the host's
			// render context, so the two settings stay consistent.
			var videoHost = new WidgetHostControl()
			{
				Dock = DockStyle.Fill,
				Parent = _pnlVideo,
				Widget = _videoDisplay,
				RenderContextType = OpenGLDefaults.UseForVideoDisplay
					? WidgetRenderContextType.OpenGL
					: WidgetRenderContextType.GdiPlus	// If OpenGL selected, start rendering immediately with OpenGL.
			};
		}

		private void ReleaseResources()
		{
			_allocator.Dispose();
			_fpsCounter.Dispose();

			_player.Dispose();
		}

		private void OnFrameReceived(IReadOnlyReference<ImageData> frameImageData, IMetadataProvider frameMetadataProvider)
		{
			// Update fps counter.
			_fpsCounter.Increment();

			_videoDisplay.UpdateImage(frameImageData);
		}

		/// <inheritdoc/>
		[CanBeNull]
		public DeviceNode DeviceNode
		{
			get
			{
				return _deviceNode;
			}
			set
			{
				// Reference comparison means assigning the node already shown does not restart
				// playback.
				if (_deviceNode != value)
				{
					_deviceNode = value;
					_toolbar.DeviceNode = value;
					ReloadVideoFeed();
				}
			}
		}

		private async void ReloadVideoFeed()
		{
			// Captures the node this call was started for. If DeviceNode is reassigned while
			// CloseAsync is pending, the newer call owns the player. For example, selecting A and
			// then B quickly makes the call for A wake up, see B and return without touching the
			// display or the player.
			var nodeBigBrother = DeviceNode;

			await _player.CloseAsync();
			if (DeviceNode != nodeBigBrother)
				return;

			_videoDisplay.Clear();

			// A null node, or a node that yields no URI, leaves the display cleared and the player
			// closed.
			string uri = DeviceNode?.GetStreamUri();
			if (uri is not null)
			{
				try
				{
					// Cancellation is ignored, and any other open failure is swallowed as well, so
					// the display simply stays empty.
					await _player.OpenAsync(uri, new OpenOptions());
				}
				catch (OperationCanceledException)
				{ }
				catch
				{
					if (DeviceNode != nodeBigBrother)
						return;
				}
			}
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Releases the allocator, counter and player only on explicit disposal, before the
				// base control tears down its handle.
				ReleaseResources();
				components?.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_pnlToolbar = new System.Windows.Forms.Panel();
			_pnlVideo = new System.Windows.Forms.Panel();
			tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			tableLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// _pnlToolbar
			// 
			_pnlToolbar.Dock = System.Windows.Forms.DockStyle.Fill;
			_pnlToolbar.Location = new System.Drawing.Point(0, 0);
			_pnlToolbar.Margin = new System.Windows.Forms.Padding(0, 0, 0, 1);
			_pnlToolbar.Name = "_pnlToolbar";
			_pnlToolbar.Size = new System.Drawing.Size(814, 54);
			_pnlToolbar.TabIndex = 0;
			// 
			// _pnlVideo
			// 
			_pnlVideo.BackColor = System.Drawing.Color.White;
			_pnlVideo.Dock = System.Windows.Forms.DockStyle.Fill;
			_pnlVideo.Location = new System.Drawing.Point(0, 56);
			_pnlVideo.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
			_pnlVideo.Name = "_pnlVideo";
			_pnlVideo.Size = new System.Drawing.Size(814, 555);
			_pnlVideo.TabIndex = 1;
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(_pnlToolbar, 0, 0);
			tableLayoutPanel1.Controls.Add(_pnlVideo, 0, 1);
			tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 2;
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 55F));
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel1.Size = new System.Drawing.Size(814, 611);
			tableLayoutPanel1.TabIndex = 2;
			// 
			// DeviceView
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = SystemColors.Control;
			Controls.Add(tableLayoutPanel1);
			Name = "DeviceView";
			Size = new System.Drawing.Size(814, 611);
			tableLayoutPanel1.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion

		private DeviceNode _deviceNode;

		// Imaging.
		private ImageDataAllocator _allocator;
		private FpsCounter _fpsCounter;
		private FpsWidget _fpsWidget;

		// Player.
		private Player _player;
		private readonly ToolbarWidget _toolbar;

		// Display.
		private ImageDataDisplayWidget _videoDisplay;

		// Playback components.
		private PlaybackComponentsFactoryBuilder _playbackComponentsFactoryBuilder;
		private Panel _pnlToolbar;
		private Panel _pnlVideo;
		private TableLayoutPanel tableLayoutPanel1;
	}
}
