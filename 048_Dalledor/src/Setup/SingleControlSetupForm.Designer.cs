using System.ComponentModel;
using System.Windows.Forms;

namespace Dalledor.Setup
{
	partial class SingleControlSetupForm
	{
		private IContainer components = null;
		private Panel _container;

		private void InitializeComponent()
		{
			// _container
			//
			_container = new Panel();
			SuspendLayout();
			_container.Name = $"{nameof(_container)}";
			_container.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_container.Location = new System.Drawing.Point(6, 12);
			_container.Size = new System.Drawing.Size(351, 339);
			_container.TabIndex = 5;

			AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			ClientSize = new System.Drawing.Size(363, 387);
			Controls.Add(_container);
			Name = nameof(SingleControlSetupForm);
			ShowIcon = false;
			Load += SetupForm_Load;
			Controls.SetChildIndex(_container, 0);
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
