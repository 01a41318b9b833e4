using System.Windows.Forms;
using System.Drawing;

namespace Dalledor.Setup
{
	partial class SetupForm
	{
		private System.ComponentModel.IContainer components = null;
		private TabControl _tabControl;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			_tabControl = new TabControl();
			SuspendLayout();
			//
			// _tabControl
			//
			_tabControl.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right;
			_tabControl.Location = new Point(6, 7);
			_tabControl.Multiline = true;
			_tabControl.Name = "_tabControl";
			_tabControl.SelectedIndex = 0;
			_tabControl.Size = new Size(351, 344);
			_tabControl.SizeMode = TabSizeMode.Fixed;
			_tabControl.TabIndex = 0;
			_tabControl.SelectedIndexChanged += _tabControl_SelectedIndexChanged;
			//
			// SetupForm
			//
			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			ClientSize = new Size(363, 387);
			Controls.Add(_tabControl);
			Name = "SetupForm";
			Load += SetupForm_Load;
			Controls.SetChildIndex(_tabControl, 0);
			ResumeLayout(false);
		}

		#endregion Windows Form Designer generated code
	}
}
