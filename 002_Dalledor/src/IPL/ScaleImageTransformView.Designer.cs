namespace Dalledor.IPL;

internal partial class ScaleImageTransformView
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer? components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(
        bool disposing)
    {
        if (disposing && (components != null))
        {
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
        this._chkIsEnabled = new System.Windows.Forms.CheckBox();
        this._pnlScaleXHost = new System.Windows.Forms.Panel();
        this._pnlScaleYHost = new System.Windows.Forms.Panel();
        this._numScaleX = new System.Windows.Forms.NumericUpDown();
        this._numScaleY = new System.Windows.Forms.NumericUpDown();
        this._pnlControls = new System.Windows.Forms.Panel();
        this._pnlYButtonsHost = new System.Windows.Forms.Panel();
        this._pnlXButtonsHost = new System.Windows.Forms.Panel();
        var _lblXUnits = new System.Windows.Forms.Label();
        var _lblYUnits = new System.Windows.Forms.Label();
        var label1 = new System.Windows.Forms.Label();
        var label4 = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this._numScaleX)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._numScaleY)).BeginInit();
        this._pnlControls.SuspendLayout();
        this.SuspendLayout();
        // 
        // _lblXUnits
        // 
        _lblXUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        _lblXUnits.AutoSize = true;
        _lblXUnits.Location = new System.Drawing.Point(418, 5);
        _lblXUnits.Name = "_lblXUnits";
        _lblXUnits.Size = new System.Drawing.Size(15, 13);
        _lblXUnits.TabIndex = 5;
        _lblXUnits.Text = "%";
        // 
        // _lblYUnits
        // 
        _lblYUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        _lblYUnits.AutoSize = true;
        _lblYUnits.Location = new System.Drawing.Point(418, 37);
        _lblYUnits.Name = "_lblYUnits";
        _lblYUnits.Size = new System.Drawing.Size(15, 13);
        _lblYUnits.TabIndex = 5;
        _lblYUnits.Text = "%";
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new System.Drawing.Point(2, 5);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(17, 13);
        label1.TabIndex = 3;
        label1.Text = "X:";
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Location = new System.Drawing.Point(2, 37);
        label4.Name = "label4";
        label4.Size = new System.Drawing.Size(17, 13);
        label4.TabIndex = 3;
        label4.Text = "Y:";
        // 
        // _chkIsEnabled
        // 
        this._chkIsEnabled.AutoSize = true;
        this._chkIsEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this._chkIsEnabled.Location = new System.Drawing.Point(3, 3);
        this._chkIsEnabled.Name = "_chkIsEnabled";
        this._chkIsEnabled.Size = new System.Drawing.Size(68, 18);
        this._chkIsEnabled.TabIndex = 0;
        this._chkIsEnabled.Text = "%Title%";
        this._chkIsEnabled.UseVisualStyleBackColor = true;
        this._chkIsEnabled.CheckedChanged += new System.EventHandler(this._chkIsEnabled_CheckedChanged);
        // 
        // _pnlScaleXHost
        // 
        this._pnlScaleXHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this._pnlScaleXHost.Location = new System.Drawing.Point(34, 5);
        this._pnlScaleXHost.Name = "_pnlScaleXHost";
        this._pnlScaleXHost.Size = new System.Drawing.Size(320, 24);
        this._pnlScaleXHost.TabIndex = 1;
        // 
        // _pnlScaleYHost
        // 
        this._pnlScaleYHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this._pnlScaleYHost.Location = new System.Drawing.Point(34, 37);
        this._pnlScaleYHost.Name = "_pnlScaleYHost";
        this._pnlScaleYHost.Size = new System.Drawing.Size(320, 24);
        this._pnlScaleYHost.TabIndex = 2;
        // 
        // _numScaleX
        // 
        this._numScaleX.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this._numScaleX.DecimalPlaces = 2;
        this._numScaleX.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
        this._numScaleX.Location = new System.Drawing.Point(360, 3);
        this._numScaleX.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
        this._numScaleX.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this._numScaleX.Name = "_numScaleX";
        this._numScaleX.Size = new System.Drawing.Size(58, 20);
        this._numScaleX.TabIndex = 4;
        this._numScaleX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        this._numScaleX.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
        // 
        // _numScaleY
        // 
        this._numScaleY.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this._numScaleY.DecimalPlaces = 2;
        this._numScaleY.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
        this._numScaleY.Location = new System.Drawing.Point(360, 35);
        this._numScaleY.Maximum = new decimal(new int[] {
            200,
            0,
            0,
            0});
        this._numScaleY.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
        this._numScaleY.Name = "_numScaleY";
        this._numScaleY.Size = new System.Drawing.Size(58, 20);
        this._numScaleY.TabIndex = 4;
        this._numScaleY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        this._numScaleY.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
        // 
        // _pnlControls
        // 
        this._pnlControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this._pnlControls.Controls.Add(this._pnlYButtonsHost);
        this._pnlControls.Controls.Add(this._pnlXButtonsHost);
        this._pnlControls.Controls.Add(label1);
        this._pnlControls.Controls.Add(this._pnlScaleXHost);
        this._pnlControls.Controls.Add(this._pnlScaleYHost);
        this._pnlControls.Controls.Add(this._numScaleY);
        this._pnlControls.Controls.Add(label4);
        this._pnlControls.Controls.Add(this._numScaleX);
        this._pnlControls.Controls.Add(_lblYUnits);
        this._pnlControls.Controls.Add(_lblXUnits);
        this._pnlControls.Enabled = false;
        this._pnlControls.Location = new System.Drawing.Point(0, 22);
        this._pnlControls.Name = "_pnlControls";
        this._pnlControls.Size = new System.Drawing.Size(486, 62);
        this._pnlControls.TabIndex = 6;
        // 
        // _pnlYButtonsHost
        // 
        this._pnlYButtonsHost.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this._pnlYButtonsHost.Location = new System.Drawing.Point(438, 35);
        this._pnlYButtonsHost.Name = "_pnlYButtonsHost";
        this._pnlYButtonsHost.Size = new System.Drawing.Size(48, 23);
        this._pnlYButtonsHost.TabIndex = 6;
        // 
        // _pnlXButtonsHost
        // 
        this._pnlXButtonsHost.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this._pnlXButtonsHost.Location = new System.Drawing.Point(438, 3);
        this._pnlXButtonsHost.Name = "_pnlXButtonsHost";
        this._pnlXButtonsHost.Size = new System.Drawing.Size(48, 23);
        this._pnlXButtonsHost.TabIndex = 6;
        // 
        // ScaleImageTransformView
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.SystemColors.Window;
        this.Controls.Add(this._pnlControls);
        this.Controls.Add(this._chkIsEnabled);
        this.Name = "ScaleImageTransformView";
        this.Size = new System.Drawing.Size(486, 84);
        ((System.ComponentModel.ISupportInitialize)(this._numScaleX)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._numScaleY)).EndInit();
        this._pnlControls.ResumeLayout(false);
        this._pnlControls.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.CheckBox _chkIsEnabled;
    private System.Windows.Forms.Panel _pnlScaleXHost;
    private System.Windows.Forms.Panel _pnlScaleYHost;
    private System.Windows.Forms.NumericUpDown _numScaleX;
    private System.Windows.Forms.NumericUpDown _numScaleY;
    private System.Windows.Forms.Panel _pnlControls;
    private System.Windows.Forms.Panel _pnlYButtonsHost;
    private System.Windows.Forms.Panel _pnlXButtonsHost;
}
