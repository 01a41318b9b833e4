namespace Dalledor.Video.IPConf
{
	partial class DeviceSearchView
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView _lstFoundDevices;
		private System.Windows.Forms.ColumnHeader _colAddress;
		private System.Windows.Forms.ColumnHeader _colPing;
		private System.Windows.Forms.ColumnHeader _colServices;
		private System.Windows.Forms.ProgressBar _searchProgressbar;
		private System.Windows.Forms.Button _btnSearch;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Panel _pnlSearch;
		private System.Windows.Forms.Panel _pnlProgress;
		private System.Windows.Forms.TextBox _txtScanTo;
		private System.Windows.Forms.TextBox _txtScanFrom;
		private System.Windows.Forms.Panel _pnlHeader;
		private System.Windows.Forms.Label _lblHeader;
		private System.Windows.Forms.ColumnHeader _colManufacturer;
		private System.Windows.Forms.ColumnHeader _colModel;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.ContextMenuStrip _deviceContextMenu;
		private System.Windows.Forms.ToolStripMenuItem _mnuOpenInBrowser;
		private System.Windows.Forms.ToolStripMenuItem _mnuUse;
		private System.Windows.Forms.ComboBox _cmbFilter;
		private System.Windows.Forms.Label _lblFilter;
		private System.Windows.Forms.ImageList _imglistIcons;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.ColumnHeader colIcon;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceSearchView));
			this._lstFoundDevices = new System.Windows.Forms.ListView();
			this._colAddress = new System.Windows.Forms.ColumnHeader();
			this._colManufacturer = new System.Windows.Forms.ColumnHeader();
			this._colModel = new System.Windows.Forms.ColumnHeader();
			this._colPing = new System.Windows.Forms.ColumnHeader();
			this._colServices = new System.Windows.Forms.ColumnHeader();
			this._imglistIcons = new System.Windows.Forms.ImageList(this.components);
			this._searchProgressbar = new System.Windows.Forms.ProgressBar();
			this._btnSearch = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._btnCancel = new System.Windows.Forms.Button();
			this._pnlSearch = new System.Windows.Forms.Panel();
			this._txtScanTo = new System.Windows.Forms.TextBox();
			this._txtScanFrom = new System.Windows.Forms.TextBox();
			this._cmbFilter = new System.Windows.Forms.ComboBox();
			this._lblFilter = new System.Windows.Forms.Label();
			this._pnlProgress = new System.Windows.Forms.Panel();
			this._pnlHeader = new System.Windows.Forms.Panel();
			this._lblHeader = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this._deviceContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this._mnuUse = new System.Windows.Forms.ToolStripMenuItem();
			this._mnuOpenInBrowser = new System.Windows.Forms.ToolStripMenuItem();
			colIcon = new System.Windows.Forms.ColumnHeader();
			this._pnlSearch.SuspendLayout();
			this._pnlProgress.SuspendLayout();
			this._pnlHeader.SuspendLayout();
			this._deviceContextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// colIcon
			// 
			colIcon.Text = "";
			colIcon.Width = 25;
			// 
			// _lstFoundDevices
			// 
			this._lstFoundDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._lstFoundDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            colIcon,
            this._colAddress,
            this._colManufacturer,
            this._colModel,
            this._colPing,
            this._colServices});
			this._lstFoundDevices.FullRowSelect = true;
			this._lstFoundDevices.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._lstFoundDevices.HideSelection = false;
			this._lstFoundDevices.Location = new System.Drawing.Point(3, 27);
			this._lstFoundDevices.MultiSelect = false;
			this._lstFoundDevices.Name = "_lstFoundDevices";
			this._lstFoundDevices.ShowItemToolTips = true;
			this._lstFoundDevices.Size = new System.Drawing.Size(628, 222);
			this._lstFoundDevices.SmallImageList = this._imglistIcons;
			this._lstFoundDevices.TabIndex = 27;
			this._lstFoundDevices.UseCompatibleStateImageBehavior = false;
			this._lstFoundDevices.View = System.Windows.Forms.View.Details;
			this._lstFoundDevices.ItemActivate += new System.EventHandler(this._lstFoundDevices_ItemActivate);
			this._lstFoundDevices.SelectedIndexChanged += new System.EventHandler(this._lstFoundDevices_SelectedIndexChanged);
			this._lstFoundDevices.MouseDown += new System.Windows.Forms.MouseEventHandler(this._lstFoundDevices_MouseDown);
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
			this._colPing.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// _colServices
			// 
			this._colServices.Text = "%Services%";
			this._colServices.Width = 125;
			// 
			// _imglistIcons
			// 
			this._imglistIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imglistIcons.ImageStream")));
			this._imglistIcons.TransparentColor = System.Drawing.Color.Transparent;
			this._imglistIcons.Images.SetKeyName(0, "bullet_white.png");
			this._imglistIcons.Images.SetKeyName(1, "bullet_blue.png");
			// 
			// _searchProgressbar
			// 
			this._searchProgressbar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._searchProgressbar.Location = new System.Drawing.Point(0, 0);
			this._searchProgressbar.Name = "_searchProgressbar";
			this._searchProgressbar.Size = new System.Drawing.Size(550, 21);
			this._searchProgressbar.TabIndex = 26;
			// 
			// _btnSearch
			// 
			this._btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._btnSearch.Enabled = false;
			this._btnSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnSearch.Location = new System.Drawing.Point(554, -1);
			this._btnSearch.Name = "_btnSearch";
			this._btnSearch.Size = new System.Drawing.Size(75, 23);
			this._btnSearch.TabIndex = 35;
			this._btnSearch.Text = "%Find%";
			this._btnSearch.UseVisualStyleBackColor = true;
			this._btnSearch.Click += new System.EventHandler(this._btnSearch_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(-1, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 13);
			this.label1.TabIndex = 28;
			this.label1.Text = "%Range%";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(172, 3);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(10, 13);
			this.label2.TabIndex = 31;
			this.label2.Text = "-";
			// 
			// _btnCancel
			// 
			this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._btnCancel.Enabled = false;
			this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnCancel.Location = new System.Drawing.Point(554, -1);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.Size = new System.Drawing.Size(75, 23);
			this._btnCancel.TabIndex = 36;
			this._btnCancel.Text = "%Stop%";
			this._btnCancel.UseVisualStyleBackColor = true;
			this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
			// 
			// _pnlSearch
			// 
			this._pnlSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._pnlSearch.Controls.Add(this._txtScanTo);
			this._pnlSearch.Controls.Add(this._txtScanFrom);
			this._pnlSearch.Controls.Add(this._btnSearch);
			this._pnlSearch.Controls.Add(this.label1);
			this._pnlSearch.Controls.Add(this.label2);
			this._pnlSearch.Location = new System.Drawing.Point(3, 255);
			this._pnlSearch.Name = "_pnlSearch";
			this._pnlSearch.Size = new System.Drawing.Size(628, 23);
			this._pnlSearch.TabIndex = 33;
			// 
			// _txtScanTo
			// 
			this._txtScanTo.Location = new System.Drawing.Point(188, 0);
			this._txtScanTo.MaximumSize = new System.Drawing.Size(100, 21);
			this._txtScanTo.MinimumSize = new System.Drawing.Size(4, 21);
			this._txtScanTo.Name = "_txtScanTo";
			this._txtScanTo.Size = new System.Drawing.Size(100, 20);
			this._txtScanTo.TabIndex = 33;
			this._txtScanTo.TextChanged += new System.EventHandler(this._txtScanTo_TextChanged);
			// 
			// _txtScanFrom
			// 
			this._txtScanFrom.Location = new System.Drawing.Point(66, 0);
			this._txtScanFrom.MaximumSize = new System.Drawing.Size(100, 21);
			this._txtScanFrom.MinimumSize = new System.Drawing.Size(4, 21);
			this._txtScanFrom.Name = "_txtScanFrom";
			this._txtScanFrom.Size = new System.Drawing.Size(100, 20);
			this._txtScanFrom.TabIndex = 32;
			this._txtScanFrom.TextChanged += new System.EventHandler(this._txtScanFrom_TextChanged);
			// 
			// _cmbFilter
			// 
			this._cmbFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._cmbFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbFilter.FormattingEnabled = true;
			this._cmbFilter.Location = new System.Drawing.Point(475, 0);
			this._cmbFilter.Name = "_cmbFilter";
			this._cmbFilter.Size = new System.Drawing.Size(156, 21);
			this._cmbFilter.TabIndex = 26;
			// 
			// _lblFilter
			// 
			this._lblFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._lblFilter.AutoSize = true;
			this._lblFilter.Location = new System.Drawing.Point(390, 4);
			this._lblFilter.Name = "_lblFilter";
			this._lblFilter.Size = new System.Drawing.Size(45, 13);
			this._lblFilter.TabIndex = 34;
			this._lblFilter.Text = "%Filter%";
			// 
			// _pnlProgress
			// 
			this._pnlProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._pnlProgress.Controls.Add(this._searchProgressbar);
			this._pnlProgress.Controls.Add(this._btnCancel);
			this._pnlProgress.Location = new System.Drawing.Point(3, 282);
			this._pnlProgress.Name = "_pnlProgress";
			this._pnlProgress.Size = new System.Drawing.Size(628, 21);
			this._pnlProgress.TabIndex = 34;
			this._pnlProgress.Visible = false;
			// 
			// _pnlHeader
			// 
			this._pnlHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._pnlHeader.Controls.Add(this._lblHeader);
			this._pnlHeader.Controls.Add(this.panel2);
			this._pnlHeader.Location = new System.Drawing.Point(0, 0);
			this._pnlHeader.Name = "_pnlHeader";
			this._pnlHeader.Size = new System.Drawing.Size(384, 21);
			this._pnlHeader.TabIndex = 35;
			// 
			// _lblHeader
			// 
			this._lblHeader.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._lblHeader.AutoSize = true;
			this._lblHeader.Location = new System.Drawing.Point(0, 4);
			this._lblHeader.Name = "_lblHeader";
			this._lblHeader.Size = new System.Drawing.Size(91, 13);
			this._lblHeader.TabIndex = 0;
			this._lblHeader.Text = "%DeviceSearch%";
			this._lblHeader.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panel2
			// 
			this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panel2.BackColor = System.Drawing.SystemColors.ControlLight;
			this.panel2.Location = new System.Drawing.Point(17, 12);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(364, 1);
			this.panel2.TabIndex = 2;
			// 
			// _deviceContextMenu
			// 
			this._deviceContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._mnuUse,
            this._mnuOpenInBrowser});
			this._deviceContextMenu.Name = "_deviceContextMenu";
			this._deviceContextMenu.Size = new System.Drawing.Size(176, 48);
			// 
			// _mnuUse
			// 
			this._mnuUse.Name = "_mnuUse";
			this._mnuUse.Size = new System.Drawing.Size(175, 22);
			this._mnuUse.Text = "%Use%";
			this._mnuUse.Click += new System.EventHandler(this._mnuUse_Click);
			// 
			// _mnuOpenInBrowser
			// 
			this._mnuOpenInBrowser.Name = "_mnuOpenInBrowser";
			this._mnuOpenInBrowser.Size = new System.Drawing.Size(175, 22);
			this._mnuOpenInBrowser.Text = "%OpenInBrowser%";
			this._mnuOpenInBrowser.Click += new System.EventHandler(this._mnuOpenInBrowser_Click);
			// 
			// DeviceSearchView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this._lblFilter);
			this.Controls.Add(this._cmbFilter);
			this.Controls.Add(this._pnlHeader);
			this.Controls.Add(this._pnlProgress);
			this.Controls.Add(this._pnlSearch);
			this.Controls.Add(this._lstFoundDevices);
			this.Name = "DeviceSearchView";
			this.Size = new System.Drawing.Size(634, 306);
			this._pnlSearch.ResumeLayout(false);
			this._pnlSearch.PerformLayout();
			this._pnlProgress.ResumeLayout(false);
			this._pnlHeader.ResumeLayout(false);
			this._pnlHeader.PerformLayout();
			this._deviceContextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
