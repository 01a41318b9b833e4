namespace Dalledor.Video.IPConf;

internal partial class VideoPreviewStepView2
{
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
        if (disposing)
        {
            foreach (var controller in _controllers)
            {
                controller.Dispose();
            }

            if (_imagesSubscription != null)
            {
                _imagesSubscription.Dispose();
            }

            _fpsCounter.Dispose();
            _notificationService.Dispose();

            if (components != null)
                components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        _pnlVideoHost = new System.Windows.Forms.Panel();
        _pnlCaptureMethods = new System.Windows.Forms.Panel();
        _btnRestart = new System.Windows.Forms.Button();
        _btnOpenInWebBrowser = new System.Windows.Forms.Button();
        SuspendLayout();
        //
        // _pnlVideoHost
        // 
        _pnlVideoHost.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        _pnlVideoHost.Location = new System.Drawing.Point(132, 3);
        _pnlVideoHost.Name = "_pnlVideoHost";
        _pnlVideoHost.Size = new System.Drawing.Size(690, 531);
        _pnlVideoHost.TabIndex = 0;
        //
        // _pnlCaptureMethods
        // 
        _pnlCaptureMethods.Location = new System.Drawing.Point(3, 3);
        _pnlCaptureMethods.Name = "_pnlCaptureMethods";
        _pnlCaptureMethods.Size = new System.Drawing.Size(123, 14);
        _pnlCaptureMethods.TabIndex = 1;
        //
        // _btnRestart
        // 
        _btnRestart.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        _btnRestart.Enabled = false;
        _btnRestart.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        _btnRestart.Location = new System.Drawing.Point(660, 540);
        _btnRestart.Name = "_btnRestart";
        _btnRestart.Size = new System.Drawing.Size(162, 23);
        _btnRestart.TabIndex = 0;
        _btnRestart.Text = "%RestartVideo%";
        _btnRestart.UseVisualStyleBackColor = true;
        _btnRestart.Click += _btnRestart_Click;
        //
        // _btnOpenInWebBrowser
        //
        _btnOpenInWebBrowser.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
        _btnOpenInWebBrowser.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        _btnOpenInWebBrowser.Location = new System.Drawing.Point(492, 540);
        _btnOpenInWebBrowser.Name = "_btnOpenInWebBrowser";
        _btnOpenInWebBrowser.Size = new System.Drawing.Size(162, 23);
        _btnOpenInWebBrowser.TabIndex = 0;
        _btnOpenInWebBrowser.Text = "%OpenInBrowser%";
        _btnOpenInWebBrowser.UseVisualStyleBackColor = true;
        _btnOpenInWebBrowser.Click += _btnOpenInWebBrowser_Click;
        //
        // VideoPreviewStepView2
        //
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        Controls.Add(_btnOpenInWebBrowser);
        Controls.Add(_btnRestart);
        Controls.Add(_pnlCaptureMethods);
        Controls.Add(_pnlVideoHost);
        Name = "VideoPreviewStepView2";
        Size = new System.Drawing.Size(825, 566);
        ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.Panel _pnlVideoHost;
    private System.Windows.Forms.Panel _pnlCaptureMethods;
    private System.Windows.Forms.Button _btnRestart;
    private System.Windows.Forms.Button _btnOpenInWebBrowser;
}
