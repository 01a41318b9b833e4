/*
 * Setup panel for a TestVideoSource, with a rotate checkbox and a frame-delay spinner built in
 * code, using the shared images from Cached. InternalUpdateControl copies the source's IsRotate
 * and FrameDelay into the controls. InternalApply writes them back and then defers to the base. A
 * change in either control calls Modify.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Video.Resources;

namespace Dalledor.Video
{
	[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
	internal sealed class TestVideoSourceSetupControl : CommonSetupControl
	{
		private static LocalizationScope LocalizationScope { get; } = new("Dalledor.Video.TestVideoSourceSetupControl");
		private PictureBox _picFrameDelay;
		private System.Windows.Forms.CheckBox _chkRotate;
		private NumericUpDown _txtFrameDelay;
		private ToolTip _toolTip;
		private IContainer components;
		private readonly TestVideoSource _source;

		public TestVideoSourceSetupControl(TestVideoSource source)
		{
			_source = source;
			InitializeComponent();
			this.Localize(LocalizationScope);
			// Tooltip texts are looked up after Localize, using keys formed from the scope plus a
			// name.
			_toolTip.SetToolTip(_chkRotate, Locale.Current.GetString(LocalizationScope + "IsLoopFileTip"));
			_toolTip.SetToolTip(_txtFrameDelay, Locale.Current.GetString(LocalizationScope + "FrameDelay"));
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				components?.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            this.components = new Container();
            this._txtFrameDelay = new NumericUpDown();
            this._toolTip = new ToolTip(this.components);
            this._chkRotate = new CheckBox();
            this._picFrameDelay = new PictureBox();
            ((ISupportInitialize)this._txtFrameDelay).BeginInit();
            ((ISupportInitialize)this._picFrameDelay).BeginInit();
            SuspendLayout();
            // 
            // _txtFrameDelay
            // 
            this._txtFrameDelay.Location = new Point(96, 15);
            this._txtFrameDelay.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this._txtFrameDelay.Name = "_txtFrameDelay";
            this._txtFrameDelay.ReadOnly = true;
            this._txtFrameDelay.Size = new Size(56, 20);
            this._txtFrameDelay.TabIndex = 1;
            this._txtFrameDelay.TextAlign = HorizontalAlignment.Right;
            this._txtFrameDelay.Value = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this._txtFrameDelay.ValueChanged += new EventHandler(this.OnModify);
            // 
            // _chkRotate
            // 
            this._chkRotate.CheckAlign = ContentAlignment.MiddleRight;
            this._chkRotate.Image = Cached.Rotate;
            this._chkRotate.Location = new Point(12, 12);
            this._chkRotate.Name = "_chkRotate";
            this._chkRotate.Size = new Size(40, 24);
            this._chkRotate.TabIndex = 0;
            this._chkRotate.CheckedChanged += new EventHandler(this.OnModify);
            // 
            // _picFrameDelay
            // 
            this._picFrameDelay.Image = Cached.Delay;
            this._picFrameDelay.Location = new Point(74, 19);
            this._picFrameDelay.Name = "_picFrameDelay";
            this._picFrameDelay.Size = new Size(16, 16);
            this._picFrameDelay.SizeMode = PictureBoxSizeMode.AutoSize;
            this._picFrameDelay.TabIndex = 7;
            this._picFrameDelay.TabStop = false;
            // 
            // TestVideoSourceSetupControl
            // 
            this.Controls.Add(this._picFrameDelay);
            this.Controls.Add(this._txtFrameDelay);
            this.Controls.Add(this._chkRotate);
            this.Name = "TestVideoSourceSetupControl";
            this.Size = new Size(176, 64);
            ((ISupportInitialize)this._txtFrameDelay).EndInit();
            ((ISupportInitialize)this._picFrameDelay).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        protected override void InternalUpdateControl()
		{
			_chkRotate.Checked = _source.IsRotate;
			// The spinner accepts only 0 to 99999 and starts at 99999, so a FrameDelay outside
			// that range makes the Value setter throw.
			_txtFrameDelay.Value = _source.FrameDelay;
		}

		protected override bool InternalApply()
		{
			_source.IsRotate = _chkRotate.Checked;
			_source.FrameDelay = (int)_txtFrameDelay.Value;
			// Returns the base result rather than a fixed true.
			return base.InternalApply();
		}

		private void OnModify(object sender, EventArgs e)
		{
			Modify();
		}
	}
}
