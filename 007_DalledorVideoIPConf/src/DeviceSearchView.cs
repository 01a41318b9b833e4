using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using Dalledor.Verify;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.Video.IPConf
{
	/// <summary>
	/// Device search user control.
	/// </summary>
	internal partial class DeviceSearchView : UserControl
	{
		/// <summary>
		/// Represents a task, currently executed by DeviceSearchView.
		/// </summary>
		private sealed class ActiveTaskContext : IDisposable
		{
			/// <summary>
			/// CancellationTokenSource associated with the task. 
			/// </summary>
			private readonly CancellationTokenSource _cancellationTokenSource;

			public ActiveTaskContext()
			{
				// One context per search. It is disposed when that search ends, which also
				// disposes its token source.
				_cancellationTokenSource = new CancellationTokenSource();
			}

			public Task Task
			{
				get;
				set;
			}

			/// <summary>
			/// Gets a CancellationToken for the associated Task.
			/// </summary>
			public CancellationToken CancellationToken
			{
				get { return _cancellationTokenSource.Token; }
			}

			/// <summary>
			/// Cancel the task.
			/// </summary>
			public void Cancel()
			{
				_cancellationTokenSource.Cancel();
			}

			public void Dispose()
			{
				_cancellationTokenSource.Dispose();
			}
		}

		/// <summary>
		/// Represents a filter for discovered devices.
		/// </summary>
		private sealed class DevicesFilter
		{
			/// <summary>
			/// A filtering predicate, or null, if all items should match the filter.
			/// </summary>
			private readonly Predicate<IAddressScanResult> _filter;

			/// <summary>
			/// Initializes a new instance of the 
			/// <see cref="DevicesFilter"/> class with 
			/// the specified filter predicate and display name.
			/// </summary>
			/// <param name="filter">
			/// A filtering predicate, or null, if all items should match the filter</param>
			/// <param name="displayName">Display name of the filter</param>
			public DevicesFilter(
				Predicate<IAddressScanResult> filter,
				IStringSource displayName)
			{
				_filter = filter;
				DisplayName = displayName;
			}

			/// <summary>
			/// Gets the display name for this filter.
			/// </summary>
			public IStringSource DisplayName { get; }

			/// <summary>
			/// Applies the filter.
			/// </summary>
			/// <param name="result">Address scan result</param>
			/// <returns>
			/// true if the specified address scan result had passed
			/// the filter check; otherwise, false.
			/// </returns>
			public bool Filter(IAddressScanResult result)
			{
				// A null predicate matches every result.
				return _filter == null || _filter(result);
			}

			public override string ToString()
			{
				// The combo box shows items by ToString, so this is the text the user sees.
				return DisplayName.Value;
			}
		}

		/// <summary>
		/// Implements <see cref="IProgress{AddressScanProgress}"/> interface to drive progress bar.
		/// </summary>
		private sealed class ProgressBarController : IProgress<AddressScanProgress>
		{
			/// <summary>
			/// Initializes a new instance of the
			/// <see cref="ProgressBarController"/> class with
			/// the specified <see cref="System.Windows.Forms.ProgressBar"/>
			/// control.
			/// </summary>
			/// <param name="progressBar"><see cref="System.Windows.Forms.ProgressBar"/> control</param>
			public ProgressBarController(ProgressBar progressBar)
			{
				ProgressBar = progressBar;
			}

			/// <summary>
			/// Gets <see cref="System.Windows.Forms.ProgressBar"/> control.
			/// </summary>
			private ProgressBar ProgressBar { get; }

			/// <inheritdoc/>
			public void Report(AddressScanProgress value)
			{
				if (ProgressBar.IsDisposed)
					return;

				// The same marshalling as for scan results: progress may be reported from scanner
				// threads and is applied on the UI thread.
				try
				{
					if (ProgressBar.InvokeRequired)
						ProgressBar.BeginInvoke(new Action<AddressScanProgress>(Update), value);
					else
						Update(value);
				}
				catch (ObjectDisposedException)
				{ }
			}

			/// <summary>
			/// Updates progress bar.
			/// </summary>
			/// <param name="progress">Current progress</param>
			private void Update(AddressScanProgress progress)
			{
				if (!ProgressBar.IsDisposed)
				{
					// Maximum is set before Value because ProgressBar rejects a Value outside
					// Minimum..Maximum; with the order reversed, a larger processed count arriving
					// before the total grew would throw.
					ProgressBar.Maximum = progress.TotalAddresses;
					ProgressBar.Value = progress.ProcessedAddresses;
				}
			}
		}

		/// <summary>
		/// Equality comparer for IP addresses.
		/// </summary>
		private sealed class IPAddressEqualityComparer : IEqualityComparer<IPAddress>
		{
			/// <inheritdoc/>
			public bool Equals(IPAddress x, IPAddress y)
			{
				// Handle nulls
				if (x == null)
					return y == null;
				else if (y == null)
					return false;
				if (ReferenceEquals(x, y))
					return true;

				// Check the address families
				if (x.AddressFamily != y.AddressFamily)
					return false;

				// Both v4 or both v6; just compare bytes
				byte[] xBytes = x.GetAddressBytes();
				byte[] yBytes = y.GetAddressBytes();
				if (xBytes.Length != yBytes.Length)
					return false;

				for (int i = 0; i < xBytes.Length; i++)
				{
					if (xBytes[i] != yBytes[i])
						return false;
				}

				return true;
			}

			/// <inheritdoc/>
			public int GetHashCode(IPAddress obj)
			{
				// Handle nulls
				if (obj == null)
					return 0;

				byte[] addressBytes = obj.GetAddressBytes();

				// For v4, return its int representation.
				// For v6, shift/overflow would occur and may result in a skewing, but this method is not expected to be really accurate.
				if (addressBytes.Length == 4)
					return (addressBytes[0] << 24) | (addressBytes[1] << 16) | (addressBytes[2] << 8) | addressBytes[3];

				// Each byte shifts the earlier ones up, so after 16 IPv6 bytes only the last four
				// remain; for example ::1 hashes to 1, the same as 0.0.0.1. Equals still separates
				// them by address family, so this only affects bucket spread.
				int value = 0;
				for (int i = 0; i < addressBytes.Length; i++)
				{
					value <<= 8;
					value |= addressBytes[i];
				}

				return value;
			}
		}

		/// <summary>
		/// Represents a result of scanning a specified IP-address.
		/// </summary>
		private sealed class DeviceItemController
		{
			/// <summary>
			/// An IIPAddressTester implementation to use to check if the IP-address is in use.
			/// </summary>
			private IIPAddressTester _ipAddressTester;

			/// <summary>
			/// Initializes a new instance of the
			/// <see cref="DeviceItemController"/> class with the
			/// specified IP-address.
			/// </summary>
			/// <param name="deviceAddress">IP-address</param>
			public DeviceItemController(IPAddress deviceAddress)
			{
				Argument.IsNotNull(deviceAddress, nameof(deviceAddress));
				DeviceAddress = deviceAddress;
				// The first column holds only the icon. Sub-items 1 to 5 follow the designer's
				// column order: address, manufacturer, model, ping, services. Tag links the row
				// back to this controller for the selection handlers.
				Item = new ListViewItem(" ") { Tag = this };
				Item.SubItems.Add(new ListViewItem.ListViewSubItem(Item, deviceAddress.ToString()));
				Item.SubItems.Add(new ListViewItem.ListViewSubItem(Item, string.Empty));
				Item.SubItems.Add(new ListViewItem.ListViewSubItem(Item, string.Empty));
				Item.SubItems.Add(new ListViewItem.ListViewSubItem(Item, string.Empty));
				Item.SubItems.Add(new ListViewItem.ListViewSubItem(Item, string.Empty));
			}

			/// <summary>
			/// Gets or sets an IIPAddressTester implementation to use to check
			/// if the IP-address is in use.
			/// </summary>
			public IIPAddressTester IPAddressTester
			{
				get { return _ipAddressTester; }
				set
				{
					if (!ReferenceEquals(_ipAddressTester, value))
					{
						_ipAddressTester = value;
						if (_ipAddressTester != null)
							Item.ImageIndex = _ipAddressTester.IsInUse(DeviceAddress) ? 1 : 0;
						else
							Item.ImageIndex = -1;
					}
				}
			}

			/// <summary>
			/// Gets an IP-address.
			/// </summary>
			public IPAddress DeviceAddress { get; }

			/// <summary>
			/// Gets <see cref="ListViewItem"/> for the IP-address.
			/// </summary>
			public ListViewItem Item { get; }

			/// <summary>
			/// Gets the associated address scan result.
			/// </summary>
			public IAddressScanResult AddressScanResult { get; private set; }

			/// <summary>
			/// Updates the scan result.
			/// </summary>
			/// <param name="result">Value to replace the current address scan result</param>
			public void Update(IAddressScanResult result)
			{
				// Retrieve device model
				CameraModel model = result.Results
					.OfType<ICameraModelProvider>()
					.FirstOrDefault()?.CameraModel;

				// Retrieve round-trip time
				long roundTripTime = result.GetResult<System.Net.NetworkInformation.PingReply>()?.RoundtripTime ?? -1;

				// Update the item
				Item.SubItems[2].Text = model?.Manufacturer?.Name ?? string.Empty;
				Item.SubItems[3].Text = model?.Name ?? string.Empty;
				// -1 means there was no ping reply; for example 12 is shown as "12 мс", and a
				// missing reply as "--".
				Item.SubItems[4].Text = roundTripTime >= 0 ? roundTripTime + " мс" : "--";
				Item.SubItems[5].Text = GetServices(result);
				Item.ToolTipText = GetToolTip(result);

				// Assigned last. OnFoundDevice calls this right after creating a controller, so
				// every controller in the dictionary has a non-null result, which OnFilterChanged
				// relies on when it calls Filter.
				AddressScanResult = result;
			}

			/// <summary>
			/// Returns a tool tip text derived from the results of the specified scan.
			/// </summary>
			/// <param name="result">
			/// Address scan result for which the tool tip should be returned
			/// </param>
			/// <returns>
			/// Tool tip text constructed from the <c>DeviceInformation</c> field of the specified scan result.
			/// </returns>
			private static string GetToolTip(IAddressScanResult result)
			{
				StringBuilder text = null;
				foreach (IDeviceInformationProvider provider in result.Results.OfType<IDeviceInformationProvider>())
				{
					if (provider.DeviceInformation == null)
						continue;

					foreach (DeviceInformationValue value in provider.DeviceInformation)
					{
						if (value == null)
							continue;

						// The builder is created lazily so that no information yields an empty
						// string. Line breaks go only between entries, never before the first.
						if (text == null)
							text = new StringBuilder();
						else
							text.AppendLine();

						text.Append(value.ToString());
					}
				}

				return text?.ToString() ?? string.Empty;
			}

			/// <summary>
			/// Appends <paramref name="text"/> to the specified string builder.
			/// </summary>
			/// <param name="sb">
			/// <see cref="StringBuilder"/> to which the <paramref name="text"/> should be appended
			/// </param>
			/// <param name="text">Text</param>
			private static void Append(StringBuilder sb, string text)
			{
				// Produces e.g. "HTTP, RTSP, ONVIF", or an empty string when no service was found.
				if (sb.Length > 0)
					sb.Append(", ");

				sb.Append(text);
			}

			/// <summary>
			/// Returns a string representing provided services of the specified address scan result.
			/// </summary>
			/// <param name="result">
			/// Address scan result for which the string should be returned
			/// </param>
			/// <returns>
			/// A string that represents provided services of the specified address scan result
			/// </returns>
			private static string GetServices(IAddressScanResult result)
			{
				StringBuilder sb = new StringBuilder();

				// Determine if HTTP service is hosted
				if (result.GetResult<HttpScanResult>() != null)
					Append(sb, "HTTP");

				// Determine if RTSP service is hosted
				if (result.GetResult<RtspScanResult>() != null)
					Append(sb, "RTSP");

				// Determine if the device supports ONVIF
				if (result.GetResult<OnvifDeviceInfo>() != null)
					Append(sb, "ONVIF");

				return sb.ToString();
			}
		}

		/// <summary>
		/// Accumulates all devices discovered in the current search.
		/// </summary>
		private sealed class DetectedDevicesController : IObserver<IAddressScanResult>
		{
			/// <summary>
			/// Item controllers keyed by device address.
			/// </summary>
			private readonly Dictionary<IPAddress, DeviceItemController> _controllers;

			/// <summary>
			/// <see cref="System.Windows.Forms.ComboBox"/> control
			/// storing <see cref="DevicesFilter"/> items.
			/// </summary>
			private readonly ComboBox _cmbFilter;

			private IIPAddressTester _ipAddressTester;

			/// <summary>
			/// Gets or sets an IIPAddressTester implementation to use to check
			/// if an IP-address is in use.
			/// </summary>
			public IIPAddressTester IPAddressTester {
				get { return _ipAddressTester; }
				set
				{
					// Pushes the tester to existing rows so their icons refresh. Rows created
					// later receive it when they are built in OnFoundDevice.
					if (!ReferenceEquals(_ipAddressTester, value))
					{
						_ipAddressTester = value;
						foreach (var controller in _controllers.Values)
							controller.IPAddressTester = value;
					}
				}
			}

			/// <summary>
			/// Initializes a new instance of the
			/// <see cref="DetectedDevicesController"/> class with
			/// the specified <see cref="System.Windows.Forms.ListView"/>
			/// control.
			/// </summary>
			/// <param name="listView"><see cref="System.Windows.Forms.ListView"/> control</param>
			public DetectedDevicesController(ListView listView, ComboBox filter)
			{
				_controllers = new Dictionary<IPAddress, DeviceItemController>();
				_cmbFilter = filter;
				ListView = listView;

				// The filter combo is optional; without it, Filter applies only the ping and HTTP
				// rule.
				if (filter != null)
					filter.SelectedIndexChanged += OnFilterChanged;
			}

			private void OnFilterChanged(object sender, EventArgs e)
			{
				// Rebuilds the visible list from every controller seen in this session.
				// BeginUpdate/EndUpdate suppress a redraw for each added row.
				ListView.BeginUpdate();
				ListView.Items.Clear();

				foreach (var item in _controllers.Values)
				{
					if (Filter(item.AddressScanResult))
						ListView.Items.Add(item.Item);
				}

				ListView.EndUpdate();
			}

			private bool Filter(IAddressScanResult result)
			{
				// Base rule applied under every combo selection, "all devices" included: a device
				// is listed only if it answered ping successfully and has an HTTP result. The
				// selected DevicesFilter can only narrow this further.
				if (!result.HasResult<System.Net.NetworkInformation.PingReply>(r => r.Status == System.Net.NetworkInformation.IPStatus.Success))
					return false;

				if (!result.HasResult<HttpScanResult>())
					return false;

				DevicesFilter filter = _cmbFilter?.SelectedItem as DevicesFilter;

				if (filter != null)
					return filter.Filter(result);

				return true;
			}

			/// <summary>
			/// Gets <see cref="System.Windows.Forms.ListView"/> control.
			/// </summary>
			private ListView ListView { get; }

			/// <summary>
			/// Removes all devices collected so far.
			/// </summary>
			public void Clear()
			{
				_controllers.Clear();
				ListView.Items.Clear();
			}

			/// <summary>
			/// Invoked when a new device is found.
			/// </summary>
			/// <param name="value">Value indicating the success of a scan</param>
			private void OnFoundDevice(IAddressScanResult value)
			{
				// Checked again here because a queued call can run after the list view has been
				// disposed.
				if (ListView.IsDisposed)
					return;

				// Visibility is decided once, when an address is first seen, and again whenever
				// the filter changes. Later results for the same address only refresh the row's
				// text and never add or remove it.
				if (!_controllers.TryGetValue(value.Address, out DeviceItemController controller))
				{
					controller = new DeviceItemController(value.Address)
					{
						IPAddressTester = IPAddressTester
					};

					_controllers.Add(value.Address, controller);

					if (Filter(value))
						ListView.Items.Add(controller.Item);
				}

				controller.Update(value);
			}

			/// <summary>
			/// Finds a controller for a given IP-address.
			/// </summary>
			/// <param name="address">IP-address to search the controller for</param>
			/// <returns>Found controller, or null if not found</returns>
			/// <exception cref="ArgumentNullException">
			/// <para>Null argument</para>
			/// <para>-or-</para>
			/// <para><paramref name="address"/> is null.</para>
			/// </exception>
			public DeviceItemController FindController(IPAddress address)
			{
				// An address with no scan result yet yields null.
				if (!_controllers.TryGetValue(address, out DeviceItemController controller))
					return null;

				return controller;
			}

			void IObserver<IAddressScanResult>.OnCompleted()
			{ }

			void IObserver<IAddressScanResult>.OnError(Exception error)
			{ }

			void IObserver<IAddressScanResult>.OnNext(IAddressScanResult value)
			{
				// Scan results may arrive on scanner threads. BeginInvoke queues the update on the
				// UI thread without blocking the scan. The catch covers the control being disposed
				// between this check and the call.
				if (ListView.IsDisposed)
					return;

				try
				{
					// Invoke notification on the UI thread
					if (ListView.InvokeRequired)
						ListView.BeginInvoke(new Action<IAddressScanResult>(OnFoundDevice), value);
					else
						OnFoundDevice(value);
				}
				catch (ObjectDisposedException)
				{ }
			}
		}

		#region Localization

		/// <summary>
		/// Gets the <see cref="LocalizationScope"/> for <see cref="DeviceSearchView"/>.
		/// </summary>
		private static LocalizationScope LocalizationScope { get; } =
			new LocalizationScope("Video.IPConf.DeviceSearchView");

		/// <summary>
		/// Returns a localized string for the specified identifier.
		/// </summary>
		/// <param name="stringId">A string identifier</param>
		/// <param name="fallback">Optional default value to fall back to</param>
		private static string GetLocalizedString(string stringId, string fallback = null)
		{
			return Locale.Current.GetString(LocalizationScope + stringId, fallback);
		}

		#endregion

		#region Events

		/// <summary>
		/// Identifies the <see cref="ItemActivated"/> event.
		/// </summary>
		private static readonly object ItemActivatedEvent = new object();

		/// <summary>
		/// Occurs when a device item is activated.
		/// </summary>
		/// <remarks>
		/// Use the <see cref="SelectedAddressScanResult"/> property to 
		/// retrieve a scan result associated with the activated item.</remarks>
		public event EventHandler ItemActivated
		{
			add { Events.AddHandler(ItemActivatedEvent, value); }
			remove { Events.RemoveHandler(ItemActivatedEvent, value); }
		}

		private void OnItemActivated(EventArgs e)
		{
			// Handlers are stored in the component's Events list under ItemActivatedEvent; nothing
			// is raised when none are attached.
			if (Events[ItemActivatedEvent] is EventHandler handler)
				handler(this, e);
		}

		#endregion

		private readonly DetectedDevicesController _detectedDevices;
		private readonly BalloonNotificationService _notificationService;
		private readonly NetworkScanner _networkScanner;
		private readonly AddressScanOptions _scanOptions;
		private IPAddress _scanFrom;
		private IPAddress _scanTo;
		private bool _isScanFromAddressValid;
		private bool _isScanToAddressValid;

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceSearchView"/> class.
		/// </summary>
		public DeviceSearchView()
		{
			InitializeComponent();
			this.Localize(LocalizationScope);
			_cmbFilter.Items.Add(new DevicesFilter(null, new LocalizedString(LocalizationScope + "AllDevices")));
			_cmbFilter.Items.Add(new DevicesFilter(r => r.HasResult<RtspScanResult>() || r.HasResult<OnvifDeviceInfo>(), new LocalizedString(LocalizationScope + "OnlyCameras")));
			// Selecting index 0 raises SelectedIndexChanged, but the DetectedDevicesController
			// that subscribes to it is only created below, so this first selection does not
			// rebuild the list.
			_cmbFilter.SelectedIndex = 0;
			
			_detectedDevices = new DetectedDevicesController(_lstFoundDevices, _cmbFilter);
			_notificationService = new BalloonNotificationService();
			_networkScanner = new NetworkScanner(new IServiceScanner[]
			{
				new PingServiceScanner(),
				new HttpServiceScanner(),
				new RtspServiceScanner(),
				new OnvifServiceScanner()
			});

			_scanOptions = new AddressScanOptions();
			// The bold entry is Use, which raises ItemActivated just like activating a row.
			_mnuUse.Font = new System.Drawing.Font(System.Drawing.SystemFonts.MessageBoxFont, System.Drawing.FontStyle.Bold);
			_deviceContextMenu.Localize(LocalizationScope);

			// Pre-fills the range with the current subnet. The TextChanged handlers then set
			// ScanFrom/ScanTo and enable searching. With no subnet, the boxes stay empty and
			// search stays disabled.
			IPAddressRange current = IPAddressRange.GetCurrentSubnet();
			if (current != null)
			{
				_txtScanFrom.Text = current.Start.ToString();
				_txtScanTo.Text = current.End.ToString();
			}

			// Turn on double buffering to prevent flicker
			_lstFoundDevices.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(_lstFoundDevices, true, null);
		}

		/// <summary>
		/// Gets a <see cref="NetworkScanner"/> used by the view
		/// </summary>
		public NetworkScanner NetworkScanner => _networkScanner;

		/// <summary>
		/// Gets an <see cref="AddressScanOptions"/> object used by the view.
		/// </summary>
		public AddressScanOptions AddressScanOptions => _scanOptions;

		private ConfigurationContext _context;

		/// <summary>
		/// Gets or sets a <see cref="ConfigurationContext"/> providing
		/// information about local network environment and the camera to configure.
		/// </summary>
		public ConfigurationContext Context
		{
			get { return _context; }
			set
			{
				if (!ReferenceEquals(_context, value))
				{
					_context = value;
					_detectedDevices.IPAddressTester = value?.IPAddressTester;
				}
			}
		}

		private ActiveTaskContext _activeTask;

		private ActiveTaskContext ActiveTask
		{
			get { return _activeTask; }
			set
			{
				if (!ReferenceEquals(_activeTask, value))
				{
					_activeTask = value;
					// A running search locks the range inputs and shows progress and Cancel.
					// Clearing it restores the idle layout.
					if (_activeTask != null)
					{
						_pnlSearch.Enabled = false;
						_btnCancel.Enabled = true;
						_pnlProgress.Visible = true;
					}
					else
					{
						_pnlSearch.Enabled = true;
						_btnCancel.Enabled = false;
						_pnlProgress.Visible = false;
					}
				}
			}
		}

		private async void _btnSearch_Click(object sender, EventArgs e)
		{
			// Only one search runs at a time.
			if (ActiveTask != null)
				return;

			IPAddress scanFrom = ScanFrom;
			IPAddress scanTo = ScanTo;

			if (scanFrom == null)
			{
				System.Media.SystemSounds.Asterisk?.Play();
				return;
			}

			IPAddressRange range;

			// An ArgumentException from the range is reported against the end-address box.
			try
			{
				range = new IPAddressRange(scanFrom, scanTo);
			}
			catch (ArgumentException)
			{
				System.Media.SystemSounds.Asterisk?.Play();
				_notificationService.NotifyInputError(
					_txtScanTo, ToolTipIcon.Error,
					GetLocalizedString("InvalidEndAddressTitle"),
					GetLocalizedString("InvalidEndAddressMessage"));
				return;
			}

			// Ranges above 255 addresses need explicit confirmation; anything but Yes aborts the
			// search.
			if (range.Count > 255)
			{
				string message = string.Format(
					Locale.Current.Culture,
					GetLocalizedString("TooManyAddressesMessage", "Too many addresses specified ({0}).\nScanning may take a significant time.\nContinue?"),
					range.Count);
				
				if (MessageBox.Show(
					this,
					message,
					GetLocalizedString("TooManyAddressesTitle"),
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question) != DialogResult.Yes)
				{
					return;
				}
			}

			using (ActiveTaskContext context = new ActiveTaskContext())
			{
				_detectedDevices.Clear();
				Task<IReadOnlyList<IAddressScanResult>> task = _networkScanner.ScanAsync(
					new[] { range },
					new AddressScanAuth(Context.Username, Context.Password),
					_scanOptions,
					_detectedDevices,
					new ProgressBarController(_searchProgressbar),
					context.CancellationToken);

				// The task is stored on the context before it becomes the active task.
				context.Task = task;
				ActiveTask = context;

				// Any failure, including cancellation, is swallowed so the controls are always
				// returned to the idle state afterwards.
				try { await task; }
				catch { /* Ignore any exception */ }

				// ActiveTask is cleared inside the using block, before the context is disposed, so
				// the Cancel button can no longer reach a disposed CancellationTokenSource.
				ActiveTask = null;
			}
		}

		/// <summary>
		/// Gets a start IP-address used for the search.
		/// </summary>
		public IPAddress ScanFrom
		{
			get { return _scanFrom; }
			private set
			{
				// Each edit parses a new IPAddress instance, so this setter runs on every text
				// change even when the address is the same.
				if (!ReferenceEquals(_scanFrom, value))
				{
					_scanFrom = value;
					IsScanFromAddressValid = value != null;
				}
			}
		}

		/// <summary>
		/// Gets an end IP-address used for the search.
		/// </summary>
		public IPAddress ScanTo
		{
			get { return _scanTo; }
			private set
			{
				if (!ReferenceEquals(_scanTo, value))
				{
					_scanTo = value;
					IsScanToAddressValid = value != null;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating that the string represented in the "Find From"
		/// text box is a valid IP-address.
		/// </summary>
		private bool IsScanFromAddressValid
		{
			get { return _isScanFromAddressValid; }
			set
			{
				if (_isScanFromAddressValid != value)
				{
					_isScanFromAddressValid = value;
					// Search is enabled only while both boxes hold valid IPv4 addresses.
					_btnSearch.Enabled = value && IsScanToAddressValid;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating that the string represented in the "Find To"
		/// text box is a valid IP-address.
		/// </summary>
		private bool IsScanToAddressValid
		{
			get { return _isScanToAddressValid; }
			set
			{
				if (_isScanToAddressValid != value)
				{
					_isScanToAddressValid = value;
					_btnSearch.Enabled = value && IsScanFromAddressValid;
				}
			}
		}

		private void _txtScanFrom_TextChanged(object sender, EventArgs e)
		{
			// Only IPv4 text is accepted. IPv6 or unparsable input becomes null, which disables
			// the search button.
			if (!IPAddress.TryParse(_txtScanFrom.Text, out IPAddress address) || address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
				address = null;
			ScanFrom = address;
		}

		private void _txtScanTo_TextChanged(object sender, EventArgs e)
		{
			if (!IPAddress.TryParse(_txtScanTo.Text, out IPAddress address) || address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork)
				address = null;
			ScanTo = address;
		}

		private void _btnCancel_Click(object sender, EventArgs e)
		{
			// Cancel is disabled at once. The progress panel stays until the scan task actually
			// finishes.
			ActiveTask?.Cancel();
			_btnCancel.Enabled = false;
		}

		private void _mnuOpenInBrowser_Click(object sender, EventArgs e)
		{
			var controller = _lstFoundDevices.SelectedItems.Count == 1 ? _lstFoundDevices.SelectedItems[0].Tag as DeviceItemController : null;
			IPAddress address = controller?.DeviceAddress;
			if (address != null)
			{
				// Opens the device's root web page with the default handler. The returned Process,
				// if any, is disposed at once, and failures to launch are ignored.
				try { Process.Start($"http://{address}/")?.Dispose(); }
				catch { }
			}
		}

		private void _lstFoundDevices_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				_deviceContextMenu.Show(_lstFoundDevices, e.Location);
		}

		private void _lstFoundDevices_ItemActivate(object sender, EventArgs e)
		{
			OnItemActivated(e);
		}

		private void _mnuUse_Click(object sender, EventArgs e)
		{
			OnItemActivated(e);
		}

		/// <summary>
		/// Gets the address scan result of the selected item.
		/// </summary>
		public IAddressScanResult SelectedAddressScanResult
		{
			get
			{
				if (_lstFoundDevices.SelectedItems.Count != 1)
					return null;

				// Tags are always DeviceItemController, because rows are only created by that
				// class.
				return (_lstFoundDevices.SelectedItems[0].Tag as DeviceItemController).AddressScanResult;
			}
		}

		public IAddressScanResult FindScanResult(string hostName)
		{
			// Only literal IP addresses are looked up; host names are not resolved and yield null.
			if (!IPAddress.TryParse(hostName, out IPAddress address))
				return null;

			return _detectedDevices.FindController(address)?.AddressScanResult;
		}

		private void _lstFoundDevices_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_lstFoundDevices.SelectedItems.Count > 0)
			{
				_mnuOpenInBrowser.Enabled = true;
				_mnuUse.Enabled = true;
			}
			else
			{
				_mnuOpenInBrowser.Enabled = false;
				_mnuUse.Enabled = false;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The notification service is created and owned by this view, so it is disposed
				// here.
				_notificationService.Dispose();

				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
