/*
 * A WinForms control that lets the user enter an IPv4 address range, probe it with ping, HTTP,
 * RTSP and ONVIF service scanners, and browse the devices that answer. The search handler starts
 * NetworkScanner.ScanAsync and passes it a DetectedDevicesController as the result observer and a
 * ProgressBarController as the progress sink. Both can be called off the UI thread, so each
 * marshals onto it before touching controls. ActiveTask holds the running scan's cancellation
 * source for as long as the scan is awaited and switches the footer between input mode and
 * progress mode. Double-clicking a device or choosing Use raises ItemActivated, and the host reads
 * the chosen result through SelectedAddressScanResult or FindScanResult.
 */
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Verify;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Media;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Dalledor.Video.IPConf {
    /// <summary>
    /// Hosts should assign Context before a search runs, because the search handler reads
    /// Context.Username and Context.Password when it builds the scan credentials.
    /// </summary>
    internal class DeviceSearchView : UserControl {
        /// <summary>
        /// Owns the map from address to list item and decides which items the list shows; it is
        /// built in the constructor once the filter combo has its items.
        /// </summary>
        private readonly DetectedDevicesController _detectedDevices;

        /// <summary>
        /// Parsed IPv4 start and end of the range, or null when the text box does not hold one; the
        /// two flags below mirror "not null" and drive whether Search is enabled.
        /// </summary>
        private IPAddress _scanFrom;
        private IPAddress _scanTo;
        private bool _isScanFromAddressValid;
        private bool _isScanToAddressValid;
        /// <summary>
        /// Non-null only while _btnSearch_Click is awaiting a scan; assign it through ActiveTask so
        /// the panels follow.
        /// </summary>
        private ActiveTaskContext _activeTask;

        private readonly BalloonNotificationService _notificationService;
        private readonly NetworkScanner _networkScanner;
        private readonly AddressScanOptions _scanOptions;

        private ConfigurationContext _context;

        private IContainer components;
        private ListView _lstFoundDevices;
        private ColumnHeader _colAddress;
        private ColumnHeader _colPing;
        private ColumnHeader _colServices;
        private ProgressBar _searchProgressbar;
        private Button _btnSearch;
        private Label label1;
        private Label label2;
        private Button _btnCancel;
        private Panel _pnlSearch;
        private Panel _pnlProgress;
        private TextBox _txtScanTo;
        private TextBox _txtScanFrom;
        private Panel _pnlDeviceSearch;
        private Label _lblDeviceSearch;
        private ColumnHeader _colManufacturer;
        private ColumnHeader _colModel;
        private ContextMenuStrip _deviceContextMenu;
        private ToolStripMenuItem _mnuOpenInBrowser;
        private ToolStripMenuItem _mnuUse;
        private ComboBox _cmbFilter;
        private Label _lblFilter;
        private ImageList _imglistIcons;
        private TableLayoutPanel _pnlLayout;
        private Panel _pnlHeader;
        private Panel _pnlBody;
        private Panel _pnlFooter;
        private Panel panel2;
        private Panel _pnlFilter;

        /// <summary>
        /// Every string id is prefixed with this scope, so "InvalidEndAddressTitle" is looked up as
        /// a key under "Video.IPConf.DeviceSearchView".
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.DeviceSearchView");

        /// <summary>
        /// Joins the scope and the id and asks the current locale, passing the fallback through;
        /// this gives TooManyAddressesMessage a built-in English format string.
        /// </summary>
        private static string GetLocalizedString(string stringId, string fallback = null) {
            return Locale.Current.GetString(LocalizationScope + stringId, fallback);
        }

        /// <summary>
        /// Key under which ItemActivated handlers are stored in the component's Events list instead
        /// of in a delegate field.
        /// </summary>
        private static readonly object ItemActivatedEvent = new object();

        public event EventHandler ItemActivated {
            add { Events.AddHandler(ItemActivatedEvent, value); }
            remove { Events.RemoveHandler(ItemActivatedEvent, value); }
        }

        /// <summary>
        /// Fetches the combined handler by key and invokes it with this control as sender; with no
        /// subscribers the lookup yields null and nothing runs.
        /// </summary>
        private void OnItemActivated(EventArgs e) {
            (Events[ItemActivatedEvent] as EventHandler)?.Invoke(this, e);
        }

        /// <summary>
        /// The combo gets its items and SelectedIndex = 0 before DetectedDevicesController
        /// subscribes to SelectedIndexChanged, so setting the initial index does not trigger a list
        /// rebuild.
        /// </summary>
        public DeviceSearchView() {
            InitializeComponent();
            this.Localize(LocalizationScope);
            // A null predicate makes DevicesFilter.Filter return true for every result.
            _cmbFilter.Items.Add(new DevicesFilter(null, new LocalizedString(LocalizationScope + "AllDevices")));
            // Keeps only results that carry an RTSP scan result or ONVIF device info.
            _cmbFilter.Items.Add(new DevicesFilter(
                r => r.HasResult<RtspScanResult>() || r.HasResult<OnvifDeviceInfo>(),
                new LocalizedString(LocalizationScope + "OnlyCameras")
            ));
            _cmbFilter.SelectedIndex = 0;
            _detectedDevices = new DetectedDevicesController(_lstFoundDevices, _cmbFilter);

            _notificationService = new BalloonNotificationService();

            _networkScanner = new NetworkScanner(new IServiceScanner[] {
                new PingServiceScanner(),
                new HttpServiceScanner(),
                new RtspServiceScanner(),
                new OnvifServiceScanner()
            });
            _scanOptions = new AddressScanOptions();
            // Use is shown in bold because it does the same thing as activating an item: both
            // raise ItemActivated.
            _mnuUse.Font = new Font(SystemFonts.MessageBoxFont, FontStyle.Bold);
            _deviceContextMenu.Localize(LocalizationScope);
            // Prefills the range with the current subnet when one is found; setting Text fires the
            // TextChanged handlers, which parse the addresses and can enable Search.
            var networkAddressRange = IPAddressRange.GetCurrentSubnet();
            if (networkAddressRange != null) {
                _txtScanFrom.Text = networkAddressRange.Start.ToString();
                _txtScanTo.Text = networkAddressRange.End.ToString();
            }
            // DoubleBuffered is a protected Control property, so reflection is used to switch it
            // on for the list view; this cuts flicker while rows are added and refreshed during a
            // scan.
            _lstFoundDevices.GetType().GetProperty("DoubleBuffered", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(_lstFoundDevices, true, null);
        }

        public NetworkScanner NetworkScanner {
            get { return _networkScanner; }
        }

        public AddressScanOptions AddressScanOptions {
            get { return _scanOptions; }
        }

        /// <summary>
        /// Changing the context pushes its IPAddressTester down to every device item, which
        /// recomputes each item's in-use icon.
        /// </summary>
        public ConfigurationContext Context {
            get { return _context; }
            set {
                if (_context != value) {
                    _context = value;
                    _detectedDevices.IPAddressTester = value?.IPAddressTester;
                }
            }
        }

        /// <summary>
        /// Pairs one scan task with its own CancellationTokenSource; the using block in the search
        /// handler disposes it once the scan has finished and ActiveTask has been cleared.
        /// </summary>
        private sealed class ActiveTaskContext : IDisposable {
            private readonly CancellationTokenSource _cancellationTokenSource;

            public ActiveTaskContext() {
                _cancellationTokenSource = new CancellationTokenSource();
            }

            public Task Task { get; set; }

            public CancellationToken CancellationToken {
                get { return _cancellationTokenSource.Token; }
            }

            public void Cancel() {
                _cancellationTokenSource.Cancel();
            }

            public void Dispose() {
                _cancellationTokenSource.Dispose();
            }
        }

        /// <summary>
        /// One entry of the filter combo; the combo displays ToString, which returns the localized
        /// name.
        /// </summary>
        private sealed class DevicesFilter {
            private readonly Predicate<IAddressScanResult> _filter;

            public DevicesFilter(Predicate<IAddressScanResult> filter, IStringSource displayName) {
                _filter = filter;
                DisplayName = displayName;
            }

            public IStringSource DisplayName { get; }

            public bool Filter(IAddressScanResult result) {
                return _filter == null || _filter(result);
            }
            
            public override string ToString() {
                return DisplayName.Value;
            }
        }

        /// <summary>
        /// A non-null value disables the range inputs, enables Stop and shows the progress panel;
        /// null reverses all three. The equality check skips updates when nothing changed.
        /// </summary>
        private ActiveTaskContext ActiveTask {
            get { return _activeTask; }
            set {
                if (_activeTask != value) {
                    _activeTask = value;
                    if (_activeTask != null) {
                        _pnlSearch.Enabled = false;
                        _btnCancel.Enabled = true;
                        _pnlProgress.Visible = true;
                    }
                    else {
                        _pnlSearch.Enabled = true;
                        _btnCancel.Enabled = false;
                        _pnlProgress.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Steps: refuse to start while a scan runs, check the inputs, ask for confirmation on
        /// large ranges, then run one scan and wait for it. Results and progress arrive through the
        /// observer and progress objects while the await is pending.
        /// </summary>
        private async void _btnSearch_Click(object sender, System.EventArgs e) {
            if (ActiveTask != null) {
                return;
            }
            var scanFrom = ScanFrom;
            var scanTo = ScanTo;
            // With no valid start address the handler only plays a sound; the Search button is
            // normally disabled in that state anyway.
            if (scanFrom == null) {
                if (OperatingSystem.IsWindows()) {
                    SystemSounds.Asterisk?.Play();
                }
                return;
            }
            IPAddressRange scanRange;
            // An ArgumentException from building the range is reported as a problem with the end
            // address, with a balloon on that text box.
            try {
                scanRange = new IPAddressRange(scanFrom, scanTo);
            }
            catch (ArgumentException) {
                if (OperatingSystem.IsWindows()) {
                    SystemSounds.Asterisk?.Play();
                }
                _notificationService.NotifyInputError(_txtScanTo, ToolTipIcon.Error, GetLocalizedString("InvalidEndAddressTitle"), GetLocalizedString("InvalidEndAddressMessage"));
                return;
            }
            // Confirmation is asked only above 255 addresses: a range whose Count is 256 asks
            // first, and one of 255 starts straight away.
            if (scanRange.Count > 255) {
                var message = string.Format(
                    Locale.Current.Culture,
                    GetLocalizedString("TooManyAddressesMessage", "Too many addresses specified ({0}).\nScanning may take a significant time.\nContinue?"),
                    scanRange.Count
                );
                if (MessageBox.Show(this, message, GetLocalizedString("TooManyAddressesTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) {
                    return;
                }
            }
            // Credentials are sent only when the context has a user name; otherwise the scan gets
            // null auth.
            var auth = Context.Username != null ? new AddressScanAuth(Context.Username, Context.Password) : null;
            using (var activeTaskContext = new ActiveTaskContext()) {
                // Results from a previous scan are dropped before the new one starts.
                _detectedDevices.Clear();
                var task = _networkScanner.ScanAsync(
                    new[] { scanRange }, 
                    auth,
                    _scanOptions,
                    _detectedDevices,
                    new ProgressBarController(_searchProgressbar),
                    activeTaskContext.CancellationToken
                );
                // The task is stored and ActiveTask set only after ScanAsync has returned it, and
                // setting ActiveTask is what switches the UI into progress mode.
                activeTaskContext.Task = task;
                ActiveTask = activeTaskContext;
                try {
                    // Any failure, including cancellation, is swallowed so the UI always returns
                    // to idle. ActiveTask is cleared before the using block disposes the token
                    // source, so Stop cannot reach a disposed source.
                    await task;
                }
                catch {
                    // ignored
                }
                ActiveTask = null;
            }
        }

        /// <summary>
        /// Written only by the text-changed handler; the public getter exposes the last valid start
        /// address or null.
        /// </summary>
        public IPAddress ScanFrom {
            get { return _scanFrom; }
            private set {
                if (_scanFrom != value) {
                    _scanFrom = value;
                    IsScanFromAddressValid = value != null;
                }
            }
        }

        public IPAddress ScanTo {
            get { return _scanTo; }
            private set {
                if (_scanTo != value) {
                    _scanTo = value;
                    IsScanToAddressValid = value != null;
                }
            }
        }

        /// <summary>
        /// Search is enabled only while both addresses are valid; each flag re-evaluates the pair
        /// when it changes.
        /// </summary>
        private bool IsScanFromAddressValid {
            get { return _isScanFromAddressValid; }
            set {
                if (_isScanFromAddressValid != value) {
                    _isScanFromAddressValid = value;
                    _btnSearch.Enabled = value && IsScanToAddressValid;
                }
            }
        }

        private bool IsScanToAddressValid {
            get { return _isScanToAddressValid; }
            set {
                if (_isScanToAddressValid != value) {
                    _isScanToAddressValid = value;
                    _btnSearch.Enabled = value && IsScanFromAddressValid;
                }
            }
        }

        /// <summary>
        /// TryParse leaves address null on failure, and IPv6 results are discarded as well. For
        /// example "::1" parses but still yields null, which disables Search.
        /// </summary>
        private void _txtScanFrom_TextChanged(object sender, System.EventArgs e) {
            IPAddress address;
            IPAddress.TryParse(_txtScanFrom.Text, out address);
            if (address != null && address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork) {
                address = null;
            }
            ScanFrom = address;
        }

        private void _txtScanTo_TextChanged(object sender, System.EventArgs e) {
            IPAddress address;
            IPAddress.TryParse(_txtScanTo.Text, out address);
            if (address != null && address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetwork) {
                address = null;
            }
            ScanTo = address;
        }

        /// <summary>
        /// Disables Stop at once so it cannot be pressed again; ActiveTask stays set, and the
        /// panels stay in progress mode, until the awaited scan ends.
        /// </summary>
        private void _btnCancel_Click(object sender, System.EventArgs e) {
            ActiveTask?.Cancel();
            _btnCancel.Enabled = false;
        }

        private void _mnuOpenInBrowser_Click(object sender, System.EventArgs e) {
            var selectedItem = _lstFoundDevices.SelectedItems.Count == 1 ? _lstFoundDevices.SelectedItems[0] : null;
            var selectedAddress = (selectedItem?.Tag as DeviceItemController)?.DeviceAddress;
            if (selectedAddress != null) {
                var url = "http://" + selectedAddress + "/";
                try {
                    Process.Start(new ProcessStartInfo(url) { UseShellExecute = true })?.Dispose();
                }
                catch {
                }
            }
        }

        /// <summary>
        /// Report can be called from the scanner's thread. It posts Update to the UI thread with
        /// BeginInvoke and skips or ignores a progress bar that was disposed while the scan was
        /// running.
        /// </summary>
        private sealed class ProgressBarController : IProgress<AddressScanProgress> {
            public ProgressBarController(ProgressBar progressBar) {
                ProgressBar = progressBar;
            }

            private ProgressBar ProgressBar { get; }

            public void Report(AddressScanProgress value) {
                if (this.ProgressBar.IsDisposed) {
                    return;
                }
                try {
                    if (this.ProgressBar.InvokeRequired) {
                        this.ProgressBar.BeginInvoke((Action<AddressScanProgress>)Update, value);
                    }
                    else {
                        Update(value);
                    }
                }
                catch (ObjectDisposedException) {
                }
            }

            /// <summary>
            /// Maximum is set before Value so the new value fits the new range; for example, with
            /// 254 total and 10 processed the bar shows 10 of 254.
            /// </summary>
            private void Update(AddressScanProgress progress) {
                if (!this.ProgressBar.IsDisposed) {
                    this.ProgressBar.Maximum = progress.TotalAddresses;
                    this.ProgressBar.Value = progress.ProcessedAddresses;
                }
            }
        }

        /// <summary>
        /// Treats two addresses as equal when their families match and their bytes match one for
        /// one; two nulls are equal.
        /// </summary>
        private sealed class IPAddressEqualityComparer : IEqualityComparer<IPAddress> {
            public bool Equals(IPAddress x, IPAddress y) {
                if (x == null) {
                    return y == null;
                }
                if (y == null) {
                    return false;
                }
                if (x == y) {
                    return true;
                }
                if (x.AddressFamily != y.AddressFamily) {
                    return false;
                }
                byte[] xb = x.GetAddressBytes();
                byte[] yb = y.GetAddressBytes();
                if (xb.Length != yb.Length) {
                    return false;
                }
                for (int i = 0; i < xb.Length; i++) {
                    if (xb[i] != yb[i]) {
                        return false;
                    }
                }
                return true;
            }

            public int GetHashCode(IPAddress obj) {
                if (obj == null) {
                    return 0;
                }
                var bytes = obj.GetAddressBytes();
                if (bytes.Length == 4) {
                    return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
                }
                int result = 0;
                for (int i = 0; i < bytes.Length; i++) {
                    result <<= 8;
                    result |= bytes[i];
                }
                return result;
            }
        }

        /// <summary>
        /// One instance per scanned address. Its list row has six cells (icon, address,
        /// manufacturer, model, ping, services), and the row's Tag points back to this object so a
        /// selected row can be mapped to its result.
        /// </summary>
        private sealed class DeviceItemController {
            private IIPAddressTester _ipAddressTester;

            public DeviceItemController(IPAddress deviceAddress) {
                Argument.IsNotNull(deviceAddress, nameof(deviceAddress));

                DeviceAddress = deviceAddress;

                // The first cell holds only the state icon.
                Item = new ListViewItem(" ") { Tag = this };
                Item.SubItems.Add(new ListViewItem.ListViewSubItem(Item, deviceAddress.ToString()));
                Item.SubItems.Add(new ListViewItem.ListViewSubItem(Item, ""));
                Item.SubItems.Add(new ListViewItem.ListViewSubItem(Item, ""));
                Item.SubItems.Add(new ListViewItem.ListViewSubItem(Item, ""));
                Item.SubItems.Add(new ListViewItem.ListViewSubItem(Item, ""));
            }

            /// <summary>
            /// Image 1 (blue bullet) when the tester reports the address in use, 0 (white bullet)
            /// when not, and -1 for no icon when there is no tester.
            /// </summary>
            public IIPAddressTester IPAddressTester {
                get { return _ipAddressTester; }
                set {
                    if (_ipAddressTester != value) {
                        _ipAddressTester = value;
                        if (_ipAddressTester != null) {
                            Item.ImageIndex = _ipAddressTester.IsInUse(DeviceAddress) ? 1 : 0;
                        }
                        else {
                            Item.ImageIndex = -1;
                        }
                    }
                }
            }

            public IPAddress DeviceAddress { get; }

            public ListViewItem Item { get; }

            public IAddressScanResult AddressScanResult { get; private set; }

            /// <summary>
            /// Runs for every result received for this address and overwrites all cells each time.
            /// The first camera-model provider wins, and without a PingReply the round-trip time
            /// stays -1 and the ping cell shows "--".
            /// </summary>
            public void Update(IAddressScanResult result) {
                var cameraModel = result.Results.OfType<ICameraModelProvider>().FirstOrDefault()?.CameraModel;

                var pingReply = result.GetResult<System.Net.NetworkInformation.PingReply>();
                var pingRoundTripTime = pingReply?.RoundtripTime ?? -1;

                this.Item.SubItems[2].Text = cameraModel?.Manufacturer?.Name ?? String.Empty;
                this.Item.SubItems[3].Text = cameraModel?.Name ?? String.Empty;
                this.Item.SubItems[4].Text = pingRoundTripTime >= 0 ? pingRoundTripTime.ToString() + " мс" : "--";
                this.Item.SubItems[5].Text = GetServices(result);
                this.Item.ToolTipText = GetToolTip(result);

                this.AddressScanResult = result;
            }

            /// <summary>
            /// Joins the text of every non-null device-information entry, one per line. The builder
            /// is created on the first entry, so line breaks go only between entries; with no
            /// entries the result is an empty string.
            /// </summary>
            private static string GetToolTip(IAddressScanResult result) {
                StringBuilder sb = null;
                foreach (var value in result.Results.OfType<IDeviceInformationProvider>()) {
                    if (value.DeviceInformation != null) {
                        foreach (var valueInfo in value.DeviceInformation) {
                            if (valueInfo != null) {
                                if (sb == null) {
                                    sb = new StringBuilder();
                                }
                                else {
                                    sb.AppendLine();
                                }
                                sb.Append(valueInfo.ToString());
                            }
                        }
                    }
                }
                return sb?.ToString() ?? String.Empty;
            }

            /// <summary>
            /// Puts ", " before every entry except the first.
            /// </summary>
            private static void Append(StringBuilder sb, string text) {
                if (sb.Length > 0) {
                    sb.Append(", ");
                }
                sb.Append(text);
            }

            /// <summary>
            /// Lists the detected services in a fixed order, so a device with HTTP and ONVIF
            /// results shows "HTTP, ONVIF".
            /// </summary>
            private static string GetServices(IAddressScanResult result) {
                var sb = new StringBuilder();
                if (result.GetResult<HttpScanResult>() != null) {
                    Append(sb, "HTTP");
                }
                if (result.GetResult<RtspScanResult>() != null) {
                    Append(sb, "RTSP");
                }
                if (result.GetResult<OnvifDeviceInfo>() != null) {
                    Append(sb, "ONVIF");
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Null unless exactly one row is selected; the list does not allow multi-select.
        /// </summary>
        public IAddressScanResult SelectedAddressScanResult {
            get {
                if (_lstFoundDevices.SelectedItems.Count != 1) {
                    return null;
                }
                return (_lstFoundDevices.SelectedItems[0].Tag as DeviceItemController).AddressScanResult;
            }
        }

        /// <summary>
        /// Only IP literals are accepted, and no name resolution is done. The parsed address finds
        /// the stored controller because IPAddress compares by value in dictionary lookups.
        /// </summary>
        public IAddressScanResult FindScanResult(string hostName) {
            if (!IPAddress.TryParse(hostName, out var deviceAddress)) {
                return null;
            }
            return _detectedDevices.FindController(deviceAddress)?.AddressScanResult;
        }

        /// <summary>
        /// Receives scan results as an IObserver. It keeps every address's controller, even ones
        /// the filter hides, so changing the filter can bring hidden rows back.
        /// </summary>
        private sealed class DetectedDevicesController : IObserver<IAddressScanResult> {
            private readonly Dictionary<IPAddress, DeviceItemController> _controllers;
            private readonly ComboBox _cmbFilter;
            private IIPAddressTester _ipAddressTester;

            public IIPAddressTester IPAddressTester {
                get { return _ipAddressTester; }
                set {
                    if (_ipAddressTester != value) {
                        _ipAddressTester = value;
                        foreach (var controller in _controllers.Values) {
                            controller.IPAddressTester = value;
                        }
                    }
                }
            }

            /// <summary>
            /// Subscribes to the combo so that choosing another filter rebuilds the visible rows.
            /// </summary>
            public DetectedDevicesController(ListView listView, ComboBox filter) {
                _controllers = new Dictionary<IPAddress, DeviceItemController>();
                _cmbFilter = filter;
                ListView = listView;
                if (filter != null) {
                    filter.SelectedIndexChanged += OnFilterChanged;
                }
            }

            /// <summary>
            /// Rebuilds the list from all stored controllers inside BeginUpdate/EndUpdate,
            /// re-applying the filter to each controller's latest result.
            /// </summary>
            private void OnFilterChanged(object sender, EventArgs e) {
                this.ListView.BeginUpdate();
                this.ListView.Items.Clear();
                foreach (var controller in _controllers.Values) {
                    if (Filter(controller.AddressScanResult)) {
                        this.ListView.Items.Add(controller.Item);
                    }
                }
                this.ListView.EndUpdate();
            }

            /// <summary>
            /// A row is shown only if a successful ping reply and an HTTP result are both present,
            /// and the selected combo filter then accepts the result. A device with RTSP alone, or
            /// one that did not answer ping, stays hidden.
            /// </summary>
            private bool Filter(IAddressScanResult result) {
                if (!result.HasResult<System.Net.NetworkInformation.PingReply>(r => r.Status == System.Net.NetworkInformation.IPStatus.Success)) {
                    return false;
                }

                if (!result.HasResult<HttpScanResult>()) {
                    return false;
                }

                var devicesFilter = _cmbFilter?.SelectedItem as DevicesFilter;
                return devicesFilter == null || devicesFilter.Filter(result);
            }

            private ListView ListView { get; }

            /// <summary>
            /// Empties both the map and the visible list; the search handler calls this before each
            /// new scan.
            /// </summary>
            public void Clear() {
                _controllers.Clear();
                this.ListView.Items.Clear();
            }

            /// <summary>
            /// Runs on the UI thread. A new address gets a controller carrying the current tester,
            /// and its row is added only if this first result passes the filter. Later results for
            /// the same address update the cells without re-checking visibility, which is
            /// re-evaluated only on a filter change.
            /// </summary>
            private void OnFoundDevice(IAddressScanResult value) {
                if (this.ListView.IsDisposed) {
                    return;
                }

                if (!_controllers.TryGetValue(value.Address, out var controller)) {
                    controller = new DeviceItemController(value.Address) {
                        IPAddressTester = IPAddressTester
                    };
                    _controllers.Add(value.Address, controller);
                    if (Filter(value)) {
                        this.ListView.Items.Add(controller.Item);
                    }
                }
                controller.Update(value);
            }

            public DeviceItemController FindController(IPAddress address) {
                if (!_controllers.TryGetValue(address, out var controller)) {
                    return null;
                }
                return controller;
            }

            /// <summary>
            /// Completion and errors need no handling here: the search handler sees the end of the
            /// scan by awaiting the task.
            /// </summary>
            void IObserver<IAddressScanResult>.OnCompleted() {
            }

            void IObserver<IAddressScanResult>.OnError(Exception error) {
            }

            /// <summary>
            /// Called from the scanner. It hands the result to the UI thread, unless the list has
            /// already been disposed, and ignores disposal that races with the post.
            /// </summary>
            void IObserver<IAddressScanResult>.OnNext(IAddressScanResult value) {
                if (this.ListView.IsDisposed) {
                    return;
                }
                try {
                    if (this.ListView.InvokeRequired) {
                        this.ListView.BeginInvoke((Action<IAddressScanResult>)OnFoundDevice, value);
                    }
                    else {
                        OnFoundDevice(value);
                    }
                }
                catch (ObjectDisposedException) {
                }
            }
        }

        /// <summary>
        /// Use and Open in browser are available only while a row is selected.
        /// </summary>
        private void _lstFoundDevices_SelectedIndexChanged(object sender, System.EventArgs e) {
            if (_lstFoundDevices.SelectedItems.Count > 0) {
                _mnuOpenInBrowser.Enabled = true;
                _mnuUse.Enabled = true;
            }
            else {
                _mnuOpenInBrowser.Enabled = false;
                _mnuUse.Enabled = false;
            }
        }

        /// <summary>
        /// A right click opens the menu at the cursor wherever it lands; the menu items still
        /// follow the selection state.
        /// </summary>
        private void _lstFoundDevices_MouseDown(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Right) {
                _deviceContextMenu.Show(_lstFoundDevices, e.Location);
            }
        }

        private void _lstFoundDevices_ItemActivate(object sender, EventArgs e) {
            OnItemActivated(e);
        }

        private void _mnuUse_Click(object sender, EventArgs e) {
            OnItemActivated(e);
        }

        /// <summary>
        /// Disposes the balloon service, which is not in components, along with the designer
        /// components.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                _notificationService.Dispose();
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. The header holds the title and filter, the body holds the
        /// device list, and the footer holds the range inputs plus a progress panel that starts
        /// hidden; Search and Stop both start disabled.
        /// </summary>
        private void InitializeComponent() {
            this.components = new Container();
            ColumnHeader colIcon;
            var resources = new ComponentResourceManager(typeof(DeviceSearchView));
            this._lstFoundDevices = new ListView();
            this._colAddress = new ColumnHeader();
            this._colManufacturer = new ColumnHeader();
            this._colModel = new ColumnHeader();
            this._colPing = new ColumnHeader();
            this._colServices = new ColumnHeader();
            this._imglistIcons = new ImageList(this.components);
            this._searchProgressbar = new ProgressBar();
            this._btnSearch = new Button();
            this.label1 = new Label();
            this.label2 = new Label();
            this._btnCancel = new Button();
            this._pnlSearch = new Panel();
            this._txtScanTo = new TextBox();
            this._txtScanFrom = new TextBox();
            this._cmbFilter = new ComboBox();
            this._lblFilter = new Label();
            this._pnlProgress = new Panel();
            this._pnlDeviceSearch = new Panel();
            this._lblDeviceSearch = new Label();
            this.panel2 = new Panel();
            this._deviceContextMenu = new ContextMenuStrip(this.components);
            this._mnuUse = new ToolStripMenuItem();
            this._mnuOpenInBrowser = new ToolStripMenuItem();
            this._pnlLayout = new TableLayoutPanel();
            this._pnlHeader = new Panel();
            this._pnlFilter = new Panel();
            this._pnlBody = new Panel();
            this._pnlFooter = new Panel();
            colIcon = new ColumnHeader();
            this._pnlSearch.SuspendLayout();
            this._pnlProgress.SuspendLayout();
            this._pnlDeviceSearch.SuspendLayout();
            this._deviceContextMenu.SuspendLayout();
            this._pnlLayout.SuspendLayout();
            this._pnlHeader.SuspendLayout();
            this._pnlFilter.SuspendLayout();
            this._pnlBody.SuspendLayout();
            this._pnlFooter.SuspendLayout();
            this.SuspendLayout();
            // 
            // colIcon
            // 
            colIcon.Text = "";
            colIcon.Width = 25;
            // 
            // _lstFoundDevices
            // 
            this._lstFoundDevices.Columns.AddRange(new ColumnHeader[] {
                colIcon,
                this._colAddress,
                this._colManufacturer,
                this._colModel,
                this._colPing,
                this._colServices});
            this._lstFoundDevices.Dock = DockStyle.Fill;
            this._lstFoundDevices.FullRowSelect = true;
            this._lstFoundDevices.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this._lstFoundDevices.HideSelection = false;
            this._lstFoundDevices.Location = new Point(0, 0);
            this._lstFoundDevices.MultiSelect = false;
            this._lstFoundDevices.Name = "_lstFoundDevices";
            this._lstFoundDevices.ShowItemToolTips = true;
            this._lstFoundDevices.Size = new Size(634, 218);
            this._lstFoundDevices.SmallImageList = this._imglistIcons;
            this._lstFoundDevices.TabIndex = 27;
            this._lstFoundDevices.UseCompatibleStateImageBehavior = false;
            this._lstFoundDevices.View = View.Details;
            this._lstFoundDevices.ItemActivate += new EventHandler(this._lstFoundDevices_ItemActivate);
            this._lstFoundDevices.SelectedIndexChanged += new EventHandler(this._lstFoundDevices_SelectedIndexChanged);
            this._lstFoundDevices.MouseDown += new MouseEventHandler(this._lstFoundDevices_MouseDown);
            // 
            // _colAddress
            // 
            this._colAddress.Text = "%Address%";
            this._colAddress.Width = 100;
            // 
            // _colManufacturer
            // 
            this._colManufacturer.Text = "%Manufacturer%";
            this._colManufacturer.Width = 150;
            // 
            // _colModel
            // 
            this._colModel.Text = "%Model%";
            this._colModel.Width = 150;
            // 
            // _colPing
            // 
            this._colPing.Text = "%Ping%";
            this._colPing.TextAlign = HorizontalAlignment.Right;
            // 
            // _colServices
            // 
            this._colServices.Text = "%Services%";
            this._colServices.Width = 125;
            // 
            // _imglistIcons
            // 
            this._imglistIcons.ImageStream = (ImageListStreamer)resources.GetObject("_imglistIcons.ImageStream");
            this._imglistIcons.TransparentColor = Color.Transparent;
            this._imglistIcons.Images.SetKeyName(0, "bullet_white.png");
            this._imglistIcons.Images.SetKeyName(1, "bullet_blue.png");
            // 
            // _searchProgressbar
            // 
            this._searchProgressbar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._searchProgressbar.Location = new Point(0, 2);
            this._searchProgressbar.Name = "_searchProgressbar";
            this._searchProgressbar.Size = new Size(555, 21);
            this._searchProgressbar.TabIndex = 26;
            // 
            // _btnSearch
            // 
            this._btnSearch.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._btnSearch.Enabled = false;
            this._btnSearch.FlatStyle = FlatStyle.System;
            this._btnSearch.Location = new Point(560, 1);
            this._btnSearch.Name = "_btnSearch";
            this._btnSearch.Size = new Size(75, 23);
            this._btnSearch.TabIndex = 35;
            this._btnSearch.Text = "%Find%";
            this._btnSearch.UseVisualStyleBackColor = true;
            this._btnSearch.Click += new EventHandler(this._btnSearch_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(-1, 5);
            this.label1.Name = "label1";
            this.label1.Size = new Size(55, 13);
            this.label1.TabIndex = 28;
            this.label1.Text = "%Range%";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(172, 5);
            this.label2.Name = "label2";
            this.label2.Size = new Size(10, 13);
            this.label2.TabIndex = 31;
            this.label2.Text = "-";
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._btnCancel.Enabled = false;
            this._btnCancel.FlatStyle = FlatStyle.System;
            this._btnCancel.Location = new Point(560, 1);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new Size(75, 23);
            this._btnCancel.TabIndex = 36;
            this._btnCancel.Text = "%Stop%";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new EventHandler(this._btnCancel_Click);
            // 
            // _pnlSearch
            // 
            this._pnlSearch.Controls.Add(this._txtScanTo);
            this._pnlSearch.Controls.Add(this._txtScanFrom);
            this._pnlSearch.Controls.Add(this._btnSearch);
            this._pnlSearch.Controls.Add(this.label1);
            this._pnlSearch.Controls.Add(this.label2);
            this._pnlSearch.Dock = DockStyle.Top;
            this._pnlSearch.Location = new Point(0, 6);
            this._pnlSearch.Name = "_pnlSearch";
            this._pnlSearch.Size = new Size(634, 25);
            this._pnlSearch.TabIndex = 33;
            // 
            // _txtScanTo
            // 
            this._txtScanTo.Location = new Point(188, 2);
            this._txtScanTo.Name = "_txtScanTo";
            this._txtScanTo.Size = new Size(100, 20);
            this._txtScanTo.TabIndex = 33;
            this._txtScanTo.TextChanged += new EventHandler(this._txtScanTo_TextChanged);
            // 
            // _txtScanFrom
            // 
            this._txtScanFrom.Location = new Point(66, 2);
            this._txtScanFrom.Name = "_txtScanFrom";
            this._txtScanFrom.Size = new Size(100, 20);
            this._txtScanFrom.TabIndex = 32;
            this._txtScanFrom.TextChanged += new EventHandler(this._txtScanFrom_TextChanged);
            // 
            // _cmbFilter
            // 
            this._cmbFilter.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._cmbFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbFilter.FormattingEnabled = true;
            this._cmbFilter.Location = new Point(93, 1);
            this._cmbFilter.Margin = new Padding(0);
            this._cmbFilter.Name = "_cmbFilter";
            this._cmbFilter.Size = new Size(156, 21);
            this._cmbFilter.TabIndex = 26;
            // 
            // _lblFilter
            // 
            this._lblFilter.AutoSize = true;
            this._lblFilter.Location = new Point(3, 4);
            this._lblFilter.Name = "_lblFilter";
            this._lblFilter.Size = new Size(45, 13);
            this._lblFilter.TabIndex = 34;
            this._lblFilter.Text = "%Filter%";
            // 
            // _pnlProgress
            // 
            this._pnlProgress.Controls.Add(this._searchProgressbar);
            this._pnlProgress.Controls.Add(this._btnCancel);
            this._pnlProgress.Dock = DockStyle.Bottom;
            this._pnlProgress.Location = new Point(0, 34);
            this._pnlProgress.Margin = new Padding(0);
            this._pnlProgress.Name = "_pnlProgress";
            this._pnlProgress.Size = new Size(634, 24);
            this._pnlProgress.TabIndex = 34;
            this._pnlProgress.Visible = false;
            // 
            // _pnlDeviceSearch
            // 
            this._pnlDeviceSearch.Controls.Add(this._lblDeviceSearch);
            this._pnlDeviceSearch.Controls.Add(this.panel2);
            this._pnlDeviceSearch.Dock = DockStyle.Left;
            this._pnlDeviceSearch.Location = new Point(0, 0);
            this._pnlDeviceSearch.Margin = new Padding(0);
            this._pnlDeviceSearch.Name = "_pnlDeviceSearch";
            this._pnlDeviceSearch.Size = new Size(384, 30);
            this._pnlDeviceSearch.TabIndex = 35;
            // 
            // _lblDeviceSearch
            // 
            this._lblDeviceSearch.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._lblDeviceSearch.AutoSize = true;
            this._lblDeviceSearch.Location = new Point(-3, 4);
            this._lblDeviceSearch.Name = "_lblDeviceSearch";
            this._lblDeviceSearch.Size = new Size(91, 13);
            this._lblDeviceSearch.TabIndex = 0;
            this._lblDeviceSearch.Text = "%DeviceSearch%";
            this._lblDeviceSearch.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // panel2
            // 
            this.panel2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.panel2.BackColor = SystemColors.ControlLight;
            this.panel2.Location = new Point(17, 12);
            this.panel2.Name = "panel2";
            this.panel2.Size = new Size(363, 1);
            this.panel2.TabIndex = 2;
            // 
            // _deviceContextMenu
            // 
            this._deviceContextMenu.ImageScalingSize = new Size(24, 24);
            this._deviceContextMenu.Items.AddRange(new ToolStripItem[] {
                this._mnuUse,
                this._mnuOpenInBrowser});
            this._deviceContextMenu.Name = "_deviceContextMenu";
            this._deviceContextMenu.Size = new Size(176, 48);
            // 
            // _mnuUse
            // 
            this._mnuUse.Name = "_mnuUse";
            this._mnuUse.Size = new Size(175, 22);
            this._mnuUse.Text = "%Use%";
            this._mnuUse.Click += new EventHandler(this._mnuUse_Click);
            // 
            // _mnuOpenInBrowser
            // 
            this._mnuOpenInBrowser.Name = "_mnuOpenInBrowser";
            this._mnuOpenInBrowser.Size = new Size(175, 22);
            this._mnuOpenInBrowser.Text = "%OpenInBrowser%";
            this._mnuOpenInBrowser.Click += new EventHandler(this._mnuOpenInBrowser_Click);
            // 
            // _pnlLayout
            // 
            this._pnlLayout.ColumnCount = 1;
            this._pnlLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._pnlLayout.Controls.Add(this._pnlHeader, 0, 0);
            this._pnlLayout.Controls.Add(this._pnlBody, 0, 1);
            this._pnlLayout.Controls.Add(this._pnlFooter, 0, 2);
            this._pnlLayout.Dock = DockStyle.Fill;
            this._pnlLayout.Location = new Point(0, 0);
            this._pnlLayout.Margin = new Padding(0);
            this._pnlLayout.Name = "_pnlLayout";
            this._pnlLayout.RowCount = 3;
            this._pnlLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 9.803922F));
            this._pnlLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 71.24183F));
            this._pnlLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 18.68671F));
            this._pnlLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._pnlLayout.Size = new Size(634, 306);
            this._pnlLayout.TabIndex = 36;
            // 
            // _pnlHeader
            // 
            this._pnlHeader.Controls.Add(this._pnlFilter);
            this._pnlHeader.Controls.Add(this._pnlDeviceSearch);
            this._pnlHeader.Dock = DockStyle.Fill;
            this._pnlHeader.Location = new Point(0, 0);
            this._pnlHeader.Margin = new Padding(0);
            this._pnlHeader.Name = "_pnlHeader";
            this._pnlHeader.Size = new Size(634, 30);
            this._pnlHeader.TabIndex = 37;
            // 
            // _pnlFilter
            // 
            this._pnlFilter.Controls.Add(this._cmbFilter);
            this._pnlFilter.Controls.Add(this._lblFilter);
            this._pnlFilter.Dock = DockStyle.Right;
            this._pnlFilter.Location = new Point(385, 0);
            this._pnlFilter.Name = "_pnlFilter";
            this._pnlFilter.Size = new Size(249, 30);
            this._pnlFilter.TabIndex = 36;
            // 
            // _pnlBody
            // 
            this._pnlBody.Controls.Add(this._lstFoundDevices);
            this._pnlBody.Dock = DockStyle.Fill;
            this._pnlBody.Location = new Point(0, 30);
            this._pnlBody.Margin = new Padding(0);
            this._pnlBody.Name = "_pnlBody";
            this._pnlBody.Size = new Size(634, 218);
            this._pnlBody.TabIndex = 37;
            // 
            // _pnlFooter
            // 
            this._pnlFooter.Controls.Add(this._pnlSearch);
            this._pnlFooter.Controls.Add(this._pnlProgress);
            this._pnlFooter.Dock = DockStyle.Fill;
            this._pnlFooter.Location = new Point(0, 248);
            this._pnlFooter.Margin = new Padding(0);
            this._pnlFooter.Name = "_pnlFooter";
            this._pnlFooter.Padding = new Padding(0, 6, 0, 0);
            this._pnlFooter.Size = new Size(634, 58);
            this._pnlFooter.TabIndex = 28;
            // 
            // DeviceSearchView
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this._pnlLayout);
            this.Name = "DeviceSearchView";
            this.Size = new Size(634, 306);
            this._pnlSearch.ResumeLayout(false);
            this._pnlSearch.PerformLayout();
            this._pnlProgress.ResumeLayout(false);
            this._pnlDeviceSearch.ResumeLayout(false);
            this._pnlDeviceSearch.PerformLayout();
            this._deviceContextMenu.ResumeLayout(false);
            this._pnlLayout.ResumeLayout(false);
            this._pnlHeader.ResumeLayout(false);
            this._pnlFilter.ResumeLayout(false);
            this._pnlFilter.PerformLayout();
            this._pnlBody.ResumeLayout(false);
            this._pnlFooter.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
