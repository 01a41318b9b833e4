namespace Dalledor.Video.IPConf
{
	partial class DeviceSearchStepView
	{
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this._txtAddress = new System.Windows.Forms.TextBox();
			this._searchView = new DeviceSearchView();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(0, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(61, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "%Address%";
			// 
			// _txtAddress
			// 
			this._txtAddress.Location = new System.Drawing.Point(112, 3);
			this._txtAddress.Name = "_txtAddress";
			this._txtAddress.Size = new System.Drawing.Size(216, 20);
			this._txtAddress.TabIndex = 2;
			this._txtAddress.TextChanged += new System.EventHandler(this._txtAddress_TextChanged);
			// 
			// _searchView
			// 
			this._searchView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._searchView.Location = new System.Drawing.Point(0, 32);
			this._searchView.Name = "_searchView";
			this._searchView.Size = new System.Drawing.Size(636, 386);
			this._searchView.TabIndex = 0;
			this._searchView.ItemActivated += new System.EventHandler(this._searchView_ItemActivated);
			// 
			// DeviceSearchStepView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this._txtAddress);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._searchView);
			this.Name = "DeviceSearchStepView";
			this.Size = new System.Drawing.Size(636, 418);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private DeviceSearchView _searchView;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _txtAddress;
	}
}
