/*
 * Collects the camera address for the search step, either typed in or picked from the embedded
 * device search view, and tracks the AddressScanResult that goes with it. Typing looks up an
 * existing result in the search view, and activating a search item copies its address and result.
 * ValidateUserInput rejects empty or unrecognised host names. When no scan result is known yet, it
 * runs a cancellable scan behind a progress dialog before the step can proceed.
 */
using System;
using System.Net;
using System.Threading;
using System.Windows.Forms;

using Dalledor.Localization.WinForms;
using Dalledor.Localization;
using Dalledor.Verify;

namespace Dalledor.Video.IPConf
{
	internal partial class DeviceSearchStepView : UserControl
	{
		#region Private fields
		private readonly BalloonNotificationService _notificationService;
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.DeviceSearchStepView");
		private static string GetLocalizedString(string stringId, string? fallback = null) => Locale.Current.GetString(LocalizationScope + stringId, fallback);
		#endregion

		#region Public constructors
		public DeviceSearchStepView(ConfigurationContext context)
		{
			Argument.IsNotNull(context, nameof(context));

			this.Context = context;
			this._notificationService = new BalloonNotificationService();
			this.InitializeComponent();
			// Runs after InitializeComponent, because the designer creates the search view and
			// sets its Context to null.
			this._searchView.Context = context;
			this.Localize(LocalizationScope);
		}
		#endregion

		#region Private properties
		private ConfigurationContext Context { get; }
		#endregion

		#region Public properties
		public IAddressScanResult? AddressScanResult { get; private set; }
		#endregion

		#region Public properties
		public string Address
		{
			// Trims on read, but the setter stores the value as given and raises TextChanged.
			get => this._txtAddress.Text.Trim();
			set => this._txtAddress.Text = value;
		}
		#endregion

		#region Event handling
		private void _txtAddress_TextChanged(object sender, EventArgs e)
		{
			// The lookup uses the raw, untrimmed text rather than Address.
			this.AddressScanResult = this._searchView.FindScanResult(this._txtAddress.Text);
		}
		private void _searchView_ItemActivated(object sender, EventArgs e)
		{
			var result = this._searchView.SelectedAddressScanResult;
			if (result is not null)
			{
				this._txtAddress.Text = result.Address.ToString();
				this.AddressScanResult = result;
			}
		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Returns false with a balloon on the address box for bad input, or when the user cancels
		/// the scan. A failed DNS lookup or scan still returns true, with AddressScanResult left
		/// null.
		/// </summary>
		internal bool ValidateUserInput()
		{
			if (string.IsNullOrWhiteSpace(this.Address))
			{
				this._notificationService.NotifyInputError(this._txtAddress, ToolTipIcon.Error, GetLocalizedString("InvalidAddress"), GetLocalizedString("AddressCannotBeEmpty"));
				return false;
			}
			// Unknown means the text is neither a valid DNS name nor an IPv4 or IPv6 address.
			if (Uri.CheckHostName(this.Address) == UriHostNameType.Unknown)
			{
				this._notificationService.NotifyInputError(this._txtAddress, ToolTipIcon.Error, GetLocalizedString("InvalidAddress"), GetLocalizedString("UnknownHostNameType"));
				return false;
			}
			if (this.AddressScanResult is null)
			{
				var message = string.Format(
					Locale.Current.Culture,
					GetLocalizedString("AddressScanMessage", "Checking {0} for supported services..."),
					this.Address);

				using var cts = new CancellationTokenSource();
				using var progressForm = new ProgressForm()
				{
					Text = GetLocalizedString("AddressScanTitle", "Checking Camera Address"),
					Message = message,
					ProgressBarStyle = ProgressBarStyle.Marquee,
					CanCancel = true
				};
				progressForm.CancellationRequested += (s, e) => cts.Cancel();
				// The work runs in Shown so the modal dialog is visible while it awaits. Host
				// names resolve through DNS to their first address; if resolution fails, ipAddress
				// stays null and the scan is skipped.
				progressForm.Shown += async (s, e) =>
				{
					if (!IPAddress.TryParse(this.Address, out var ipAddress))
					{
						try
						{
							var addresses = await Dns.GetHostAddressesAsync(this.Address);
							if (addresses is not null && addresses.Length > 0)
								ipAddress = addresses[0];
						}
						catch
						{
						}
					}
					if (ipAddress is not null)
					{
						try
						{
							// Credentials are sent only when a username is set.
							var scanAuth = this.Context.Username is not null ? new AddressScanAuth(this.Context.Username, this.Context.Password) : null;
							var scanResult = await this._searchView.NetworkScanner.ScanAsync(ipAddress, scanAuth, this._searchView.AddressScanOptions, cts.Token);
							this.AddressScanResult = scanResult;
						}
						catch
						{
							this.AddressScanResult = null;
						}
					}
					// Skips closing if the dialog was already closed and disposed before the
					// awaited work finished.
					if (!progressForm.IsDisposed)
					{
						// Cancel when cancellation was requested, which makes ValidateUserInput
						// return false.
						progressForm.DialogResult = cts.IsCancellationRequested ? DialogResult.Cancel : DialogResult.OK;
						progressForm.Close();
					}
				};
				var dialogResult = progressForm.ShowDialog(this);
				if (dialogResult == DialogResult.Cancel)
				{
					return false;
				}
			}
			return true;
		}
		#endregion

		#region Protected methods
		/// <summary>
		/// Also disposes the balloon service created in the constructor, along with the designer
		/// container.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this._notificationService?.Dispose();
				this.components?.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
