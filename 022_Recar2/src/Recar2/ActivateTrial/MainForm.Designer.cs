namespace Recar2.ActivateTrial
{
    partial class MainForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this._btnActivate = new System.Windows.Forms.Button();
            this._btnExit = new System.Windows.Forms.Button();
            this._chkEnableProxy = new System.Windows.Forms.CheckBox();
            this._txtProxyName = new System.Windows.Forms.TextBox();
            this._txtProxyPassword = new System.Windows.Forms.TextBox();
            this._txtDongleStatus = new System.Windows.Forms.TextBox();
            System.Windows.Forms.Label proxyNameLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label proxyPasswordLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _proxyName
            // 
            proxyNameLabel.AutoSize = true;
            proxyNameLabel.Location = new System.Drawing.Point(9, 71);
            proxyNameLabel.Name = "_proxyName";
            proxyNameLabel.Size = new System.Drawing.Size(39, 15);
            proxyNameLabel.TabIndex = 5;
            proxyNameLabel.Text = "Name";
            // 
            // _txt
            // 
            proxyPasswordLabel.AutoSize = true;
            proxyPasswordLabel.Location = new System.Drawing.Point(9, 100);
            proxyPasswordLabel.Name = "_txt";
            proxyPasswordLabel.Size = new System.Drawing.Size(57, 15);
            proxyPasswordLabel.TabIndex = 6;
            proxyPasswordLabel.Text = "Password";
            // 
            // _btnActivate
            // 
            this._btnActivate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnActivate.Location = new System.Drawing.Point(125, 127);
            this._btnActivate.Name = "_btnActivate";
            this._btnActivate.Size = new System.Drawing.Size(75, 23);
            this._btnActivate.TabIndex = 0;
            this._btnActivate.Text = "Activate";
            this._btnActivate.UseVisualStyleBackColor = true;
            this._btnActivate.Click += new System.EventHandler(this._btnActivate_Click);
            // 
            // _btnExit
            // 
            this._btnExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnExit.Location = new System.Drawing.Point(206, 127);
            this._btnExit.Name = "_btnExit";
            this._btnExit.Size = new System.Drawing.Size(75, 23);
            this._btnExit.TabIndex = 1;
            this._btnExit.Text = "Exit";
            this._btnExit.UseVisualStyleBackColor = true;
            this._btnExit.Click += new System.EventHandler(this._btnExit_Click);
            // 
            // _chkEnableProxy
            // 
            this._chkEnableProxy.AutoSize = true;
            this._chkEnableProxy.Location = new System.Drawing.Point(12, 43);
            this._chkEnableProxy.Name = "_chkEnableProxy";
            this._chkEnableProxy.Size = new System.Drawing.Size(93, 19);
            this._chkEnableProxy.TabIndex = 2;
            this._chkEnableProxy.Text = "Enable proxy";
            this._chkEnableProxy.UseVisualStyleBackColor = true;
            this._chkEnableProxy.CheckedChanged += new System.EventHandler(this.ObEnableProxyCheckedChanged);
            // 
            // _txtProxyName
            // 
            this._txtProxyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._txtProxyName.Enabled = false;
            this._txtProxyName.Location = new System.Drawing.Point(72, 68);
            this._txtProxyName.Name = "_txtProxyName";
            this._txtProxyName.Size = new System.Drawing.Size(209, 23);
            this._txtProxyName.TabIndex = 3;
            // 
            // _txtProxyPassword
            // 
            this._txtProxyPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._txtProxyPassword.Enabled = false;
            this._txtProxyPassword.Location = new System.Drawing.Point(72, 97);
            this._txtProxyPassword.Name = "_txtProxyPassword";
            this._txtProxyPassword.Size = new System.Drawing.Size(209, 23);
            this._txtProxyPassword.TabIndex = 4;
            // 
            // _txtDongleStatus
            // 
            this._txtDongleStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._txtDongleStatus.Location = new System.Drawing.Point(12, 12);
            this._txtDongleStatus.Name = "_txtDongleStatus";
            this._txtDongleStatus.ReadOnly = true;
            this._txtDongleStatus.Size = new System.Drawing.Size(269, 23);
            this._txtDongleStatus.TabIndex = 7;
            this._txtDongleStatus.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(293, 162);
            this.Controls.Add(this._txtDongleStatus);
            this.Controls.Add(proxyPasswordLabel);
            this.Controls.Add(proxyNameLabel);
            this.Controls.Add(this._txtProxyPassword);
            this.Controls.Add(this._txtProxyName);
            this.Controls.Add(this._chkEnableProxy);
            this.Controls.Add(this._btnExit);
            this.Controls.Add(this._btnActivate);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Recar2: activate trial licence";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button _btnActivate;
        private System.Windows.Forms.Button _btnExit;
        private System.Windows.Forms.CheckBox _chkEnableProxy;
        private System.Windows.Forms.TextBox _txtProxyName;
        private System.Windows.Forms.TextBox _txtProxyPassword;
        private System.Windows.Forms.TextBox _txtDongleStatus;
    }
}
