namespace Dalledor.IPL {
	using Dalledor.Localization;
	using Dalledor.Widgets;

	partial class HorizontalPerspectiveTransformView {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this._chkIsEnabled = new System.Windows.Forms.CheckBox();
			this._pnlScaleXHost = new System.Windows.Forms.Panel();
			this._numHp = new System.Windows.Forms.NumericUpDown();
			var _lblHp = new System.Windows.Forms.Label();
			this._pnlControls = new System.Windows.Forms.Panel();
			this._pnlXButtonsHost = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this._numHp)).BeginInit();
			this._pnlControls.SuspendLayout();
			this.SuspendLayout();
			// _lblXUnits
			_lblHp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			_lblHp.AutoSize = true;
			_lblHp.Location = new System.Drawing.Point(418, 5);
			_lblHp.Name = "_lblXUnits";
			_lblHp.Size = new System.Drawing.Size(15, 13);
			_lblHp.TabIndex = 5;
			_lblHp.Text = "%";
			// label1
			var _lblScaleX = new System.Windows.Forms.Label();
			_lblScaleX.AutoSize = true;
			_lblScaleX.Location = new System.Drawing.Point(2, 5);
			_lblScaleX.Name = "label1";
			_lblScaleX.Size = new System.Drawing.Size(23, 13);
			_lblScaleX.TabIndex = 3;
			_lblScaleX.Text = "Hp:";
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
			this._pnlScaleXHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._pnlScaleXHost.Location = new System.Drawing.Point(34, 5);
			this._pnlScaleXHost.Name = "_pnlScaleXHost";
			this._pnlScaleXHost.Size = new System.Drawing.Size(320, 24);
			this._pnlScaleXHost.TabIndex = 1;
			// _numHp
			this._numHp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._numHp.DecimalPlaces = 2;
			this._numHp.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
			this._numHp.Location = new System.Drawing.Point(360, 3);
			this._numHp.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
			this._numHp.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
			this._numHp.Name = "_numVp";
			this._numHp.Size = new System.Drawing.Size(58, 20);
			this._numHp.TabIndex = 4;
			this._numHp.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._numHp.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
			// _pnlControls
			this._pnlControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this._pnlControls.Controls.Add(this._pnlXButtonsHost);
			this._pnlControls.Controls.Add(_lblScaleX);
			this._pnlControls.Controls.Add(this._pnlScaleXHost);
			this._pnlControls.Controls.Add(this._numHp);
			this._pnlControls.Controls.Add(_lblHp);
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
			// HorizontalPerspectiveTransformView
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this._pnlControls);
			this.Controls.Add(this._chkIsEnabled);
			this.Name = "VerticalPerspectiveTransformView";
			this.Size = new System.Drawing.Size(486, 52);
			((System.ComponentModel.ISupportInitialize)(this._numHp)).EndInit();
			this._pnlControls.ResumeLayout(false);
			this._pnlControls.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.Windows.Forms.CheckBox _chkIsEnabled;
		private System.Windows.Forms.Panel _pnlScaleXHost;
		private System.Windows.Forms.NumericUpDown _numHp;
		private System.Windows.Forms.Panel _pnlControls;
		private System.Windows.Forms.Panel _pnlXButtonsHost;

		private static readonly object ModifiedEvent = new object();
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(
			"Dalledor.IPL.HorizontalPerspectiveTransformView"
		);
	}
}
