/*
 * Builds a two-column grid with label and text box pairs for user name and password and a Connect
 * button under the boxes, and keeps the grid centred as the view is resized. Assigning DeviceNode
 * copies that node's stored credentials into the boxes. A click writes the box texts back into the
 * same credentials object and then calls the node's Update.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Localization;

namespace Recar2.Onvif
{
	/// <summary>
	/// Asks for the user name and password of a device that requires authorization; on Connect
	/// they go into the node's access credentials and the node is queried again.
	/// </summary>
	internal class AuthorizationView : UserControl, IDeviceNodeView
	{
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(nameof(AuthorizationView));

		private readonly TextBox _txtUsername;
		private readonly TextBox _txtPassword;
		private readonly Button _btnConnect;
		private DeviceNode _deviceNode;

		public AuthorizationView()
		{
			// AutoSize lets the grid take its measured size, which the Resize handler below uses
			// to centre it.
			var layout = new TableLayoutPanel
			{
				ColumnCount = 2,
				RowCount = 3,
				AutoSize = true,
				Anchor = AnchorStyles.None,
				Parent = this
			};

			layout.Controls.Add(new Label
			{
				AutoSize = true,
				Anchor = AnchorStyles.Left,
				Text = Locale.Current.GetString(LocalizationScope.GetFullStringId("Username"), "User name:")
			}, 0, 0);
			_txtUsername = new TextBox { Width = 200 };
			layout.Controls.Add(_txtUsername, 1, 0);

			layout.Controls.Add(new Label
			{
				AutoSize = true,
				Anchor = AnchorStyles.Left,
				Text = Locale.Current.GetString(LocalizationScope.GetFullStringId("Password"), "Password:")
			}, 0, 1);
			_txtPassword = new TextBox { Width = 200, UseSystemPasswordChar = true };
			layout.Controls.Add(_txtPassword, 1, 1);

			_btnConnect = new Button
			{
				AutoSize = true,
				Anchor = AnchorStyles.Right,
				Text = Locale.Current.GetString(LocalizationScope.GetFullStringId("Connect"), "Connect")
			};
			_btnConnect.Click += OnConnectClick;
			// The button sits in column 1 of the third row, so it lines up under the text boxes
			// instead of the labels.
			layout.Controls.Add(_btnConnect, 1, 2);

			// Keeps the fields in the middle of the view.
			Resize += (s, e) => layout.Location = new Point(
				Math.Max(0, (ClientSize.Width - layout.Width) / 2),
				Math.Max(0, (ClientSize.Height - layout.Height) / 2));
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
				// Assigning the same node again leaves the boxes alone, so unsent typing survives;
				// a null node empties both boxes.
				if (_deviceNode != value)
				{
					_deviceNode = value;
					_txtUsername.Text = value?.AccessCredentials.Username ?? string.Empty;
					_txtPassword.Text = value?.AccessCredentials.Password ?? string.Empty;
				}
			}
		}

		private void OnConnectClick(object sender, EventArgs e)
		{
			// With no node attached, a click does nothing. Empty box texts are written as they
			// are.
			var deviceNode = DeviceNode;
			if (deviceNode is null)
				return;

			deviceNode.AccessCredentials.Username = _txtUsername.Text;
			deviceNode.AccessCredentials.Password = _txtPassword.Text;
			// Both fields are set before Update, so the call sees the new pair together.
			deviceNode.Update();
		}
	}
}
