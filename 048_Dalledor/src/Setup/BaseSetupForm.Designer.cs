using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.Setup
{
	partial class BaseSetupForm
	{
		private IContainer components;
		private Button _btnOK;
		private Button _btnCancel;
		private Button _btnApply;
		private Button _btnDefault;
		private HelpProvider help;

		private static LocalizationScope LocalizationScope { get; } = new("Dalledor.Framework.SetupForm");

		private void InitializeComponent()
		{
			help = new HelpProvider();
			SuspendLayout();
			//
			// _btnOK
			//
			_btnOK = new Button
			{
				Anchor = AnchorStyles.Bottom | AnchorStyles.Right,
				FlatStyle = FlatStyle.System
			};
			this.help.SetHelpString(_btnOK, "Закрытие диалогового окна с сохранением всех внесенных изменений.");
			_btnOK.Location = new Point(120, 357);
			_btnOK.Name = "_btnOK";
			this.help.SetShowHelp(_btnOK, true);
			_btnOK.Size = new Size(75, 23);
			_btnOK.TabIndex = 2;
			_btnOK.Text = "%OK%";
			_btnOK.UseVisualStyleBackColor = true;
			_btnOK.Click += _btnOK_Click;
			//
			// _btnCancel
			//
			_btnCancel = new Button();
			_btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_btnCancel.DialogResult = DialogResult.Cancel;
			_btnCancel.FlatStyle = FlatStyle.System;
			this.help.SetHelpString(_btnCancel, "Закрытие диалогового окна без сохранения всех изменений.");
			_btnCancel.Location = new Point(201, 357);
			_btnCancel.Name = "_btnCancel";
			this.help.SetShowHelp(_btnCancel, true);
			_btnCancel.Size = new Size(75, 23);
			_btnCancel.TabIndex = 3;
			_btnCancel.Text = "%Cancel%";
			_btnCancel.UseVisualStyleBackColor = true;
			//
			// _btnApply
			//
			_btnApply = new Button();
			_btnApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			_btnApply.Enabled = false;
			_btnApply.FlatStyle = FlatStyle.System;
			this.help.SetHelpString(_btnApply, "Сохранение изменений без закрытия диалогового окна.");
			_btnApply.Location = new Point(282, 357);
			_btnApply.Name = "_btnApply";
			this.help.SetShowHelp(_btnApply, true);
			_btnApply.Size = new Size(75, 23);
			_btnApply.TabIndex = 4;
			_btnApply.Text = "%Apply%";
			_btnApply.UseVisualStyleBackColor = true;
			_btnApply.Click += _btnApply_Click;
			//
			// _btnDefault
			//
			_btnDefault = new Button();
			_btnDefault.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			_btnDefault.FlatStyle = FlatStyle.System;
			this.help.SetHelpString(_btnDefault, "Сброс настроек на значения по умолчанию.");
			_btnDefault.Location = new Point(6, 357);
			_btnDefault.Name = "_btnDefault";
			this.help.SetShowHelp(_btnDefault, true);
			_btnDefault.Size = new Size(100, 23);
			_btnDefault.TabIndex = 1;
			_btnDefault.Text = "%Defaults%";
			_btnDefault.UseVisualStyleBackColor = true;
			_btnDefault.Click += _btnDefault_Click;
			//
			// BaseSetupForm
			//
			AcceptButton = _btnOK;
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			CancelButton = _btnCancel;
			ClientSize = new Size(363, 387);
			Controls.Add(_btnDefault);
			Controls.Add(_btnApply);
			Controls.Add(_btnCancel);
			Controls.Add(_btnOK);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			HelpButton = true;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "BaseSetupForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "%Title%";
			Load += OnLoad;
			ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
	}
}
