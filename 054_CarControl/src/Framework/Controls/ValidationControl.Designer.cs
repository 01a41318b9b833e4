namespace CarControl.Framework.Controls
{
  partial class ValidationControl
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
      this._lblMessage = new System.Windows.Forms.Label();
      this._linkLblOpen = new System.Windows.Forms.LinkLabel();
      this.SuspendLayout();
      // 
      // _lblMessage
      // 
      this._lblMessage.AutoSize = true;
      this._lblMessage.Location = new System.Drawing.Point(-2, 0);
      this._lblMessage.Name = "_lblMessage";
      this._lblMessage.Size = new System.Drawing.Size(66, 13);
      this._lblMessage.TabIndex = 0;
      this._lblMessage.Text = "%Message%";
      // 
      // _linkLblOpen
      // 
      this._linkLblOpen.AutoSize = true;
      this._linkLblOpen.Location = new System.Drawing.Point(-2, 0);
      this._linkLblOpen.Name = "_linkLblOpen";
      this._linkLblOpen.Size = new System.Drawing.Size(49, 13);
      this._linkLblOpen.TabIndex = 1;
      this._linkLblOpen.TabStop = true;
      this._linkLblOpen.Text = "%Open%";
      this._linkLblOpen.Visible = false;
      this._linkLblOpen.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkLblOpen_LinkClicked);
      // 
      // ValidationControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this._linkLblOpen);
      this.Controls.Add(this._lblMessage);
      this.Name = "ValidationControl";
      this.Size = new System.Drawing.Size(152, 16);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label _lblMessage;
    private System.Windows.Forms.LinkLabel _linkLblOpen;
  }
}
