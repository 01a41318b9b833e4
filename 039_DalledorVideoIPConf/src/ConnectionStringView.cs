/*
 * Lets the user pick or edit a camera connection string and shows the full URL built from it.
 * UpdateState fills the list from scan results that implement IConnectionStringsProvider, then
 * from the camera model's strings, and drops duplicates. It loads the first entry into the editing
 * controls. Changing the protocol, the custom port or the relative URL each calls
 * UpdateFullConnectionString, which rebuilds the read-only full URL from Protocol,
 * Context.Address, Port and RelativeUrl. The test button builds a configuration from the same
 * values and reports the result in a message box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Dalledor.Localization.WinForms;
using Dalledor.Localization;
using Dalledor.Verify;

namespace Dalledor.Video.IPConf
{
	internal partial class ConnectionStringView : UserControl
	{
		#region Private fields
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.ConnectionStringView");
		private static string GetLocalizedString(string stringId, string? fallback = null) => Locale.Current.GetString(LocalizationScope + stringId, fallback);
		#endregion

		#region Public constructors
		public ConnectionStringView(ConfigurationContext context)
		{
			Argument.IsNotNull(context, nameof(context));

			Context = context;
			this.InitializeComponent();
			this.Localize(LocalizationScope);

			// Moving from no selection to index 0 ("http") raises SelectedIndexChanged, which sets
			// the port box from its initial 0 to 80 and builds the first full URL.
			_cmbProtocol.SelectedIndex = 0;
		}
		#endregion

		#region Private properties
		private ConfigurationContext Context { get; }
		#endregion

		#region Public properties
		public string Protocol => _cmbProtocol.Text;
		public string RelativeUrl => _txtConnectionString.Text;
		/// <summary>
		/// Null when the custom-port box is unchecked, so the full URL leaves out the port; the
		/// decimal fits an int because the designer caps it at 65535.
		/// </summary>
		public int? Port => _chkUseCutomPort.Checked ? (int)_numCustomPort.Value : (int?)null;
		#endregion

		#region Private methods
		/// <summary>
		/// Gives 0 for any protocol other than "http" or "rtsp"; these defaults match the index
		/// switch in _cmbProtocol_SelectedIndexChanged.
		/// </summary>
		private static int GetDefaultPort(string protocol)
		{
			switch (protocol)
			{
				case "http": return 80;
				case "rtsp": return 554;
				default: return 0;
			}
		}
		private static ListViewItem GetListViewItem(CameraConnectionString cstr)
		{
			// UseItemStyleForSubItems must be false, or the gray ForeColor set on the port
			// sub-item below would be ignored.
			var item = new ListViewItem(cstr.Protocol) { UseItemStyleForSubItems = false };
			var defaultPort = GetDefaultPort(cstr.Protocol);
			// A missing port, or one equal to the default, shows the default in gray; for example
			// rtsp with no port or with 554 shows a grayed "554", while rtsp with 8554 shows
			// "8554" normally.
			if (cstr.Port.HasValue && defaultPort != cstr.Port.Value)
			{
				item.SubItems.Add(cstr.Port.Value.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				item.SubItems.Add(defaultPort.ToString(CultureInfo.InvariantCulture)).ForeColor = SystemColors.GrayText;
			}
			item.SubItems.Add(cstr.RelativeUrl);
			// The Tag lets _lstKnownConnectionStrings_ItemActivate load this entry back into the
			// editors.
			item.Tag = cstr;
			return item;
		}
		#endregion

		#region Internal methods
		/// <summary>
		/// Provider entries are added before camera model entries, so on a duplicate the provider's
		/// copy is kept, and the first unique entry overall is selected and loaded.
		/// </summary>
		internal void UpdateState()
		{
			bool first = false;
			_lstKnownConnectionStrings.Items.Clear();
			// Entries with the same protocol and relative URL count as duplicates even when their
			// ports differ.
			var knownConnectionStrings = new HashSet<CameraConnectionString>(ConnectionStringComparer.Instance);
			if (Context.AddressScanResult is not null)
			{
				foreach (var provider in Context.AddressScanResult.Results.OfType<IConnectionStringsProvider>())
				{
					if (provider.ConnectionStrings is not null)
					{
						foreach (var cstr in provider.ConnectionStrings)
						{
							if (knownConnectionStrings.Add(cstr))
							{
								var item = GetListViewItem(cstr);
								_lstKnownConnectionStrings.Items.Add(item);
								if (!first)
								{
									DisplayConnectionString(cstr);
									first = true;
									item.Selected = true;
								}
							}
						}
					}
				}
			}
			if (Context.CameraModel is not null)
			{
				foreach (var cstr in Context.CameraModel.ConnectionStrings)
				{
					if (knownConnectionStrings.Add(cstr))
					{
						var item = GetListViewItem(cstr);
						_lstKnownConnectionStrings.Items.Add(item);
						if (!first)
						{
							DisplayConnectionString(cstr);
							first = true;
							item.Selected = true;
						}
					}
				}
			}
			if (!first)
			{
				// When nothing was loaded into the editors, the full URL is still rebuilt from
				// whatever the controls currently hold.
				UpdateFullConnectionString();
			}
		}
		#endregion

		#region Event handling
		private void _chkUseCutomPort_CheckedChanged(object sender, EventArgs e)
		{
			_numCustomPort.Enabled = _chkUseCutomPort.Checked;
			UpdateFullConnectionString();
		}
		private void _cmbProtocol_SelectedIndexChanged(object sender, EventArgs e)
		{
			int defaultPort;
			// Switches on the index, not the text: 0 is http (80) and 1 is rtsp (554).
			switch (_cmbProtocol.SelectedIndex)
			{
				case 0: defaultPort = 80; break;
				case 1: defaultPort = 554; break;
				default: return;
			}
			// Only 0 or one of the two defaults is overwritten, so switching http to rtsp turns 80
			// into 554 but keeps a custom 8080.
			if (_numCustomPort.Value == 0 || _numCustomPort.Value == 80 || _numCustomPort.Value == 554)
			{
				_numCustomPort.Value = defaultPort;
			}
			UpdateFullConnectionString();
		}
		private void DisplayConnectionString(CameraConnectionString connectionString)
		{
			// A protocol that is not in the combo leaves the current selection unchanged.
			var index = _cmbProtocol.Items.IndexOf(connectionString.Protocol);
			if (index >= 0)
			{
				_cmbProtocol.SelectedIndex = index;
			}
			if (connectionString.Port.HasValue)
			{
				_chkUseCutomPort.Checked = true;
				_numCustomPort.Value = connectionString.Port.Value;
			}
			else
			{
				_chkUseCutomPort.Checked = false;
			}
			// Placeholders are filled with the context's credentials, channel 0 and a 640x480
			// size; setting the text raises TextChanged, which rebuilds the full URL.
			_txtConnectionString.Text = connectionString.RelativeUrl
				.Replace("[USERNAME]", Context.Username)
				.Replace("[PASSWORD]", Context.Password)
				.Replace("[CHANNEL]", "0")
				.Replace("[WIDTH]", "640")
				.Replace("[HEIGHT]", "480");
		}
		private void UpdateFullConnectionString()
		{
			var sb = new StringBuilder();
			sb.Append(Protocol);
			sb.Append("://");
			sb.Append(Context.Address);
			if (Port is not null)
			{
				sb.Append(":");
				sb.Append(Port.Value.ToString(CultureInfo.InvariantCulture));
			}
			// The slash is added only when the relative URL lacks one, so an empty relative URL
			// ends the result with "/".
			if (!RelativeUrl.StartsWith("/"))
			{
				sb.Append("/");
			}
			sb.Append(RelativeUrl);
			_txtCompleteConnectionString.Text = sb.ToString();
		}
		private void _txtConnectionString_TextChanged(object sender, EventArgs e)
		{
			UpdateFullConnectionString();
		}
		private void _btnTestConnectionString_Click(object sender, EventArgs e)
		{
			var testResult = TestResult.Undefined;
			try
			{
				var iodAddress = Context.Address;
				if (_chkUseCutomPort.Checked)
				{
					// The port goes into the address string rather than a separate argument.
					iodAddress += ":" + _numCustomPort.Value.ToString(CultureInfo.InvariantCulture);
				}

				var configuration = new IPCameraConnectionConfiguration(Protocol, iodAddress, RelativeUrl, Context.Username, Context.Password, null);
				// Any exception leaves the result Undefined, which is reported as a failure like
				// every other non-Success result.
				testResult = ConnectionStringTester.TestConnectionString(configuration);
			}
			catch
			{
			}

			if (testResult == TestResult.Success)
			{
				MessageBox.Show(this, GetLocalizedString("TestSuccess"), GetLocalizedString("TestTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				MessageBox.Show(this, GetLocalizedString("TestFailure"), GetLocalizedString("TestTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		private void _lstKnownConnectionStrings_ItemActivate(object sender, EventArgs e)
		{
			// MultiSelect is false, so this only returns early when nothing is selected.
			if (_lstKnownConnectionStrings.SelectedItems.Count != 1)
				return;
			if (_lstKnownConnectionStrings.SelectedItems[0].Tag is CameraConnectionString cstr)
			{
				DisplayConnectionString(cstr);
			}
		}
		#endregion

		#region Non-public types
		/// <summary>
		/// Two entries are equal when their protocols and relative URLs match; the hash XORs the
		/// same two fields to stay consistent with Equals, and null equals only null.
		/// </summary>
		sealed class ConnectionStringComparer : IEqualityComparer<CameraConnectionString>
		{
			public static IEqualityComparer<CameraConnectionString> Instance { get; } = new ConnectionStringComparer();

			public bool Equals(CameraConnectionString? x, CameraConnectionString? y)
			{
				if (x is null)
					return y is null;
				
				if (y is null)
					return false;

				return x.Protocol == y.Protocol && x.RelativeUrl == y.RelativeUrl;
			}

			public int GetHashCode(CameraConnectionString? obj)
			{
				if (obj is null)
					return 0;

				return obj.Protocol.GetHashCode() ^ obj.RelativeUrl.GetHashCode();
			}
		}
		#endregion
	}
}
