/*
 * Shows a dialog where the user picks a device node in a sidebar and gets back that node's stream
 * URI. A sidebar selection sets SelectedDeviceNode, which moves the StateChanged subscription to
 * the new node and chooses the main view from the node's state: the authorization view, the device
 * view or none. ActiveView hands the node to the incoming view and shows it, then hides the
 * outgoing view and sets its node to null. For DeviceView, that null assignment closes its player.
 * Apply stores the URI and closes with OK; Cancel closes with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Recar2.Onvif
{
	public class OnvifWizardForm : Form
	{
		/// <summary>
		/// Ctor.
		/// </summary>
		public OnvifWizardForm()
		{
			InitializeComponent();
			// Runs after InitializeComponent so every designer control exists when the form is
			// localized.
			this.Localize(LocalizationScope);

			_devicesSidebarView = new()
			{
				Dock = DockStyle.Fill,
				Parent = _pnlDevices
			};

			// The device view and the authorization view share _pnlMainView; only ActiveView
			// toggles which one is visible.
			_deviceView = new()
			{
				Dock = DockStyle.Fill,
				Parent = _pnlMainView,
				Visible = false
			};

			_authorizationView = new()
			{
				Dock = DockStyle.Fill,
				Parent = _pnlMainView,
				Visible = false
			};

			// Follow the device node selected in the sidebar.
			_devicesSidebarView.SelectedDeviceNodeChanged += (s, e) =>
			{
				SelectedDeviceNode = _devicesSidebarView.SelectedDeviceNode;
			};

			Font = SystemFonts.MessageBoxFont;
		}

		/// <summary>
		/// Active view.
		/// </summary>
		private Control ActiveView
		{
			get
			{
				return _activeView;
			}
			set
			{
				if (_activeView != value)
				{
					// The new view is shown before the old one is hidden. When the same view stays
					// active for a new node, this setter does nothing. UpdateActiveView has
					// already assigned the new node directly in that case.
					var previousView = _activeView;
					_activeView = value;

					if (_activeView is not null)
					{
						// Repeats the assignment UpdateActiveView made. Because DeviceView ignores
						// an equal value, this does not restart its stream.
						if (_activeView is IDeviceNodeView nodeView)
							nodeView.DeviceNode = SelectedDeviceNode;

						_activeView.Visible = true;
					}

					if (previousView is not null)
					{
						previousView.Visible = false;

						if (previousView is IDeviceNodeView previousNodeView)
							previousNodeView.DeviceNode = null;
					}
				}
			}
		}

		private DeviceNode SelectedDeviceNode
		{
			get
			{
				return _selectedDeviceNode;
			}
			set
			{
				// Moves the subscription so that only the currently selected node's state changes
				// reach the form.
				if (_selectedDeviceNode != value)
				{
					if (_selectedDeviceNode is not null)
						_selectedDeviceNode.StateChanged -= OnSelectedDeviceNodeStateChanged;

					_selectedDeviceNode = value;

					if (_selectedDeviceNode is not null)
						_selectedDeviceNode.StateChanged += OnSelectedDeviceNodeStateChanged;

					UpdateActiveView(value);
				}
			}
		}

		private void UpdateActiveView(DeviceNode deviceNode)
		{
			if (deviceNode is null)
			{
				ActiveView = null;
				return;
			}

			// Unknown and any other unlisted state clear the main view. A later StateChanged, for
			// example a move to Ready, calls this method again and shows the device view.
			switch (deviceNode.State)
			{
				case DeviceNodeState.AuthorizationRequired:
					// To authorize device we need to know proper authorization type (for example, WS or digest).
					_authorizationView.DeviceNode = deviceNode;
					ActiveView = _authorizationView;
					break;
				case DeviceNodeState.Ready:
					// It is reasonable to assume that we already known proper authorization credentials or device does not require authorization.
					_deviceView.DeviceNode = deviceNode;
					ActiveView = _deviceView;
					break;
				default:
					ActiveView = null;
					break;
			}
		}

		/// <summary>
		/// This handler can run on a non-UI thread. The posted delegate repeats the disposal and
		/// selection checks because either can change before it runs.
		/// </summary>
		private void OnSelectedDeviceNodeStateChanged(object sender, EventArgs e)
		{
			if (IsDisposed)
				return;

			// It is possible selected device node was already changed.
			if (SelectedDeviceNode != sender)
				return;

			// Changing UI can cause inter-threaded (COM) calls.
			if (InvokeRequired)
			{
				// BeginInvoke can throw ObjectDisposedException if the form is disposed between
				// the IsDisposed check and the call; that case is ignored.
				try
				{
					BeginInvoke(new MethodInvoker(() =>
					{
						if (IsDisposed)
							return;
						if (SelectedDeviceNode != sender)
							return;
						
						UpdateActiveView(SelectedDeviceNode);
					}));
				}
				catch (ObjectDisposedException)
				{ }
			}
			else
			{
				UpdateActiveView(SelectedDeviceNode);
			}
		}

		/// <summary>
		/// Selected RTSP stream URI.
		/// </summary>
		/// <remarks>
		/// This value might be null if selected device node is not in the proper state.
		/// </remarks>
		public string StreamURI
		{
			get;
			private set;
		}

		private void OnApplyClick(object sender, EventArgs e)
		{
			if (SelectedDeviceNode is not null)
			{
				// The stored URI can be null when the node yields none. With no selection, Apply
				// does nothing and the dialog stays open.
				StreamURI = SelectedDeviceNode.GetStreamUri();
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void OnCancelClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            tableLayoutPanel1 = new TableLayoutPanel();
            _pnlDevices = new Panel();
            _pnlMainView = new Panel();
            panel1 = new Panel();
            _btnApply = new Button();
            _btnCancel = new Button();
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 252F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(_pnlDevices, 0, 0);
            tableLayoutPanel1.Controls.Add(_pnlMainView, 1, 0);
            tableLayoutPanel1.Controls.Add(panel1, 1, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tableLayoutPanel1.Size = new System.Drawing.Size(805, 556);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // _pnlDevices
            // 
            _pnlDevices.Dock = DockStyle.Fill;
            _pnlDevices.Location = new System.Drawing.Point(0, 0);
            _pnlDevices.Margin = new Padding(0);
            _pnlDevices.Name = "_pnlDevices";
            _pnlDevices.Size = new System.Drawing.Size(252, 516);
            _pnlDevices.TabIndex = 0;
            // 
            // _pnlMainView
            // 
            _pnlMainView.BackColor = System.Drawing.Color.White;
            _pnlMainView.Dock = DockStyle.Fill;
            _pnlMainView.Location = new System.Drawing.Point(252, 0);
            _pnlMainView.Margin = new Padding(0);
            _pnlMainView.Name = "_pnlMainView";
            _pnlMainView.Size = new System.Drawing.Size(553, 516);
            _pnlMainView.TabIndex = 1;
            // 
            // panel1
            // 
            panel1.Controls.Add(_btnApply);
            panel1.Controls.Add(_btnCancel);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(252, 516);
            panel1.Margin = new Padding(0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(553, 40);
            panel1.TabIndex = 2;
            // 
            // _btnApply
            // 
            _btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnApply.Location = new System.Drawing.Point(385, 8);
            _btnApply.Name = "_btnApply";
            _btnApply.Size = new System.Drawing.Size(75, 23);
            _btnApply.TabIndex = 1;
            _btnApply.Text = "%Apply%";
            _btnApply.UseVisualStyleBackColor = true;
            _btnApply.Click += OnApplyClick;
            // 
            // _btnCancel
            // 
            _btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnCancel.Location = new System.Drawing.Point(466, 8);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Size = new System.Drawing.Size(75, 23);
            _btnCancel.TabIndex = 0;
            _btnCancel.Text = "%Cancel%";
            _btnCancel.UseVisualStyleBackColor = true;
            _btnCancel.Click += OnCancelClick;
            // 
            // OnvifWizardForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(805, 556);
            Controls.Add(tableLayoutPanel1);
            Name = "OnvifWizardForm";
            ShowIcon = false;
            Text = "%Title%";
            tableLayoutPanel1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Localization scope prefix.
		/// </summary>
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("OnvifWizardForm");

		// State.
		private Control _activeView;
		private readonly DevicesSidebarView _devicesSidebarView;
		private readonly DeviceView _deviceView;
		private readonly AuthorizationView _authorizationView;
		private DeviceNode _selectedDeviceNode;

		// Designer controls.
		private TableLayoutPanel tableLayoutPanel1;
		private Panel _pnlDevices;
		private Panel _pnlMainView;
		private Panel panel1;
		private Button _btnApply;
		private Button _btnCancel;
	}
}
