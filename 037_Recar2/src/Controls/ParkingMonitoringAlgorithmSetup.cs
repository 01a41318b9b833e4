/*
 * Edits four frame-count parameters of the parking monitoring algorithm, stored in a
 * ProcessUnitConfiguration, through four numeric boxes. Every read or write builds a fresh
 * ParkingMonitoringAlgorithmSettings from the configuration's current Parameters. The constructor
 * lets each setting configure its box, InternalUpdateControl copies the values into the boxes, and
 * InternalApply writes the box values back as a new snapshot. The ValueChanged handlers keep each
 * with-plate or without-plate count no larger than its paired total and mark the page as modified.
 */
using Recar2.Core;
using Recar2.Core.UI;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Verify;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Recar2.Controls
{
    public class ParkingMonitoringAlgorithmSetup : CommonSetupControl
    { 
        private readonly ProcessUnitConfiguration _processUnitConfiguration;

        public ParkingMonitoringAlgorithmSetup(ProcessUnitConfiguration processUnitConfiguration)
        {
            Argument.IsNotNull(processUnitConfiguration, "processUnitConfiguration");

            _processUnitConfiguration = processUnitConfiguration;

            InitializeComponent();

            Font = SystemFonts.MessageBoxFont;
            // Localize runs after InitializeComponent, so the controls it works on already exist.
            this.Localize(LocalizationScope);
            Text = Locale.Current.GetString(LocalizationScope + "ParkingMonitoringAlgorithmSetup");

            ParkingMonitoringAlgorithmSettings settings = CreateSettings(_processUnitConfiguration.ParkingMonitoringAlgorithmConfiguration.Parameters);

            // Each setting configures its matching box here; the settings object itself is not
            // kept and is rebuilt on every later read or write.
            settings.FramesForEntry.SetupControl(_numFramesForEntry);
            settings.FramesWithPlateForEntry.SetupControl(_numFramesWithPlateForEntry);

            settings.FramesForExit.SetupControl(_numFramesForExit);
            settings.FramesWithoutPlateForExit.SetupControl(_numFramesWithoutPlateForExit);
        }

        /// <summary>
        /// Fetch fills a new settings object from the given parameter set; callers never share one
        /// instance.
        /// </summary>
        private static ParkingMonitoringAlgorithmSettings CreateSettings(ParkingMonitoringAlgorithmParameters parameters)
        {
            ParkingMonitoringAlgorithmSettings settings = new ParkingMonitoringAlgorithmSettings();
            settings.Fetch(parameters);

            return settings;
        }

        protected override void InternalUpdateControl()
        {
            ParkingMonitoringAlgorithmSettings settings = CreateSettings(_processUnitConfiguration.ParkingMonitoringAlgorithmConfiguration.Parameters);

            _numFramesForEntry.Value = settings.FramesForEntry.Value;
            // The total is set first so the clamp uses the new total; for example, a stored
            // with-plate value of 7 with a total of 5 gives 5.
            _numFramesWithPlateForEntry.Value = Math.Min(settings.FramesWithPlateForEntry.Value, _numFramesForEntry.Value);
            // Capping Maximum at the total stops the user from entering more with-plate frames
            // than total frames.
            _numFramesWithPlateForEntry.Maximum = _numFramesForEntry.Value;

            _numFramesForExit.Value = settings.FramesForExit.Value;
            // Same clamp and cap for the exit pair: the without-plate count may not exceed the
            // exit total.
            _numFramesWithoutPlateForExit.Value = Math.Min(settings.FramesWithoutPlateForExit.Value, _numFramesForExit.Value);
            _numFramesWithoutPlateForExit.Maximum = _numFramesForExit.Value;
        }

        protected override bool InternalApply()
        {
            ParkingMonitoringAlgorithmSettings settings = CreateSettings(_processUnitConfiguration.ParkingMonitoringAlgorithmConfiguration.Parameters);

            // The casts drop any fraction; InitializeComponent gives every box a Minimum of 1.
            settings.FramesForEntry.Value = (int)_numFramesForEntry.Value;
            settings.FramesWithPlateForEntry.Value = (int)_numFramesWithPlateForEntry.Value;

            settings.FramesForExit.Value = (int)_numFramesForExit.Value;
            settings.FramesWithoutPlateForExit.Value = (int)_numFramesWithoutPlateForExit.Value;

            // Replaces the stored parameters with a snapshot of the rebuilt settings; the method
            // returns true in every case.
            _processUnitConfiguration.ParkingMonitoringAlgorithmConfiguration.Parameters = settings.GetSnapshot();

            return true;
        }

        /// <summary>
        /// Shared ValueChanged handler for the two dependent boxes, which only marks the page as
        /// modified.
        /// </summary>
        private void OnModified(object sender, EventArgs e)
        {
            Modify();
        }

        private void OnFramesForEntryValueChanged(object sender, EventArgs e)
        {
            // Lowering the total pulls the with-plate value down before Maximum shrinks; for
            // example, with-plate 8 and a new total of 6 give value 6 and Maximum 6, while raising
            // the total only raises Maximum.
            _numFramesWithPlateForEntry.Value = Math.Min(_numFramesWithPlateForEntry.Value, _numFramesForEntry.Value);
            _numFramesWithPlateForEntry.Maximum = _numFramesForEntry.Value;
            Modify();
        }

        private void OnFramesForExitValueChanged(object sender, EventArgs e)
        {
            // Same rule for the exit pair, tied to the exit total.
            _numFramesWithoutPlateForExit.Value = Math.Min(_numFramesWithoutPlateForExit.Value, _numFramesForExit.Value);
            _numFramesWithoutPlateForExit.Maximum = _numFramesForExit.Value;
            Modify();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        // UI elements and initialization - private members

        private IContainer components;
        private System.Windows.Forms.Label _lblFramesWithPlateForEntry;
        /// <summary>
        /// Entry total box; its ValueChanged handler caps _numFramesWithPlateForEntry.
        /// </summary>
        private Recar2.UI.NumericUpDown _numFramesForEntry;
        private Recar2.UI.NumericUpDown _numFramesWithPlateForEntry;
        private Recar2.UI.NumericUpDown _numFramesWithoutPlateForExit;
        private Recar2.UI.NumericUpDown _numFramesForExit;
        private System.Windows.Forms.Label _lblFramesWithoutPlateForExit;
        private System.Windows.Forms.Label _lblFrames1;
        private System.Windows.Forms.Label _lblFrames2;
        private System.Windows.Forms.Label _lblGenerateEntrance;
        private System.Windows.Forms.Label _lblGenerateExit;

        /// <summary>
        /// All four boxes start with Minimum, DefaultValue and Value of 1, and the label texts are
        /// %...% keys. The total boxes route ValueChanged to their clamping handlers, and the
        /// dependent boxes route it to OnModified.
        /// </summary>
        private void InitializeComponent()
        {
            this._lblFramesWithPlateForEntry = new System.Windows.Forms.Label();
            this._numFramesForEntry = new Recar2.UI.NumericUpDown();
            this._numFramesWithPlateForEntry = new Recar2.UI.NumericUpDown();
            this._numFramesWithoutPlateForExit = new Recar2.UI.NumericUpDown();
            this._numFramesForExit = new Recar2.UI.NumericUpDown();
            this._lblFramesWithoutPlateForExit = new System.Windows.Forms.Label();
            this._lblFrames1 = new System.Windows.Forms.Label();
            this._lblFrames2 = new System.Windows.Forms.Label();
            this._lblGenerateEntrance = new System.Windows.Forms.Label();
            this._lblGenerateExit = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._numFramesForEntry)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numFramesWithPlateForEntry)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numFramesWithoutPlateForExit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._numFramesForExit)).BeginInit();
            this.SuspendLayout();
            // 
            // _lblFramesWithPlateForEntry
            // 
            this._lblFramesWithPlateForEntry.AutoSize = true;
            this._lblFramesWithPlateForEntry.Location = new System.Drawing.Point(-1, 30);
            this._lblFramesWithPlateForEntry.Name = "_lblFramesWithPlateForEntry";
            this._lblFramesWithPlateForEntry.Size = new System.Drawing.Size(118, 13);
            this._lblFramesWithPlateForEntry.TabIndex = 0;
            this._lblFramesWithPlateForEntry.Text = "%PlateRecognizedOn%";
            // 
            // _numFramesForEntry
            // 
            this._numFramesForEntry.AltBackColor = System.Drawing.Color.Bisque;
            this._numFramesForEntry.DefaultValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFramesForEntry.Location = new System.Drawing.Point(309, 28);
            this._numFramesForEntry.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFramesForEntry.Name = "_numFramesForEntry";
            this._numFramesForEntry.Size = new System.Drawing.Size(51, 20);
            this._numFramesForEntry.TabIndex = 1;
            this._numFramesForEntry.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._numFramesForEntry.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFramesForEntry.ValueChanged += new System.EventHandler(this.OnFramesForEntryValueChanged);
            // 
            // _numFramesWithPlateForEntry
            // 
            this._numFramesWithPlateForEntry.AltBackColor = System.Drawing.Color.Bisque;
            this._numFramesWithPlateForEntry.DefaultValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFramesWithPlateForEntry.Location = new System.Drawing.Point(175, 28);
            this._numFramesWithPlateForEntry.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFramesWithPlateForEntry.Name = "_numFramesWithPlateForEntry";
            this._numFramesWithPlateForEntry.Size = new System.Drawing.Size(51, 20);
            this._numFramesWithPlateForEntry.TabIndex = 3;
            this._numFramesWithPlateForEntry.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._numFramesWithPlateForEntry.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFramesWithPlateForEntry.ValueChanged += new System.EventHandler(this.OnModified);
            // 
            // _numFramesWithoutPlateForExit
            // 
            this._numFramesWithoutPlateForExit.AltBackColor = System.Drawing.Color.Bisque;
            this._numFramesWithoutPlateForExit.DefaultValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFramesWithoutPlateForExit.Location = new System.Drawing.Point(175, 83);
            this._numFramesWithoutPlateForExit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFramesWithoutPlateForExit.Name = "_numFramesWithoutPlateForExit";
            this._numFramesWithoutPlateForExit.Size = new System.Drawing.Size(51, 20);
            this._numFramesWithoutPlateForExit.TabIndex = 7;
            this._numFramesWithoutPlateForExit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._numFramesWithoutPlateForExit.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFramesWithoutPlateForExit.ValueChanged += new System.EventHandler(this.OnModified);
            // 
            // _numFramesForExit
            // 
            this._numFramesForExit.AltBackColor = System.Drawing.Color.Bisque;
            this._numFramesForExit.DefaultValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFramesForExit.Location = new System.Drawing.Point(309, 83);
            this._numFramesForExit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFramesForExit.Name = "_numFramesForExit";
            this._numFramesForExit.Size = new System.Drawing.Size(51, 20);
            this._numFramesForExit.TabIndex = 5;
            this._numFramesForExit.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._numFramesForExit.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._numFramesForExit.ValueChanged += new System.EventHandler(this.OnFramesForExitValueChanged);
            // 
            // _lblFramesWithoutPlateForExit
            // 
            this._lblFramesWithoutPlateForExit.AutoSize = true;
            this._lblFramesWithoutPlateForExit.Location = new System.Drawing.Point(-1, 85);
            this._lblFramesWithoutPlateForExit.Name = "_lblFramesWithoutPlateForExit";
            this._lblFramesWithoutPlateForExit.Size = new System.Drawing.Size(141, 13);
            this._lblFramesWithoutPlateForExit.TabIndex = 4;
            this._lblFramesWithoutPlateForExit.Text = "%PlateDontRecognizedOn%";
            // 
            // _lblFrames1
            // 
            this._lblFrames1.AutoSize = true;
            this._lblFrames1.Location = new System.Drawing.Point(230, 30);
            this._lblFrames1.Name = "_lblFrames1";
            this._lblFrames1.Size = new System.Drawing.Size(54, 13);
            this._lblFrames1.TabIndex = 4;
            this._lblFrames1.Text = "%frames%";
            // 
            // _lblFrames2
            // 
            this._lblFrames2.AutoSize = true;
            this._lblFrames2.Location = new System.Drawing.Point(230, 85);
            this._lblFrames2.Name = "_lblFrames2";
            this._lblFrames2.Size = new System.Drawing.Size(54, 13);
            this._lblFrames2.TabIndex = 8;
            this._lblFrames2.Text = "%frames%";
            // 
            // _lblGenerateEntrance
            // 
            this._lblGenerateEntrance.AutoSize = true;
            this._lblGenerateEntrance.Location = new System.Drawing.Point(-1, 7);
            this._lblGenerateEntrance.Name = "_lblGenerateEntrance";
            this._lblGenerateEntrance.Size = new System.Drawing.Size(110, 13);
            this._lblGenerateEntrance.TabIndex = 9;
            this._lblGenerateEntrance.Text = "%GenerateEntrance%";
            // 
            // _lblGenerateExit
            // 
            this._lblGenerateExit.AutoSize = true;
            this._lblGenerateExit.Location = new System.Drawing.Point(-1, 62);
            this._lblGenerateExit.Name = "_lblGenerateExit";
            this._lblGenerateExit.Size = new System.Drawing.Size(84, 13);
            this._lblGenerateExit.TabIndex = 10;
            this._lblGenerateExit.Text = "%GenerateExit%";
            // 
            // ParkingMonitoringAlgorithmSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._lblGenerateExit);
            this.Controls.Add(this._lblGenerateEntrance);
            this.Controls.Add(this._lblFrames1);
            this.Controls.Add(this._lblFrames2);
            this.Controls.Add(this._lblFramesWithPlateForEntry);
            this.Controls.Add(this._lblFramesWithoutPlateForExit);
            this.Controls.Add(this._numFramesForEntry);
            this.Controls.Add(this._numFramesForExit);
            this.Controls.Add(this._numFramesWithPlateForEntry);
            this.Controls.Add(this._numFramesWithoutPlateForExit);
            this.Name = "ParkingMonitoringAlgorithmSetup";
            this.Size = new System.Drawing.Size(369, 118);
            ((System.ComponentModel.ISupportInitialize)(this._numFramesForEntry)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numFramesWithPlateForEntry)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numFramesWithoutPlateForExit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._numFramesForExit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Prefix for the localized string keys; the constructor appends the class name to it to
        /// read Text.
        /// </summary>
        private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Recar2.Core.ParkingMonitoringAlgorithmSetup");
    }
}
