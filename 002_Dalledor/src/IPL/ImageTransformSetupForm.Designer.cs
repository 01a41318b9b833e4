namespace Dalledor.IPL
{
    partial class ImageTransformSetupForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._btnOK = new System.Windows.Forms.Button();
            this._btnApply = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._pnlSetup = new System.Windows.Forms.Panel();
            this._pnlPreviewHost = new System.Windows.Forms.Panel();
            System.Windows.Forms.Panel pnlDialogArea = new System.Windows.Forms.Panel();
            System.Windows.Forms.Panel pnlDialogAreaSeparator = new System.Windows.Forms.Panel();
            pnlDialogArea.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pnlDialogArea
            // 
            pnlDialogArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            pnlDialogArea.BackColor = System.Drawing.SystemColors.Control;
            pnlDialogArea.Controls.Add(this._btnOK);
            pnlDialogArea.Controls.Add(this._btnApply);
            pnlDialogArea.Controls.Add(this._btnCancel);
            pnlDialogArea.Controls.Add(pnlDialogAreaSeparator);
            pnlDialogArea.Location = new System.Drawing.Point(0, 560);
            pnlDialogArea.Name = "_pnlDialogArea";
            pnlDialogArea.Size = new System.Drawing.Size(1104, 40);
            pnlDialogArea.TabIndex = 9;
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnOK.Location = new System.Drawing.Point(860, 9);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 100;
            this._btnOK.Text = "%OK%";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // _btnApply
            // 
            this._btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnApply.Enabled = false;
            this._btnApply.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnApply.Location = new System.Drawing.Point(1022, 9);
            this._btnApply.Name = "_btnApply";
            this._btnApply.Size = new System.Drawing.Size(75, 23);
            this._btnApply.TabIndex = 102;
            this._btnApply.Text = "%Apply%";
            this._btnApply.UseVisualStyleBackColor = true;
            this._btnApply.Click += new System.EventHandler(this._btnApply_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnCancel.Location = new System.Drawing.Point(941, 9);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 101;
            this._btnCancel.Text = "%Cancel%";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
            // 
            // _pnlDialogAreaSeparator
            // 
            pnlDialogAreaSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            pnlDialogAreaSeparator.BackColor = System.Drawing.SystemColors.ControlLight;
            pnlDialogAreaSeparator.Location = new System.Drawing.Point(0, 0);
            pnlDialogAreaSeparator.Name = "_pnlDialogAreaSeparator";
            pnlDialogAreaSeparator.Size = new System.Drawing.Size(1104, 1);
            pnlDialogAreaSeparator.TabIndex = 0;
            // 
            // _pnlSetup
            // 
            this._pnlSetup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlSetup.Location = new System.Drawing.Point(658, 12);
            this._pnlSetup.Name = "_pnlSetup";
            this._pnlSetup.Size = new System.Drawing.Size(434, 536);
            this._pnlSetup.TabIndex = 6;
            // 
            // _pnlPreviewHost
            // 
            this._pnlPreviewHost.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlPreviewHost.Location = new System.Drawing.Point(12, 12);
            this._pnlPreviewHost.Name = "_pnlPreviewHost";
            this._pnlPreviewHost.Size = new System.Drawing.Size(640, 536);
            this._pnlPreviewHost.TabIndex = 8;
            // 
            // ImageTransformSetupForm
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(1104, 600);
            this.Controls.Add(pnlDialogArea);
            this.Controls.Add(this._pnlPreviewHost);
            this.Controls.Add(this._pnlSetup);
            this.MinimizeBox = false;
            this.Name = "ImageTransformSetupForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "%Title%";
            pnlDialogArea.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel _pnlSetup;
        private System.Windows.Forms.Panel _pnlPreviewHost;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.Button _btnApply;
    }
}
