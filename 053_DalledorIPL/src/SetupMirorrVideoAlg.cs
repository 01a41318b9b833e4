/*
 * Settings panel for the mirror algorithm's two flip options. It clones the algorithm's
 * configuration once, in the constructor, then displays and resets that clone. On apply it writes
 * the check boxes into the clone and gives the algorithm a new clone of it.
 */
using System;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.IPL.Settings;
using Dalledor.Setup;

namespace Dalledor.IPL
{
	internal class SetupMirorrVideoAlg : CommonSetupControl
	{
		readonly VideoMirrorAlg _alg;
		readonly VideoMirrorAlgConfiguration _configuration;
		private System.ComponentModel.IContainer components;

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
			this._chkVMir = new System.Windows.Forms.CheckBox();
			this._chkHMir = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// _chkVMir
			// 
			this._chkVMir.AutoSize = true;
			this._chkVMir.Location = new System.Drawing.Point( 3, 6 );
			this._chkVMir.Name = "_chkVMir";
			this._chkVMir.Size = new System.Drawing.Size( 156, 17 );
			this._chkVMir.TabIndex = 0;
			this._chkVMir.Text = "Вертикальное отражение";
			this._chkVMir.UseVisualStyleBackColor = true;
			this._chkVMir.CheckedChanged += new System.EventHandler( this.OnModify );
			// 
			// _chkHMir
			// 
			this._chkHMir.AutoSize = true;
			this._chkHMir.Location = new System.Drawing.Point( 3, 29 );
			this._chkHMir.Name = "_chkHMir";
			this._chkHMir.Size = new System.Drawing.Size( 167, 17 );
			this._chkHMir.TabIndex = 1;
			this._chkHMir.Text = "Горизонтальное отражение";
			this._chkHMir.UseVisualStyleBackColor = true;
			this._chkHMir.CheckedChanged += new System.EventHandler( this.OnModify );
			// 
			// SetupMirorrVideoAlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add( this._chkHMir );
			this.Controls.Add( this._chkVMir );
			this.Name = "SetupMirorrVideoAlg";
			this.Size = new System.Drawing.Size( 193, 231 );
			this.ResumeLayout( false );
			this.PerformLayout();

		}

		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.CheckBox _chkVMir;
		private System.Windows.Forms.CheckBox _chkHMir;


		public override bool SupportsSetDefaults
		{
			get { return true; }
		}

		public SetupMirorrVideoAlg( VideoMirrorAlg alg ) {
			// The argument is checked before any controls are created.
			Verify.Argument.IsNotNull(alg, "alg");

            InitializeComponent();
			_alg = alg;
			Text = "Зеркало";
			_configuration = alg.Configuration.Clone();
		}

		protected override void InternalUpdateControl()
		{
			// Shows the panel's clone taken at construction, not the algorithm's current
			// configuration.
			_chkHMir.Checked = _configuration.IsMirrorHorizontally;
			_chkVMir.Checked = _configuration.IsMirrorVertically;
		}

		protected override bool InternalApply()
		{
			_configuration.IsMirrorHorizontally = _chkHMir.Checked;
			_configuration.IsMirrorVertically = _chkVMir.Checked;

			// A clone is passed so the working copy stays separate from what the algorithm holds.
			_alg.Configuration = _configuration.Clone();
			return true;
		}

		protected override void InternalSetDefaults()
		{
			_configuration.SetDefaults();
			// Only the displayed copy is reset; the algorithm changes only after apply.
			InternalUpdateControl();
		}

		private void OnModify( object sender, EventArgs e ) {
			Modify();
		}

		protected override void Dispose( bool disposing ) {
			if ( disposing && ( components != null ) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}
	}
}
