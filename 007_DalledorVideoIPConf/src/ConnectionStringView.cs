/*
 * Lets the user pick or type a camera stream URL and shows the full URL built from the shared
 * context's address. UpdateState gathers candidate connection strings from the address scan
 * results and the camera model, drops duplicates, lists them and loads the first one into the
 * editing controls. Changing the protocol, the port checkbox or the relative URL each rebuilds the
 * read-only full string through UpdateFullConnectionString, and activating a list row reloads that
 * row's values into the editors. The test button builds a camera configuration from the current
 * fields and reports the outcome in a message box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Verify;

namespace Dalledor.Video.IPConf
{
    internal partial class ConnectionStringView : UserControl
	{
		#region Static Elements

		static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.ConnectionStringView");

		static string GetLocalizedString(string stringId, string fallback = null)
		{
			return Locale.Current.GetString(LocalizationScope + stringId, fallback);
		}

		/// <summary>
		/// Two connection strings count as equal when protocol and relative URL match; the port is
		/// not compared, so entries that differ only by port collapse into the first one added.
		/// </summary>
		sealed class ConnectionStringComparer : IEqualityComparer<CameraConnectionString>
		{
			public static IEqualityComparer<CameraConnectionString> Instance { get; } = new ConnectionStringComparer();

			public bool Equals(CameraConnectionString x, CameraConnectionString y)
			{
				if (x == null)
				{
					return y == null;
				}
				if (y == null)
				{
					return false;
				}
				return x.Protocol == y.Protocol && x.RelativeUrl == y.RelativeUrl;
			}

			public int GetHashCode(CameraConnectionString obj)
			{
				if (obj == null)
				{
					return 0;
				}
				// Hashes the same two fields that Equals compares, so equal items always land in
				// the same bucket.
				return obj.Protocol.GetHashCode() ^ obj.RelativeUrl.GetHashCode();
			}
		}

		#endregion

		#region Public Construction

		public ConnectionStringView(ConfigurationContext context)
		{
			Argument.IsNotNull(context, nameof(context));

			Context = context;

			InitializeComponent();
			// Runs after InitializeComponent because the controls must exist before their texts
			// can be localized.
			this.Localize(LocalizationScope);

			// Selecting "http" raises SelectedIndexChanged, which turns the initial port value 0
			// into 80 and fills the full-string box.
			_cmbProtocol.SelectedIndex = 0;
		}

		#endregion

		#region Private Properties

		private ConfigurationContext Context { get; }

		#endregion

		#region Public Properties

		public string Protocol
		{
			get
			{
				return _cmbProtocol.Text;
			}
		}

		public string RelativeUrl
		{
			get
			{
				return _txtConnectionString.Text;
			}
		}

		public int? Port
		{
			get
			{
				// Null while the checkbox is off, so the full URL then carries no port; the value
				// comes from a box limited to 0–65535.
				return _chkUseCutomPort.Checked ? (int)_numCustomPort.Value : (int?)null;
			}
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Rebuilds the list from scratch; scan results are read before camera model entries, so a
		/// scanned string wins the duplicate check and the initial selection.
		/// </summary>
		internal void UpdateState()
		{
			bool eligibleConnectionStringFound = false;

			_lstKnownConnectionStrings.Items.Clear();

			var connectionStrings = new HashSet<CameraConnectionString>(ConnectionStringComparer.Instance);

			if (Context.AddressScanResult != null)
			{
				foreach (IConnectionStringsProvider serviceScanResult in Context.AddressScanResult.Results.OfType<IConnectionStringsProvider>())
				{
					if (serviceScanResult.ConnectionStrings != null)
					{
						foreach (var cstr in serviceScanResult.ConnectionStrings)
						{
							if (connectionStrings.Add(cstr))
							{
								var item = GetListViewItem(cstr);
								_lstKnownConnectionStrings.Items.Add(item);

								// Only the first newly added string is loaded into the editors and
								// selected; later ones are only listed.
								if (!eligibleConnectionStringFound)
								{
									DisplayConnectionString(cstr);
									eligibleConnectionStringFound = true;
									item.Selected = true;									
								}
							}
						}
					}
				}
			}
			if (Context.CameraModel != null)
			{
				foreach (var cstr in Context.CameraModel.ConnectionStrings)
				{
					if (connectionStrings.Add(cstr))
					{
						var item = GetListViewItem(cstr);
						_lstKnownConnectionStrings.Items.Add(item);

						if (!eligibleConnectionStringFound)
						{
							DisplayConnectionString(cstr);
							eligibleConnectionStringFound = true;
							item.Selected = true;
						}
					}
				}
			}
			// When something was loaded, the refresh relies on the change events raised by
			// DisplayConnectionString's control updates; with nothing found the editors keep their
			// values and only the full string is rebuilt.
			if (!eligibleConnectionStringFound)
			{
				UpdateFullConnectionString();
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Unknown protocols give 0.
		/// </summary>
		private static int GetDefaultPort(string protocol)
		{
			switch (protocol)
			{
				case "http":
					return 80;

				case "rtsp":
					return 554;

				default:
					return 0;
			}
		}

		/// <summary>
		/// Builds a row of protocol, port and relative URL, keeping the string in Tag for
		/// ItemActivate. A port that is set and differs from the default shows normally; otherwise
		/// the default shows in gray, e.g. rtsp with 8554 shows "8554", rtsp with 554 or no port
		/// shows gray "554", an unknown protocol without port shows gray "0".
		/// </summary>
		private static ListViewItem GetListViewItem(CameraConnectionString cstr)
		{
			// Needed so the gray ForeColor on the port sub-item takes effect instead of the row
			// style.
			var listViewItem = new ListViewItem(cstr.Protocol) { UseItemStyleForSubItems = false };

			int defaultPort = GetDefaultPort(cstr.Protocol);

			if (cstr.Port.HasValue && defaultPort != cstr.Port.Value)
			{
				listViewItem.SubItems.Add(cstr.Port.Value.ToString(CultureInfo.InvariantCulture));
			}
			else
			{
				var port = listViewItem.SubItems.Add(defaultPort.ToString(CultureInfo.InvariantCulture));
				port.ForeColor = SystemColors.GrayText; // indicate default port with gray text
			}

			listViewItem.SubItems.Add(cstr.RelativeUrl);
			listViewItem.Tag = cstr;
			return listViewItem;
		}

		private void _chkUseCutomPort_CheckedChanged(object sender, EventArgs e)
		{
			_numCustomPort.Enabled = _chkUseCutomPort.Checked;
			UpdateFullConnectionString();
		}

		private void _cmbProtocol_SelectedIndexChanged(object sender, EventArgs e)
		{
			int recommendedPort;
			// Indexes 0 and 1 are the "http" and "rtsp" items added in the designer; the ports
			// match GetDefaultPort.
			switch (_cmbProtocol.SelectedIndex)
			{
				case 0:
					recommendedPort = 80;
					break;

				case 1:
					recommendedPort = 554;
					break;

				default:
					return;
			}

			// only set the port number if it is unset or holds one of the "well known" values
			if (_numCustomPort.Value == 0 || _numCustomPort.Value == 80 || _numCustomPort.Value == 554)
			{
				// Example: a port of 80 becomes 554 when switching to rtsp, while a user-entered
				// 8080 is kept.
				_numCustomPort.Value = recommendedPort;
			}
			UpdateFullConnectionString();
		}

		/// <summary>
		/// The protocol is set before the port so the port recommended by the protocol change is
		/// overwritten by the string's own port; a protocol missing from the combo box leaves the
		/// selection unchanged.
		/// </summary>
		private void DisplayConnectionString(CameraConnectionString connectionString)
		{
			int proto = _cmbProtocol.Items.IndexOf(connectionString.Protocol);
			if (proto >= 0)
			{
				_cmbProtocol.SelectedIndex = proto;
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

			// The editor receives a concrete URL with context credentials, channel 0 and a 640×480
			// size filled in, while the list row's Tag keeps the template.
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

			if (Port != null)
			{
				sb.Append(":");
				sb.Append(Port.Value.ToString(CultureInfo.InvariantCulture));
			}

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
			// Starts as Failure so any exception swallowed below is reported as a failed test.
			var result = TestResult.Failure;

			try
			{
				string address = Context.Address;

				if (_chkUseCutomPort.Checked)
				{
					// The port is appended to the address here because the configuration takes no
					// separate port.
					address = address + ":" + _numCustomPort.Value.ToString(CultureInfo.InvariantCulture);
				}

				result = ConnectionStringTester.TestConnectionString(
					new IPCameraConnectionConfiguration(Protocol, address, RelativeUrl, Context.Username, Context.Password, null));
			}
			catch
			{
			}

			if (result == TestResult.Success)
			{
				MessageBox.Show(this, GetLocalizedString("TestSuccess"), GetLocalizedString("TestTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				MessageBox.Show(this, GetLocalizedString("TestFailure"), GetLocalizedString("TestTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// MultiSelect is off, so at most one row is selected; rows not built by GetListViewItem
		/// have no string in Tag and are ignored.
		/// </summary>
		private void _lstKnownConnectionStrings_ItemActivate(object sender, EventArgs e)
		{
			if (_lstKnownConnectionStrings.SelectedItems.Count != 1)
			{
				return;
			}

			var itm = _lstKnownConnectionStrings.SelectedItems[0];

			CameraConnectionString cstr;

			if ((cstr = itm.Tag as CameraConnectionString) != null)
			{
				DisplayConnectionString(cstr);
			}
		}

        #endregion
    }
}
