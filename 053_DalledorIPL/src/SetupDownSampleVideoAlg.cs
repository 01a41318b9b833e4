/*
 * Settings panel that edits a private copy of a downsample algorithm's configuration and writes it
 * back on apply. The copy is cloned from the algorithm at construction and again on every update,
 * and it is changed by the reset. InternalApply fills it from the controls and pushes a fresh
 * clone to the algorithm, so the panel works on its own object rather than the algorithm's. Every
 * control change calls Modify to flag unsaved edits.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.IPL.Settings;
using Dalledor.Setup;

namespace Dalledor.IPL
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" )]
	internal class SetupDownSampleVideoAlg : CommonSetupControl
	{
		private static readonly ILog Log = LogManager.GetCurrentClassLog();

		readonly VideoDownSampleAlg _alg;
		/// <summary>
		/// Working copy of the settings. It is replaced by a new clone on each update, so edits not
		/// yet applied are lost at that point.
		/// </summary>
		VideoDownSampleAlgConfiguration _configuration;
		private System.ComponentModel.IContainer components;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._cmbDawnSampleTimes = new System.Windows.Forms.ComboBox();
			this._chNeedDownSample = new System.Windows.Forms.CheckBox();
			this._chkSmoothing = new System.Windows.Forms.CheckBox();
			this._chkContrast = new System.Windows.Forms.CheckBox();
			this._numSmoothKoef = new System.Windows.Forms.NumericUpDown();
			((System.ComponentModel.ISupportInitialize)(this._numSmoothKoef)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point( 51, 86 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 111, 13 );
			this.label1.TabIndex = 0;
			this.label1.Text = "Уменьшать видео в ";
			this.label1.Visible = false;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point( 226, 86 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 40, 13 );
			this.label2.TabIndex = 1;
			this.label2.Text = "раз(а).";
			this.label2.Visible = false;
			// 
			// _cmbDawnSampleTimes
			// 
			this._cmbDawnSampleTimes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cmbDawnSampleTimes.FormattingEnabled = true;
			this._cmbDawnSampleTimes.Items.AddRange( new object[] {
            "Не уменьшать",
            "2",
            "4",
            "6",
            "8",
            "10",
            ""} );
			this._cmbDawnSampleTimes.Location = new System.Drawing.Point( 168, 83 );
			this._cmbDawnSampleTimes.Name = "_cmbDawnSampleTimes";
			this._cmbDawnSampleTimes.Size = new System.Drawing.Size( 50, 21 );
			this._cmbDawnSampleTimes.TabIndex = 2;
			this._cmbDawnSampleTimes.Visible = false;
			this._cmbDawnSampleTimes.SelectedIndexChanged += new System.EventHandler( this.OnModify );
			// 
			// _chNeedDownSample
			// 
			this._chNeedDownSample.AutoSize = true;
			this._chNeedDownSample.Location = new System.Drawing.Point( 10, 12 );
			this._chNeedDownSample.Name = "_chNeedDownSample";
			this._chNeedDownSample.Size = new System.Drawing.Size( 148, 17 );
			this._chNeedDownSample.TabIndex = 3;
			this._chNeedDownSample.Text = "Выполнять уменьшение";
			this._chNeedDownSample.UseVisualStyleBackColor = true;
			this._chNeedDownSample.CheckedChanged += new System.EventHandler( this.OnModify );
			// 
			// _chkSmoothing
			// 
			this._chkSmoothing.AutoSize = true;
			this._chkSmoothing.Location = new System.Drawing.Point( 10, 35 );
			this._chkSmoothing.Name = "_chkSmoothing";
			this._chkSmoothing.Size = new System.Drawing.Size( 152, 17 );
			this._chkSmoothing.TabIndex = 4;
			this._chkSmoothing.Text = "Выполнять сглаживание";
			this._chkSmoothing.UseVisualStyleBackColor = true;
			this._chkSmoothing.CheckedChanged += new System.EventHandler( this.OnModify );
			// 
			// _chkContrast
			// 
			this._chkContrast.AutoSize = true;
			this._chkContrast.Location = new System.Drawing.Point( 10, 58 );
			this._chkContrast.Name = "_chkContrast";
			this._chkContrast.Size = new System.Drawing.Size( 128, 17 );
			this._chkContrast.TabIndex = 5;
			this._chkContrast.Text = "Повышать контраст";
			this._chkContrast.UseVisualStyleBackColor = true;
			this._chkContrast.CheckedChanged += new System.EventHandler( this.OnModify );
			// 
			// _numSmoothKoef
			// 
			this._numSmoothKoef.Location = new System.Drawing.Point( 168, 34 );
			this._numSmoothKoef.Maximum = new decimal( new int[] {
            20,
            0,
            0,
            0} );
			this._numSmoothKoef.Minimum = new decimal( new int[] {
            1,
            0,
            0,
            0} );
			this._numSmoothKoef.Name = "_numSmoothKoef";
			this._numSmoothKoef.Size = new System.Drawing.Size( 50, 20 );
			this._numSmoothKoef.TabIndex = 6;
			this._numSmoothKoef.Value = new decimal( new int[] {
            1,
            0,
            0,
            0} );
			this._numSmoothKoef.ValueChanged += new System.EventHandler( this.OnModify );
			this._numSmoothKoef.KeyDown += new System.Windows.Forms.KeyEventHandler( this._numSmoothKoef_KeyDown );
			// 
			// SetupDownSampleVideoAlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add( this._numSmoothKoef );
			this.Controls.Add( this._chkContrast );
			this.Controls.Add( this._chkSmoothing );
			this.Controls.Add( this._chNeedDownSample );
			this.Controls.Add( this._cmbDawnSampleTimes );
			this.Controls.Add( this.label2 );
			this.Controls.Add( this.label1 );
			this.Name = "SetupDownSampleVideoAlg";
			this.Size = new System.Drawing.Size( 280, 118 );
			((System.ComponentModel.ISupportInitialize)(this._numSmoothKoef)).EndInit();
			this.ResumeLayout( false );
			this.PerformLayout();

		}

		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox _cmbDawnSampleTimes;
		private System.Windows.Forms.CheckBox _chNeedDownSample;
		private System.Windows.Forms.CheckBox _chkSmoothing;
		private System.Windows.Forms.CheckBox _chkContrast;
		private System.Windows.Forms.NumericUpDown _numSmoothKoef;


		public override bool SupportsSetDefaults
		{
			get { return true; }
		}

		public SetupDownSampleVideoAlg( VideoDownSampleAlg alg ) {
			InitializeComponent();

			_alg = alg;
			_cmbDawnSampleTimes.SelectedItem = "Не уменьшать";
			Text = "Уменьшение и сглаживание";
			_configuration = _alg.Configuration.Clone();
		}

		protected override void InternalUpdateControl()
		{
			try
			{
				// Re-reads the settings from the algorithm and discards unapplied edits. A failure
				// is logged as a warning instead of reaching the host.
				_configuration = _alg.Configuration.Clone();
				ShowConfiguration();
			}
			catch ( Exception ex ) when ( !ex.IsCritical() )
			{
                Log.Warn("Updated fail.", ex);
			}
		}

		protected override void InternalSetDefaults()
		{
			// Resets only the panel copy; the algorithm keeps its settings until InternalApply
			// runs.
			_configuration.SetDefaults();
			ShowConfiguration();
		}

		/// <summary>
		/// Shows the panel's own configuration copy in the controls, without cloning the
		/// algorithm's configuration again.
		/// </summary>
		private void ShowConfiguration()
		{
			_chNeedDownSample.Checked = _configuration.IsDownsampleEnabled;
			_chkSmoothing.Checked = _configuration.IsNeedSmoothing;
			_chkContrast.Checked = _configuration.IsNeedContrast;
			_numSmoothKoef.Value = _configuration.SmoothCoef;
		}

		protected override bool InternalApply()
		{
			_configuration.IsDownsampleEnabled = _chNeedDownSample.Checked;
			_configuration.IsNeedSmoothing = _chkSmoothing.Checked;
			_configuration.IsNeedContrast = _chkContrast.Checked;
			// The designer limits this control to the range 1 to 20.
			_configuration.SmoothCoef = Convert.ToInt32( _numSmoothKoef.Value );
			// Passes a clone, so later edits to the working copy don't reach the algorithm before
			// the next apply.
			_alg.Configuration = _configuration.Clone();
			return true;
		}

		private void OnModify( object sender, EventArgs e )
		{
			Modify();
		}

		/// <summary>
		/// Also flags a change on key presses, because typing into the box doesn't change Value
		/// until the text is committed.
		/// </summary>
		private void _numSmoothKoef_KeyDown( object sender, KeyEventArgs e ) {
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
