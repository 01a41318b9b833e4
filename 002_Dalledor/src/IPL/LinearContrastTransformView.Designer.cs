using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Dalledor.IPL;

internal partial class LinearContrastTransformView
{
    private IContainer components;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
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
        _chkIsEnabled = new CheckBox();
        _pnlYButtonsHost = new Panel();
        _pnlXButtonsHost = new Panel();
        _pnlScaleXHost = new Panel();
        _pnlScaleYHost = new Panel();
        _numX0 = new NumericUpDown();
        _numXn = new NumericUpDown();
        _numK1 = new NumericUpDown();
        _numK2 = new NumericUpDown();
        _pnlControls = new Panel();
        Label label1 = new Label();
        Label label4 = new Label();
        Label label2 = new Label();
        Label _lblXUnits = new Label();
        ((ISupportInitialize)_numX0).BeginInit();
        ((ISupportInitialize)_numXn).BeginInit();
        ((ISupportInitialize)_numK1).BeginInit();
        ((ISupportInitialize)_numK2).BeginInit();
        _pnlControls.SuspendLayout();
        SuspendLayout();
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new Point(2, 5);
        label1.Name = "label1";
        label1.Size = new Size(17, 13);
        label1.TabIndex = 9;
        label1.Text = "K:";
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Location = new Point(2, 37);
        label4.Name = "label4";
        label4.Size = new Size(17, 13);
        label4.TabIndex = 10;
        label4.Text = "X:";
        // 
        // label2
        // 
        label2.AutoSize = true;
        label2.Location = new Point(83, 5);
        label2.Name = "label2";
        label2.Size = new Size(15, 13);
        label2.TabIndex = 16;
        label2.Text = "%";
        // 
        // _lblXUnits
        // 
        _lblXUnits.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        _lblXUnits.AutoSize = true;
        _lblXUnits.Location = new Point(418, 5);
        _lblXUnits.Name = "_lblXUnits";
        _lblXUnits.Size = new Size(15, 13);
        _lblXUnits.TabIndex = 18;
        _lblXUnits.Text = "%";
        // 
        // _chkIsEnabled
        // 
        _chkIsEnabled.AutoSize = true;
        _chkIsEnabled.FlatStyle = FlatStyle.System;
        _chkIsEnabled.Location = new Point(3, 3);
        _chkIsEnabled.Name = "_chkIsEnabled";
        _chkIsEnabled.Size = new Size(68, 18);
        _chkIsEnabled.TabIndex = 1;
        _chkIsEnabled.Text = "%Title%";
        _chkIsEnabled.UseVisualStyleBackColor = true;
        _chkIsEnabled.CheckedChanged += _chkIsEnabled_CheckedChanged;
        // 
        // _pnlYButtonsHost
        // 
        _pnlYButtonsHost.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        _pnlYButtonsHost.Location = new Point(438, 35);
        _pnlYButtonsHost.Name = "_pnlYButtonsHost";
        _pnlYButtonsHost.Size = new Size(48, 23);
        _pnlYButtonsHost.TabIndex = 19;
        // 
        // _pnlXButtonsHost
        // 
        _pnlXButtonsHost.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        _pnlXButtonsHost.Location = new Point(438, 3);
        _pnlXButtonsHost.Name = "_pnlXButtonsHost";
        _pnlXButtonsHost.Size = new Size(48, 23);
        _pnlXButtonsHost.TabIndex = 20;
        // 
        // _pnlScaleXHost
        // 
        _pnlScaleXHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        _pnlScaleXHost.Location = new Point(104, 5);
        _pnlScaleXHost.Name = "_pnlScaleXHost";
        _pnlScaleXHost.Size = new Size(250, 24);
        _pnlScaleXHost.TabIndex = 7;
        // 
        // _pnlScaleYHost
        // 
        _pnlScaleYHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        _pnlScaleYHost.Location = new Point(104, 37);
        _pnlScaleYHost.Name = "_pnlScaleYHost";
        _pnlScaleYHost.Size = new Size(250, 24);
        _pnlScaleYHost.TabIndex = 8;
        // 
        // _numX0
        // 
        _numX0.Increment = new decimal(new int[] { 1, 0, 0, 0 });
        _numX0.Location = new Point(25, 35);
        _numX0.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
        _numX0.Name = "_numX0";
        _numX0.Size = new Size(58, 20);
        _numX0.TabIndex = 11;
        _numX0.TextAlign = HorizontalAlignment.Right;
        // 
        // _numXn
        // 
        _numXn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        _numXn.Increment = new decimal(new int[] { 1, 0, 0, 0 });
        _numXn.Location = new Point(360, 35);
        _numXn.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
        _numXn.Name = "_numXn";
        _numXn.Size = new Size(58, 20);
        _numXn.TabIndex = 12;
        _numXn.TextAlign = HorizontalAlignment.Right;
        // 
        // _numK1
        // 
        _numK1.DecimalPlaces = 2;
        _numK1.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
        _numK1.Location = new Point(25, 3);
        _numK1.Name = "_numK1";
        _numK1.Size = new Size(58, 20);
        _numK1.TabIndex = 13;
        _numK1.TextAlign = HorizontalAlignment.Right;
        // 
        // _numK2
        // 
        _numK2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        _numK2.DecimalPlaces = 2;
        _numK2.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
        _numK2.Location = new Point(360, 3);
        _numK2.Name = "_numK2";
        _numK2.Size = new Size(58, 20);
        _numK2.TabIndex = 14;
        _numK2.TextAlign = HorizontalAlignment.Right;
        // 
        // _pnlControls
        // 
        _pnlControls.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        _pnlControls.Controls.Add(_pnlYButtonsHost);
        _pnlControls.Controls.Add(_numK1);
        _pnlControls.Controls.Add(_pnlXButtonsHost);
        _pnlControls.Controls.Add(_lblXUnits);
        _pnlControls.Controls.Add(label1);
        _pnlControls.Controls.Add(label2);
        _pnlControls.Controls.Add(_pnlScaleXHost);
        _pnlControls.Controls.Add(_numK2);
        _pnlControls.Controls.Add(_pnlScaleYHost);
        _pnlControls.Controls.Add(label4);
        _pnlControls.Controls.Add(_numX0);
        _pnlControls.Controls.Add(_numXn);
        _pnlControls.Enabled = false;
        _pnlControls.Location = new Point(0, 22);
        _pnlControls.Name = "_pnlControls";
        _pnlControls.Size = new Size(486, 65);
        _pnlControls.TabIndex = 21;
        // 
        // LinearContrastTransformView
        // 
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        Controls.Add(_chkIsEnabled);
        Controls.Add(_pnlControls);
        Name = "LinearContrastTransformView";
        Size = new Size(486, 87);
        ((ISupportInitialize)_numX0).EndInit();
        ((ISupportInitialize)_numXn).EndInit();
        ((ISupportInitialize)_numK1).EndInit();
        ((ISupportInitialize)_numK2).EndInit();
        _pnlControls.ResumeLayout(false);
        _pnlControls.PerformLayout();
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion
    private CheckBox _chkIsEnabled;
    private Panel _pnlYButtonsHost;
    private Panel _pnlXButtonsHost;
    private Panel _pnlScaleXHost;
    private Panel _pnlScaleYHost;
    private NumericUpDown _numX0;
    private NumericUpDown _numXn;
    private NumericUpDown _numK1;
    private NumericUpDown _numK2;
    private Panel _pnlControls;
}
