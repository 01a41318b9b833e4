/*
 * Wizard page where the user types a camera address or picks one from the embedded device search
 * view. It tracks a scan result next to the address: typing looks up a matching result, activating
 * a search entry sets both. ValidateUserInput rejects empty or malformed host names and, when no
 * scan result is known, runs a cancellable scan behind a modal progress dialog before letting the
 * wizard move on. The balloon notification service is created and disposed by this control.
 */
using System;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Verify;

namespace Dalledor.Video.IPConf
{
    internal partial class DeviceSearchStepView : UserControl
    {
		#region Static Elements

		static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.DeviceSearchStepView");

		static string GetLocalizedString(string stringId, string fallback = null)
		{
            return Locale.Current.GetString(LocalizationScope + stringId, fallback);
        }

		#endregion

		#region Private Fields

		private readonly BalloonNotificationService _notificationService;

		#endregion

		#region Construction

		public DeviceSearchStepView(ConfigurationContext context)
        {
			Argument.IsNotNull(context, nameof(context));

            Context = context;

			_notificationService = new BalloonNotificationService();

			InitializeComponent();

			// Set after InitializeComponent, which creates the search view.
			_searchView.Context = context;

			this.Localize(LocalizationScope);
		}

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_notificationService?.Dispose();
				components?.Dispose();
			}
			base.Dispose(disposing);
		}

        #endregion

		#region Public Properties

		public string Address
		{
			// Trimmed on read; the setter stores the value as given.
			get
			{
				return _txtAddress.Text.Trim();
			}
			set
			{
				_txtAddress.Text = value;
			}
		}

		/// <summary>
		/// Null when the typed text matches no known result or a scan failed.
		/// </summary>
		public IAddressScanResult AddressScanResult { get; private set; }

		#endregion

		#region Private Properties

		private ConfigurationContext Context { get; }

		#endregion

		#region Event Handlers

		private void _txtAddress_TextChanged(object sender, EventArgs e)
		{
			// Looks up the raw, untrimmed text, and every edit replaces any result set earlier by
			// activation or scan.
			AddressScanResult = _searchView.FindScanResult(_txtAddress.Text);
		}

		private void _searchView_ItemActivated(object sender, EventArgs e)
		{
			IAddressScanResult selected = _searchView.SelectedAddressScanResult;

			if (selected != null)
			{
				// Setting the text first triggers the lookup in TextChanged; the assignment after
				// it makes the activated result win.
				_txtAddress.Text = selected.Address.ToString();
				AddressScanResult = selected;
			}
		}

		#endregion

		#region Internal Methods

		internal bool ValidateUserInput()
		{
			if (String.IsNullOrWhiteSpace(Address))
			{
                _notificationService.NotifyInputError(_txtAddress, ToolTipIcon.Error, GetLocalizedString("InvalidAddress"), GetLocalizedString("AddressCannotBeEmpty"));
				return false;
			}
			// Unknown covers text that is neither an IP address nor a valid DNS name, such as "cam
			// 1" with a space.
			if (Uri.CheckHostName(Address) == UriHostNameType.Unknown)
			{
				_notificationService.NotifyInputError(
					_txtAddress,
					ToolTipIcon.Error,
					GetLocalizedString("InvalidAddress"),
					GetLocalizedString("UnknownHostNameType"));
				return false;
			}

			// A scan runs only when no result is known; otherwise validation passes straight away.
			if (AddressScanResult == null)
			{
				string message = String.Format(Locale.Current.Culture, GetLocalizedString("AddressScanMessage", "Checking {0} for supported services..."), Address);

				using (var cts = new System.Threading.CancellationTokenSource())
				using (var progressForm = new ProgressForm
				{
					Text = GetLocalizedString("AddressScanTitle", "Checking Camera Address"),
					Message = message,
					ProgressBarStyle = ProgressBarStyle.Marquee,
					CanCancel = true
				})
				{
					progressForm.CancellationRequested += (s, e) => { cts.Cancel(); };
					// The work starts once the dialog is shown, so it is modal while the lookup
					// and scan are awaited on the UI thread.
					progressForm.Shown += async (s, e) =>
					{
						System.Net.IPAddress address;

						// An IP literal is used directly; a host name uses its first resolved
						// address, and a failed lookup leaves the address null so no scan runs.
						if (!System.Net.IPAddress.TryParse(Address, out address))
						{
							try
							{
								var addresses = await System.Net.Dns.GetHostAddressesAsync(Address);
								if (addresses != null && addresses.Length != 0)
								{
									address = addresses[0];
								}
							}
							catch
							{
							}
						}

						if (address != null)
						{
							try
							{
                                AddressScanResult = await _searchView.NetworkScanner.ScanAsync(address, new AddressScanAuth(Context.Username, Context.Password), _searchView.AddressScanOptions, cts.Token);
							}
							catch
							{
								AddressScanResult = null;
							}
						}

						// Guards against the form being disposed before the scan finishes; a
						// requested cancellation closes it with Cancel.
						if (!progressForm.IsDisposed)
						{
							progressForm.DialogResult = cts.IsCancellationRequested ? DialogResult.Cancel : DialogResult.OK;
							progressForm.Close();
						}
					};

					// Only Cancel blocks leaving the page; an OK close passes even when the scan
					// left AddressScanResult null.
					if (progressForm.ShowDialog(this) == DialogResult.Cancel)
					{
						return false;
					}
				}
			}
			return true;
		}

		#endregion
    }
}
