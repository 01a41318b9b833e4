/*
 * Lists the ONVIF devices found on the network as a scrollable vertical column of tiles and
 * reports which one the user selected. When the control loads, one discovery pass runs. Each
 * response either marks an existing node as seen, or adds a new node and tile and starts that
 * node's update. When the pass ends, devices that were not seen again are removed. _devices and
 * the tile panel's children are kept index for index, and the removal step relies on that.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Dalledor.Onvif;
using Dalledor.Widgets;
using Dalledor.Widgets.Styles;

namespace Recar2.Onvif
{
	internal class DevicesSidebarView : UserControl
	{
		public DevicesSidebarView()
		{
			InitializeComponent();

			Font = System.Drawing.SystemFonts.MessageBoxFont;

			_devices = new List<DeviceNode>();
			_found = new HashSet<DeviceNode>();

			_tiles = new StackPanelWidget(WidgetFlags.None)
			{
				Orientation = Orientation.Vertical,
			};

			_svw = new ScrollViewWidget
			{
				BackColor = WhiteThemeColors.BackgroundColor,
				Layout = new WidgetLayout { Dock = DockStyle.Fill },
				Content = _tiles,
			};

			// The panel takes the scroll view's width and is anchored left and right so it follows
			// width changes; its height grows by one tile at a time instead.
			_tiles.Width = _svw.Width;
			_tiles.Layout = new WidgetLayout { Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };

			_svw.HorizontalScrollbarVisibility = ScrollBarVisibility.Never;
			_svw.VerticalScrollbar.SmallChange = 20;
			_svw.VerticalScrollbar.LargeChange = 20;
			_svw.VerticalScrollbar.Style = MSVSScrollBarStyle.Light;

			var host = new WidgetHostControl();
			host.Dock = DockStyle.Fill;
			host.Parent = this;
			host.Widget = _svw;
		}

		private readonly ScrollViewWidget _svw;

		private readonly List<DeviceNode> _devices;
		private readonly HashSet<DeviceNode> _found;

		private System.ComponentModel.IContainer components;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			UpdateList();
		}

		private readonly StackPanelWidget _tiles;

		private async void UpdateList()
		{
			Action<DiscoveredDeviceResponse> handler = OnDeviceDiscovered;

			OnDiscoveryStarted();
			// BeginInvoke marshals each response to the control's thread, and the await resumes on
			// the UI context, so the lists are touched from one thread. Discovery listens for one
			// second.
			await Dalledor.Onvif.OnvifDiscovery.DiscoverAsync(
				rsp => BeginInvoke(handler, rsp),
				TimeSpan.FromSeconds(1),
				new CancellationToken());
			OnDiscoveryCompleted();
		}

		private void OnDeviceDiscovered(DiscoveredDeviceResponse response)
		{
			// A response without addresses names no device service to reach, so it gets no tile.
			if (response.ProbeMatch.Addresses.Count == 0)
				return;

			for (int i = 0; i < _devices.Count; i++)
			{
				// Devices are matched by their first advertised address; a match is only marked as
				// seen, so it keeps its tile and state.
				if (_devices[i].DiscoveryResponse != null &&
					_devices[i].DiscoveryResponse.ProbeMatch.Addresses[0] == response.ProbeMatch.Addresses[0])
				{
					_found.Add(_devices[i]);
					return;
				}
			}

			var node = new DeviceNode
			{
				DiscoveryResponse = response,
			};

			_found.Add(node);
			_devices.Add(node);

			var tile = new DeviceTileWidget(node);
			tile.Click += OnDeviceTileClick;
			tile.Layout = new WidgetLayout { Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };

			// The panel grows by each tile's height so the scroll view can reach the new tile.
			_tiles.Height += tile.Height;
			_tiles.Children.Add(tile);

			tile.Width = _tiles.Width;

			// Starts the device query in the background; the call returns before it finishes.
			node.Update();
		}

		private DeviceTileWidget _selectedTile;

		private DeviceTileWidget SelectedTile
		{
			get => _selectedTile;
			set
			{
				if (_selectedTile != value)
				{
					if (_selectedTile != null)
					{
						_selectedTile.IsSelected = false;
					}

					_selectedTile = value;

					if (_selectedTile != null)
					{
						_selectedTile.IsSelected = true;
					}

					// Raised only on a real change, after the old tile is deselected and the new
					// one is selected.
					SelectedDeviceNodeChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public DeviceNode SelectedDeviceNode => SelectedTile?.DeviceNode;

		public event EventHandler SelectedDeviceNodeChanged;

		private void OnDeviceTileClick(object sender, EventArgs e)
		{
			SelectedTile = (DeviceTileWidget)sender;
		}

		private void OnDiscoveryStarted()
		{
			_found.Clear();
		}

		private void OnDiscoveryCompleted()
		{
			// Walks backwards so RemoveAt does not shift entries not yet checked. The same index
			// removes both the device and its tile because both lists were appended together.
			for (int i = _devices.Count - 1; i >= 0; i--)
			{
				// Nodes without a discovery response are never removed here.
				if (_devices[i].DiscoveryResponse != null && !_found.Contains(_devices[i]))
				{
					_devices.RemoveAt(i);
					_tiles.Children.RemoveAt(i);
				}
			}

			_found.Clear();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DevicesSidebarView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Name = "DevicesSidebarView";
			this.Size = new System.Drawing.Size(636, 809);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
