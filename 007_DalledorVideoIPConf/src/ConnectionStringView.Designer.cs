namespace Dalledor.Video.IPConf
{
	partial class ConnectionStringView
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this._btnTestConnectionString = new System.Windows.Forms.Button();
			this._txtCompleteConnectionString = new System.Windows.Forms.TextBox();
			this._cmbProtocol = new System.Windows.Forms.ComboBox();
			this._txtConnectionString = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this._chkUseCutomPort = new System.Windows.Forms.CheckBox();
			this._numCustomPort = new System.Windows.Forms.NumericUpDown();
			this._lstKnownConnectionStrings = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			((System.ComponentModel.ISupportInitialize)(this._numCustomPort)).BeginInit();
			this.SuspendLayout();
			// 
			// _btnTestConnectionString
			// 
			this._btnTestConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._btnTestConnectionString.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnTestConnectionString.Location = new System.Drawing.Point(653, 498);
			this._btnTestConnectionString.Name = "_btnTestConnectionString";
			this._btnTestConnectionString.Size = new System.Drawing.Size(109, 23);
			this._btnTestConnectionString.TabIndex = 0;
			this._btnTestConnectionString.Text = "%Test%";
			this._btnTestConnectionString.UseVisualStyleBackColor = true;
			this._btnTestConnectionString.Click += new System.EventHandler(this._btnTestConnectionString_Click);
			// 
			// _txtCompleteConnectionString
			// 
			this._txtCompleteConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._txtCompleteConnectionString.Location = new System.Drawing.Point(3, 498);
			this._txtCompleteConnectionString.Name = "_txtCompleteConnectionString";
			this._txtCompleteConnectionString.ReadOnly = true;
			this._txtCompleteConnectionString.Size = new System.Drawing.Size(644, 20);
			this._txtCompleteConnectionString.TabIndex = 1;
			// 
			// _cmbProtocol
			// 
			this._cmbProtocol.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._cmbProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbProtocol.FormattingEnabled = true;
			this._cmbProtocol.Items.AddRange(new object[] {
            "http",
            "rtsp"});
			this._cmbProtocol.Location = new System.Drawing.Point(3, 427);
			this._cmbProtocol.Name = "_cmbProtocol";
			this._cmbProtocol.Size = new System.Drawing.Size(67, 21);
			this._cmbProtocol.TabIndex = 2;
			this._cmbProtocol.SelectedIndexChanged += new System.EventHandler(this._cmbProtocol_SelectedIndexChanged);
			// 
			// _txtConnectionString
			// 
			this._txtConnectionString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._txtConnectionString.Location = new System.Drawing.Point(76, 427);
			this._txtConnectionString.Name = "_txtConnectionString";
			this._txtConnectionString.Size = new System.Drawing.Size(686, 20);
			this._txtConnectionString.TabIndex = 3;
			this._txtConnectionString.TextChanged += new System.EventHandler(this._txtConnectionString_TextChanged);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(0, 410);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(62, 13);
			this.label1.TabIndex = 4;
			this.label1.Text = "%Protocol%";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(73, 411);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(104, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "%ConnectionString%";
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(0, 482);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(120, 13);
			this.label3.TabIndex = 6;
			this.label3.Text = "%FullConnectionString%";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(0, 0);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(142, 13);
			this.label4.TabIndex = 7;
			this.label4.Text = "%KnownConnectionStrings%";
			// 
			// _chkUseCutomPort
			// 
			this._chkUseCutomPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._chkUseCutomPort.AutoSize = true;
			this._chkUseCutomPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkUseCutomPort.Location = new System.Drawing.Point(3, 454);
			this._chkUseCutomPort.Name = "_chkUseCutomPort";
			this._chkUseCutomPort.Size = new System.Drawing.Size(121, 18);
			this._chkUseCutomPort.TabIndex = 9;
			this._chkUseCutomPort.Text = "%UseCustomPort%";
			this._chkUseCutomPort.UseVisualStyleBackColor = true;
			this._chkUseCutomPort.CheckedChanged += new System.EventHandler(this._chkUseCutomPort_CheckedChanged);
			// 
			// _numCustomPort
			// 
			this._numCustomPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._numCustomPort.Enabled = false;
			this._numCustomPort.Location = new System.Drawing.Point(224, 453);
			this._numCustomPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this._numCustomPort.Name = "_numCustomPort";
			this._numCustomPort.Size = new System.Drawing.Size(75, 20);
			this._numCustomPort.TabIndex = 10;
			// 
			// _lstKnownConnectionStrings
			// 
			this._lstKnownConnectionStrings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._lstKnownConnectionStrings.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader3,
            this.columnHeader2});
			this._lstKnownConnectionStrings.FullRowSelect = true;
			this._lstKnownConnectionStrings.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._lstKnownConnectionStrings.Location = new System.Drawing.Point(3, 16);
			this._lstKnownConnectionStrings.MultiSelect = false;
			this._lstKnownConnectionStrings.Name = "_lstKnownConnectionStrings";
			this._lstKnownConnectionStrings.Size = new System.Drawing.Size(759, 391);
			this._lstKnownConnectionStrings.TabIndex = 11;
			this._lstKnownConnectionStrings.UseCompatibleStateImageBehavior = false;
			this._lstKnownConnectionStrings.View = System.Windows.Forms.View.Details;
			this._lstKnownConnectionStrings.ItemActivate += new System.EventHandler(this._lstKnownConnectionStrings_ItemActivate);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "%ProtocolColumn%";
			this.columnHeader1.Width = 106;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "%PortColumn%";
			this.columnHeader3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.columnHeader3.Width = 40;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "%URLColumn%";
			this.columnHeader2.Width = 400;
			// 
			// ConnectionStringView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this._lstKnownConnectionStrings);
			this.Controls.Add(this._numCustomPort);
			this.Controls.Add(this._chkUseCutomPort);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._txtConnectionString);
			this.Controls.Add(this._cmbProtocol);
			this.Controls.Add(this._txtCompleteConnectionString);
			this.Controls.Add(this._btnTestConnectionString);
			this.Name = "ConnectionStringView";
			this.Size = new System.Drawing.Size(765, 524);
			((System.ComponentModel.ISupportInitialize)(this._numCustomPort)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Button _btnTestConnectionString;
		private System.Windows.Forms.TextBox _txtCompleteConnectionString;
		private System.Windows.Forms.ComboBox _cmbProtocol;
		private System.Windows.Forms.TextBox _txtConnectionString;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox _chkUseCutomPort;
		private System.Windows.Forms.NumericUpDown _numCustomPort;
		private System.Windows.Forms.ListView _lstKnownConnectionStrings;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
	}
}
