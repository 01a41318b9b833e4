using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Video.IPConf
{
	partial class IPCameraConnectionWizard
	{
		private IContainer components;
		private Panel _pnlDialogButtons;
		private Button _btnNext;
		private Button _btnPrev;
		private Panel _pnlHeader;
		private Button _btnCancel;
		private Label _lblStepTitle;
		private Panel _pnlContentHost;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components is not null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			_pnlDialogButtons = new Panel();
			_btnCancel = new Button();
			_btnNext = new Button();
			_btnPrev = new Button();
			_pnlHeader = new Panel();
			_lblStepTitle = new Label();
			_pnlContentHost = new Panel();
			var line0 = new Panel();
			var line1 = new Panel();
			_pnlDialogButtons.SuspendLayout();
			_pnlHeader.SuspendLayout();
			SuspendLayout();
			//
			// _line0
			//
			line0.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			line0.BackColor = SystemColors.ControlLight;
			line0.Location = new Point(0, 0);
			line0.Name = "_line0";
			line0.Size = new Size(701, 1);
			line0.TabIndex = 0;
			//
			// _line1
			//
			line1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			line1.BackColor = SystemColors.ControlLight;
			line1.Location = new Point(0, 58);
			line1.Name = "_line1";
			line1.Size = new Size(701, 1);
			line1.TabIndex = 0;
			//
			// _pnlDialogButtons
			//
			_pnlDialogButtons.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_pnlDialogButtons.BackColor = SystemColors.Control;
			_pnlDialogButtons.Controls.Add(_btnCancel);
			_pnlDialogButtons.Controls.Add(_btnNext);
			_pnlDialogButtons.Controls.Add(_btnPrev);
			_pnlDialogButtons.Controls.Add(line0);
			_pnlDialogButtons.Location = new Point(0, 425);
			_pnlDialogButtons.Name = "_pnlDialogButtons";
			_pnlDialogButtons.Padding = new Padding(0, 0, 8, 0);
			_pnlDialogButtons.Size = new Size(701, 40);
			_pnlDialogButtons.TabIndex = 0;
			//
			// _btnCancel
			//
			_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_btnCancel.DialogResult = DialogResult.Cancel;
			_btnCancel.FlatStyle = FlatStyle.System;
			_btnCancel.Location = new Point(618, 9);
			_btnCancel.Name = "_btnCancel";
			_btnCancel.Size = new Size(75, 23);
			_btnCancel.TabIndex = 3;
			_btnCancel.Text = "%Cancel%";
			_btnCancel.UseVisualStyleBackColor = true;
			_btnCancel.Click += _btnCancel_Click;
			//
			// _btnNext
			//
			_btnNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_btnNext.FlatStyle = FlatStyle.System;
			_btnNext.Location = new Point(496, 9);
			_btnNext.Name = "_btnNext";
			_btnNext.Size = new Size(75, 23);
			_btnNext.TabIndex = 2;
			_btnNext.Text = "//Next//";
			_btnNext.UseVisualStyleBackColor = true;
			_btnNext.Click += _btnNext_Click;
			//
			// _btnPrev
			//
			_btnPrev.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_btnPrev.Enabled = false;
			_btnPrev.FlatStyle = FlatStyle.System;
			_btnPrev.Location = new Point(415, 9);
			_btnPrev.Name = "_btnPrev";
			_btnPrev.Size = new Size(75, 23);
			_btnPrev.TabIndex = 1;
			_btnPrev.Text = "%Prev%";
			_btnPrev.UseVisualStyleBackColor = true;
			_btnPrev.Click += _btnPrev_Click;
			//
			// _pnlHeader
			//
			_pnlHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			_pnlHeader.BackColor = SystemColors.Control;
			_pnlHeader.Controls.Add(_lblStepTitle);
			_pnlHeader.Controls.Add(line1);
			_pnlHeader.Location = new Point(0, 0);
			_pnlHeader.Name = "_pnlHeader";
			_pnlHeader.Size = new Size(701, 59);
			_pnlHeader.TabIndex = 1;
			//
			// _lblStepTitle
			//
			_lblStepTitle.AutoSize = true;
			_lblStepTitle.Location = new Point(12, 16);
			_lblStepTitle.Name = "_lblStepTitle";
			_lblStepTitle.Size = new Size(88, 13);
			_lblStepTitle.TabIndex = 1;
			_lblStepTitle.Text = "//STEP-TITLE//";
			//
			// _pnlContentHost
			//
			_pnlContentHost.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_pnlContentHost.Location = new Point(0, 59);
			_pnlContentHost.Name = "_pnlContentHost";
			_pnlContentHost.Padding = new Padding(5);
			_pnlContentHost.Size = new Size(701, 365);
			_pnlContentHost.TabIndex = 2;
			//
			// IPCameraConnectionWizard
			//
			AcceptButton = _btnNext;
			AutoScaleDimensions = new SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = SystemColors.Window;
			CancelButton = _btnCancel;
			ClientSize = new Size(701, 465);
			Controls.Add(_pnlContentHost);
			Controls.Add(_pnlHeader);
			Controls.Add(_pnlDialogButtons);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "IPCameraConnectionWizard";
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "%Title%";
			_pnlDialogButtons.ResumeLayout(false);
			_pnlHeader.ResumeLayout(false);
			_pnlHeader.PerformLayout();
			ResumeLayout(false);
		}
	}
}
