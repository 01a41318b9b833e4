using System.Drawing;
using System.Windows.Forms;
using Dalledor.Widgets;
using System.ComponentModel;

namespace Dalledor.IPL;

partial class VerticalPerspectiveTransformView
{
    private System.ComponentModel.IContainer components = null;
    private CheckBox _chkIsEnabled;
    private Panel _pnlScaleXHost;
    private NumericUpDown _numVp;
    private Panel _pnlControls;
    private Panel _pnlXButtonsHost;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        _chkIsEnabled = new CheckBox();
        _pnlScaleXHost = new Panel();
        _numVp = new NumericUpDown();
        _pnlControls = new Panel();
        _pnlXButtonsHost = new Panel();
        Label lblXUnits = new Label();
        Label label2 = new Label();
        ((System.ComponentModel.ISupportInitialize)this._numVp).BeginInit();
        _pnlControls.SuspendLayout();
        SuspendLayout();
        lblXUnits.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        lblXUnits.AutoSize = true;
        lblXUnits.Location = new Point(418, 5);
        lblXUnits.Name = "_lblXUnits";
        lblXUnits.Size = new Size(15, 13);
        lblXUnits.TabIndex = 5;
        lblXUnits.Text = "%";
        label2.AutoSize = true;
        label2.Location = new Point(2, 5);
        label2.Name = "label1";
        label2.Size = new Size(23, 13);
        label2.TabIndex = 3;
        label2.Text = "Vp:";
        _chkIsEnabled.AutoSize = true;
        _chkIsEnabled.FlatStyle = FlatStyle.System;
        _chkIsEnabled.Location = new Point(3, 3);
        _chkIsEnabled.Name = "_chkIsEnabled";
        _chkIsEnabled.Size = new Size(68, 18);
        _chkIsEnabled.TabIndex = 0;
        _chkIsEnabled.Text = "%Title%";
        _chkIsEnabled.UseVisualStyleBackColor = true;
        _pnlScaleXHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        _pnlScaleXHost.Location = new Point(34, 5);
        _pnlScaleXHost.Name = "_pnlScaleXHost";
        _pnlScaleXHost.Size = new Size(320, 24);
        _pnlScaleXHost.TabIndex = 1;
        _numVp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        _numVp.DecimalPlaces = 2;
        _numVp.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
        _numVp.Location = new Point(360, 3);
        _numVp.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
        _numVp.Minimum = new decimal(new int[] { 20, 0, 0, 0 });
        _numVp.Name = "_numVp";
        _numVp.Size = new Size(58, 20);
        _numVp.TabIndex = 4;
        ((UpDownBase)_numVp).TextAlign = HorizontalAlignment.Right;
        _numVp.Value = new decimal(new int[] { 20, 0, 0, 0 });
        _pnlControls.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        _pnlControls.Controls.Add(_pnlXButtonsHost);
        _pnlControls.Controls.Add(label2);
        _pnlControls.Controls.Add(_pnlScaleXHost);
        _pnlControls.Controls.Add(_numVp);
        _pnlControls.Controls.Add(lblXUnits);
        _pnlControls.Enabled = false;
        _pnlControls.Location = new Point(0, 22);
        _pnlControls.Name = "_pnlControls";
        _pnlControls.Size = new Size(486, 30);
        _pnlControls.TabIndex = 6;
        _pnlXButtonsHost.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        _pnlXButtonsHost.Location = new Point(438, 3);
        _pnlXButtonsHost.Name = "_pnlXButtonsHost";
        _pnlXButtonsHost.Size = new Size(48, 23);
        _pnlXButtonsHost.TabIndex = 6;
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        BackColor = SystemColors.Window;
        base.Controls.Add(_pnlControls);
        base.Controls.Add(_chkIsEnabled);
        Name = nameof(VerticalPerspectiveTransformView);
        Size = new Size(486, 52);
        ((System.ComponentModel.ISupportInitialize)this._numVp).EndInit();
        _pnlControls.ResumeLayout(false);
        _pnlControls.PerformLayout();
        base.ResumeLayout(false);
        base.PerformLayout();
    }

}
