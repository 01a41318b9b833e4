namespace Dalledor.IPL {
	using Dalledor.Localization;
	using Dalledor.Widgets;

	partial class RotateImageTransformView {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this._chkIsEnabled = new System.Windows.Forms.CheckBox();
			this._pnlScaleXHost = new System.Windows.Forms.Panel();
			this._numAngle = new System.Windows.Forms.NumericUpDown();
			System.Windows.Forms.Label _lblAngle = new System.Windows.Forms.Label();
			this._pnlControls = new System.Windows.Forms.Panel();
			this._pnlXButtonsHost = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this._numAngle)).BeginInit();
			this._pnlControls.SuspendLayout();
			this.SuspendLayout();
			// _lblXUnits
			_lblAngle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			_lblAngle.AutoSize = true;
			_lblAngle.Location = new System.Drawing.Point(418, 5);
			_lblAngle.Name = "_lblXUnits";
			_lblAngle.Size = new System.Drawing.Size(11, 13);
			_lblAngle.TabIndex = 5;
			_lblAngle.Text = "°";
			// label1
			var label1 = new System.Windows.Forms.Label();
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(2, 5);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(17, 13);
			label1.TabIndex = 3;
			label1.Text = "ɑ:";
			// _chkIsEnabled
			this._chkIsEnabled.AutoSize = true;
			this._chkIsEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkIsEnabled.Location = new System.Drawing.Point(3, 3);
			this._chkIsEnabled.Name = "_chkIsEnabled";
			this._chkIsEnabled.Size = new System.Drawing.Size(68, 18);
			this._chkIsEnabled.TabIndex = 0;
			this._chkIsEnabled.Text = "%Title%";
			this._chkIsEnabled.UseVisualStyleBackColor = true;
			// _pnlScaleXHost
			this._pnlScaleXHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
							| System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this._pnlScaleXHost.Location = new System.Drawing.Point(34, 5);
			this._pnlScaleXHost.Name = "_pnlScaleXHost";
			this._pnlScaleXHost.Size = new System.Drawing.Size(320, 24);
			this._pnlScaleXHost.TabIndex = 1;
			// _numAngle
			this._numAngle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._numAngle.DecimalPlaces = 2;
			this._numAngle.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this._numAngle.Location = new System.Drawing.Point(360, 3);
			this._numAngle.Maximum = new decimal(new int[] {
							180,
							0,
							0,
							0});
			this._numAngle.Minimum = new decimal(new int[] {
							180,
							0,
							0,
							-2147483648});
			this._numAngle.Name = "_numAngle";
			this._numAngle.Size = new System.Drawing.Size(58, 20);
			this._numAngle.TabIndex = 4;
			this._numAngle.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// _pnlControls
			this._pnlControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
							| System.Windows.Forms.AnchorStyles.Left)
							| System.Windows.Forms.AnchorStyles.Right)));
			this._pnlControls.Controls.Add(this._pnlXButtonsHost);
			this._pnlControls.Controls.Add(label1);
			this._pnlControls.Controls.Add(this._pnlScaleXHost);
			this._pnlControls.Controls.Add(this._numAngle);
			this._pnlControls.Controls.Add(_lblAngle);
			this._pnlControls.Enabled = false;
			this._pnlControls.Location = new System.Drawing.Point(0, 22);
			this._pnlControls.Name = "_pnlControls";
			this._pnlControls.Size = new System.Drawing.Size(486, 30);
			this._pnlControls.TabIndex = 6;
			// _pnlXButtonsHost
			this._pnlXButtonsHost.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._pnlXButtonsHost.Location = new System.Drawing.Point(438, 3);
			this._pnlXButtonsHost.Name = "_pnlXButtonsHost";
			this._pnlXButtonsHost.Size = new System.Drawing.Size(48, 23);
			this._pnlXButtonsHost.TabIndex = 6;
			// RotateImageTransformView
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this._pnlControls);
			this.Controls.Add(this._chkIsEnabled);
			this.Name = "RotateImageTransformView";
			this.Size = new System.Drawing.Size(486, 52);
			((System.ComponentModel.ISupportInitialize)(this._numAngle)).EndInit();
			this._pnlControls.ResumeLayout(false);
			this._pnlControls.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.CheckBox _chkIsEnabled;
		private System.Windows.Forms.Panel _pnlScaleXHost;
		private System.Windows.Forms.NumericUpDown _numAngle;
		private System.Windows.Forms.Panel _pnlControls;
		private System.Windows.Forms.Panel _pnlXButtonsHost;

		private static readonly object ModifiedEvent = new object();
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(
			"Dalledor.IPL.RotateImageTransformView"
		);
	}
}
