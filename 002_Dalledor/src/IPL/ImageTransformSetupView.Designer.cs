namespace Dalledor.IPL
{
    partial class ImageTransformSetupView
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

        private void InitializeComponent()
        {
            this._pnlTransfromGroupSelectorHost = new System.Windows.Forms.Panel();
            this._pnlGeometry = new System.Windows.Forms.Panel();
            this._pnlColor = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // _pnlTransfromGroupSelectorHost
            // 
            this._pnlTransfromGroupSelectorHost.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlTransfromGroupSelectorHost.Location = new System.Drawing.Point(0, 0);
            this._pnlTransfromGroupSelectorHost.Name = "_pnlTransfromGroupSelectorHost";
            this._pnlTransfromGroupSelectorHost.Size = new System.Drawing.Size(434, 23);
            this._pnlTransfromGroupSelectorHost.TabIndex = 9;
            // 
            // _pnlGeometry
            // 
            this._pnlGeometry.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlGeometry.AutoScroll = true;
            this._pnlGeometry.Location = new System.Drawing.Point(0, 23);
            this._pnlGeometry.Name = "_pnlGeometry";
            this._pnlGeometry.Size = new System.Drawing.Size(434, 480);
            this._pnlGeometry.TabIndex = 8;
            // 
            // _pnlColor
            // 
            this._pnlColor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlColor.AutoScroll = true;
            this._pnlColor.Location = new System.Drawing.Point(0, 23);
            this._pnlColor.Name = "_pnlColor";
            this._pnlColor.Size = new System.Drawing.Size(434, 480);
            this._pnlColor.TabIndex = 10;
            this._pnlColor.Visible = false;
            // 
            // ImageTransformSetupView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._pnlTransfromGroupSelectorHost);
            this.Controls.Add(this._pnlGeometry);
            this.Controls.Add(this._pnlColor);
            this.Name = "ImageTransformSetupView";
            this.Size = new System.Drawing.Size(434, 503);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel _pnlTransfromGroupSelectorHost;
        private System.Windows.Forms.Panel _pnlGeometry;
        private System.Windows.Forms.Panel _pnlColor;
    }
}
