/*
 * Settings panel for a test video source's rotate flag and frame delay. It copies the source's
 * values into the controls on update and writes them back on apply, and any user edit marks the
 * panel as modified.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;


namespace Dalledor.Video
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506")]
	internal sealed class TestVideoSourceSetupControl : CommonSetupControl
	{
		/// <summary>
		/// Created once in the static constructor; used to localize the controls and as the prefix
		/// for tooltip lookups.
		/// </summary>
		private static readonly LocalizationScope LocalizationScope;


		private readonly TestVideoSource _source;

		public TestVideoSourceSetupControl(TestVideoSource source)
		{
            _source = source;

            InitializeComponent();

			this.Localize(LocalizationScope);

			this._toolTip.SetToolTip(this._chkRotate, Locale.Current.GetString(
				LocalizationScope + "IsLoopFileTip"));

			this._toolTip.SetToolTip(this._txtFrameDelay, Locale.Current.GetString(
				LocalizationScope + "FrameDelay"));
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}



		static TestVideoSourceSetupControl()
		{
			LocalizationScope = new LocalizationScope("Dalledor.Video.TestVideoSourceSetupControl");
		}





		private System.Windows.Forms.PictureBox _picFrameDelay;
		private System.Windows.Forms.CheckBox _chkRotate;
		private System.Windows.Forms.NumericUpDown _txtFrameDelay;

		private System.Windows.Forms.ToolTip _toolTip;
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
            _txtFrameDelay = new System.Windows.Forms.NumericUpDown();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._chkRotate = new System.Windows.Forms.CheckBox();
            this._picFrameDelay = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(_txtFrameDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._picFrameDelay)).BeginInit();
            this.SuspendLayout();

			// 
			// _txtFrameDelay
			// 
			this._txtFrameDelay.Location = new System.Drawing.Point(96, 15);
			this._txtFrameDelay.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
			this._txtFrameDelay.Name = "_txtFrameDelay";
			this._txtFrameDelay.ReadOnly = true;
			this._txtFrameDelay.Size = new System.Drawing.Size(56, 20);
			this._txtFrameDelay.TabIndex = 1;
			this._txtFrameDelay.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._txtFrameDelay.Value = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this._txtFrameDelay.ValueChanged += new System.EventHandler(this.OnModify);
            // 
            // _chkRotate
            // 
            this._chkRotate.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._chkRotate.Image = global::Dalledor.Video.Properties.Resources.rotate;
            this._chkRotate.Location = new System.Drawing.Point(12, 12);
            this._chkRotate.Name = "_chkRotate";
            this._chkRotate.Size = new System.Drawing.Size(40, 24);
            this._chkRotate.TabIndex = 0;
            this._chkRotate.CheckedChanged += new System.EventHandler(this.OnModify);
            // 
            // _picFrameDelay
            // 
            this._picFrameDelay.Image = global::Dalledor.Video.Properties.Resources.delay;
            this._picFrameDelay.Location = new System.Drawing.Point(74, 19);
            this._picFrameDelay.Name = "_picFrameDelay";
            this._picFrameDelay.Size = new System.Drawing.Size(16, 16);
            this._picFrameDelay.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this._picFrameDelay.TabIndex = 7;
            this._picFrameDelay.TabStop = false;
            // 
            // TestVideoSourceSetupControl
            // 
            this.Controls.Add(this._picFrameDelay);
            this.Controls.Add(this._txtFrameDelay);
            this.Controls.Add(this._chkRotate);
            this.Name = "TestVideoSourceSetupControl";
            this.Size = new System.Drawing.Size(176, 64);
            ((System.ComponentModel.ISupportInitialize)(this._txtFrameDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._picFrameDelay)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}





		/// <summary>
		/// Programmatic assignment also raises CheckedChanged and ValueChanged, reaching OnModify;
		/// a FrameDelay outside 0–99999 makes NumericUpDown throw.
		/// </summary>
		protected override void InternalUpdateControl()
		{
			this._chkRotate.Checked = this._source.IsRotate;
			this._txtFrameDelay.Value = this._source.FrameDelay;
		}

		/// <summary>
		/// The cast drops any fractional part of the control's decimal value.
		/// </summary>
		protected override bool InternalApply()
		{
			this._source.IsRotate = this._chkRotate.Checked;
			this._source.FrameDelay = (int)this._txtFrameDelay.Value;

			return base.InternalApply();
        }

        /// <summary>
        /// Shared by both editors so any change flags the panel through the base class.
        /// </summary>
        private void OnModify(object sender, EventArgs e)
		{
			this.Modify();
        }
    }
}
