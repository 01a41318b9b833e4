/*
 * Modal dialog that edits one frame preset: the number of frames, whether motion detection is used
 * with its frame delay, the exposure time and the gain. Values come in through the Preset setter,
 * which passes a PresetParameters through the typed properties into the controls. They go out
 * through the Preset getter, which builds a new PresetParameters from the current control values.
 * OK and Cancel close the dialog with DialogResult.OK or DialogResult.Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup.Controls;
using Dalledor.Verify;
using Recar2.Core;

namespace Recar2.Core.FramePresets.UI
{
    internal class EditPresetForm : Form
    {
        private static readonly LocalizationScope LocalizationScope = new("Recar2.Core.FramePresets.UI.EditPresetForm");
        private static string GetLocalizedString(string stringId, string? fallback = null) =>
            Locale.Current.GetString(LocalizationScope + stringId, fallback);

        private IContainer? components = null;
        private Panel _footer;
        private Panel _panelControlLight;
        private Button _btnCancel;
        private Button _btnOk;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel _pnlParameters;
        private Label _lblExposureTime;
        private TrackBarUpDownControl _tbExposureTime;
        private CheckBox _chkUseMotionDetection;
        private TrackBarUpDownControl _tbGain;
        private Label _lblGain;
        private NumericUpDown _txtMotionDetectionDelayFrames;
        private Label label2;
        private NumericUpDown _txtDuringFrames;
        private Label _lblFrameCountWithoutPresets;

        public EditPresetForm(PresetParameters presetParameters)
        {
            Argument.IsNotNull(presetParameters, nameof(presetParameters));

            InitializeComponent();

            // Runs after InitializeComponent so that the controls it localizes already exist.
            this.Localize(LocalizationScope);

            // Replaces the Segoe UI 9 font set in InitializeComponent with the system message-box
            // font.
            Font = SystemFonts.MessageBoxFont;

            // Narrows the exposure range from the designer's 10–10000 step 1 to 0–2000 step 100.
            // The constructor sets only ranges; the values themselves arrive later through Preset.
            if (presetParameters?.ExposureTime != null)
            {
                _tbExposureTime.Minimum = 0.0M;
                _tbExposureTime.Maximum = 2000.0M;
                _tbExposureTime.Step = 100.0M;
            }

            // Widens gain from the designer's 0–18 step 1 to 0–100 step 0.1.
            if (presetParameters?.Gain != null)
            {
                _tbGain.Minimum = 0.0M;
                _tbGain.Maximum = 100.0M;
                _tbGain.Step = 0.1M;
            }
        }

        public int DuringFrames
        {
            // The cast truncates the decimal. NumericUpDown keeps this between 0 and 60, and
            // setting a value outside that range throws ArgumentOutOfRangeException.
            get => (int)_txtDuringFrames.Value;
            set => _txtDuringFrames.Value = value;
        }

        public bool UseMotionDetection
        {
            get => _chkUseMotionDetection.Checked;
            set => _chkUseMotionDetection.Checked = value;
        }

        public int MotionDetectionDelayFrames
        {
            get => (int)_txtMotionDetectionDelayFrames.Value;
            set => _txtMotionDetectionDelayFrames.Value = value;
        }

        public double ExposureTime
        {
            get => Convert.ToDouble(_tbExposureTime.Value);
            set
            {
                // Convert.ToDecimal throws OverflowException for doubles outside the decimal
                // range. The control is written only when the converted value differs from its
                // current one.
                var newValue = Convert.ToDecimal(value);

                if (newValue != _tbExposureTime.Value)
                {
                    _tbExposureTime.Value = newValue;
                }
            }
        }

        public double Gain
        {
            get => Convert.ToDouble(_tbGain.Value);
            set
            {
                var newValue = Convert.ToDecimal(value);

                if (newValue != _tbGain.Value)
                {
                    _tbGain.Value = newValue;
                }
            }
        }

        public PresetParameters Preset
        {
            // Each read builds a new PresetParameters, so changes to the returned object do not
            // reach the form.
            get => new PresetParameters(
                                        duringFrames: DuringFrames,
                                        useMotionDetection: UseMotionDetection,
                                        motionDetectionDelayFrames: MotionDetectionDelayFrames,
                                        exposureTime: ExposureTime,
                                        gain: Gain);
            set
            {
                Argument.IsNotNull(value, nameof(value));

                DuringFrames = value.DuringFrames;
                UseMotionDetection = value.UseMotionDetection;
                MotionDetectionDelayFrames = value.MotionDetectionDelayFrames;
                ExposureTime = value.ExposureTime;
                Gain = value.Gain;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Fixes the minimum size at the size the form has when it first loads.
            MinimumSize = Size;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The parameter panel fills row 0 of the one-column table, and the footer with OK and
        /// Cancel takes the fixed 40-pixel row 1. AcceptButton and CancelButton map Enter and
        /// Escape to those buttons.
        /// </summary>
        private void InitializeComponent()
        {
            _footer = new Panel();
            _panelControlLight = new Panel();
            _btnCancel = new Button();
            _btnOk = new Button();
            tableLayoutPanel1 = new TableLayoutPanel();
            _pnlParameters = new Panel();
            label2 = new Label();
            _txtDuringFrames = new NumericUpDown();
            _lblFrameCountWithoutPresets = new Label();
            _txtMotionDetectionDelayFrames = new NumericUpDown();
            _tbGain = new TrackBarUpDownControl();
            _lblGain = new Label();
            _chkUseMotionDetection = new CheckBox();
            _tbExposureTime = new TrackBarUpDownControl();
            _lblExposureTime = new Label();
            var label1 = new Label();
            _footer.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            _pnlParameters.SuspendLayout();
            ((ISupportInitialize)_txtDuringFrames).BeginInit();
            ((ISupportInitialize)_txtMotionDetectionDelayFrames).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Location = new Point(187, 31);
            label1.Name = "label1";
            label1.Size = new Size(192, 18);
            label1.TabIndex = 7;
            label1.Text = "%MotionDetectionDelayFrames%";
            label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // _footer
            // 
            _footer.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _footer.BackColor = SystemColors.Control;
            _footer.Controls.Add(_panelControlLight);
            _footer.Controls.Add(_btnCancel);
            _footer.Controls.Add(_btnOk);
            _footer.Location = new Point(0, 118);
            _footer.Margin = new Padding(0);
            _footer.Name = "_footer";
            _footer.Size = new Size(457, 40);
            _footer.TabIndex = 0;
            // 
            // _panelControlLight
            // 
            _panelControlLight.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _panelControlLight.BackColor = SystemColors.ControlLight;
            _panelControlLight.Location = new Point(0, 0);
            _panelControlLight.Name = "_panelControlLight";
            _panelControlLight.Size = new Size(457, 1);
            _panelControlLight.TabIndex = 0;
            // 
            // _btnCancel
            // 
            _btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnCancel.DialogResult = DialogResult.Cancel;
            _btnCancel.FlatStyle = FlatStyle.System;
            _btnCancel.Location = new Point(375, 9);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Size = new Size(75, 23);
            _btnCancel.TabIndex = 2;
            _btnCancel.Text = "%Cancel%";
            _btnCancel.UseVisualStyleBackColor = true;
            // 
            // _btnOk
            // 
            _btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnOk.DialogResult = DialogResult.OK;
            _btnOk.FlatStyle = FlatStyle.System;
            _btnOk.Location = new Point(294, 9);
            _btnOk.Name = "_btnOk";
            _btnOk.Size = new Size(75, 23);
            _btnOk.TabIndex = 1;
            _btnOk.Text = "%OK%";
            _btnOk.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(_footer, 0, 1);
            tableLayoutPanel1.Controls.Add(_pnlParameters, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new Size(457, 158);
            tableLayoutPanel1.TabIndex = 1;
            // 
            // _pnlParameters
            // 
            _pnlParameters.Controls.Add(label2);
            _pnlParameters.Controls.Add(_txtDuringFrames);
            _pnlParameters.Controls.Add(_lblFrameCountWithoutPresets);
            _pnlParameters.Controls.Add(_txtMotionDetectionDelayFrames);
            _pnlParameters.Controls.Add(label1);
            _pnlParameters.Controls.Add(_tbGain);
            _pnlParameters.Controls.Add(_lblGain);
            _pnlParameters.Controls.Add(_chkUseMotionDetection);
            _pnlParameters.Controls.Add(_tbExposureTime);
            _pnlParameters.Controls.Add(_lblExposureTime);
            _pnlParameters.Dock = DockStyle.Fill;
            _pnlParameters.Location = new Point(0, 0);
            _pnlParameters.Margin = new Padding(0);
            _pnlParameters.Name = "_pnlParameters";
            _pnlParameters.Size = new Size(457, 118);
            _pnlParameters.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(173, 9);
            label2.Name = "label2";
            label2.Size = new Size(65, 15);
            label2.TabIndex = 11;
            label2.Text = "%Frames%";
            // 
            // _txtDuringFrames
            // 
            _txtDuringFrames.Location = new Point(114, 5);
            _txtDuringFrames.Maximum = 60M;
            _txtDuringFrames.Name = "_txtDuringFrames";
            _txtDuringFrames.Size = new Size(53, 23);
            _txtDuringFrames.TabIndex = 10;
            _txtDuringFrames.TextAlign = HorizontalAlignment.Center;
            // 
            // _lblFrameCountWithoutPresets
            // 
            _lblFrameCountWithoutPresets.AutoSize = true;
            _lblFrameCountWithoutPresets.Location = new Point(7, 7);
            _lblFrameCountWithoutPresets.Name = "_lblFrameCountWithoutPresets";
            _lblFrameCountWithoutPresets.Size = new Size(101, 15);
            _lblFrameCountWithoutPresets.TabIndex = 9;
            _lblFrameCountWithoutPresets.Text = "%DuringFrames%";
            // 
            // _txtMotionDetectionDelayFrames
            // 
            _txtMotionDetectionDelayFrames.Location = new Point(385, 30);
            _txtMotionDetectionDelayFrames.Maximum = 1000M;
            _txtMotionDetectionDelayFrames.Name = "_txtMotionDetectionDelayFrames";
            _txtMotionDetectionDelayFrames.Size = new Size(65, 23);
            _txtMotionDetectionDelayFrames.TabIndex = 8;
            // 
            // _tbGain
            // 
            _tbGain.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _tbGain.BackColor = SystemColors.Window;
            _tbGain.Hexadecimal = false;
            _tbGain.Location = new Point(117, 88);
            _tbGain.Maximum = 18M;
            _tbGain.Minimum = 0M;
            _tbGain.Name = "_tbGain";
            _tbGain.Size = new Size(333, 23);
            _tbGain.Step = 1M;
            _tbGain.TabIndex = 5;
            _tbGain.ThousandsSeparator = false;
            _tbGain.Value = 0M;
            // 
            // _lblGain
            // 
            _lblGain.AutoSize = true;
            _lblGain.Location = new Point(7, 92);
            _lblGain.Name = "_lblGain";
            _lblGain.Size = new Size(51, 15);
            _lblGain.TabIndex = 4;
            _lblGain.Text = "%Gain%";
            // 
            // _chkUseMotionDetection
            // 
            _chkUseMotionDetection.AutoSize = true;
            _chkUseMotionDetection.Location = new Point(10, 31);
            _chkUseMotionDetection.Name = "_chkUseMotionDetection";
            _chkUseMotionDetection.Size = new Size(155, 19);
            _chkUseMotionDetection.TabIndex = 3;
            _chkUseMotionDetection.Text = "%UseMotionDetection%";
            _chkUseMotionDetection.UseVisualStyleBackColor = true;
            // 
            // _tbExposureTime
            // 
            _tbExposureTime.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _tbExposureTime.BackColor = SystemColors.Window;
            _tbExposureTime.Hexadecimal = false;
            _tbExposureTime.Location = new Point(117, 59);
            _tbExposureTime.Maximum = 10000M;
            _tbExposureTime.Minimum = 10M;
            _tbExposureTime.Name = "_tbExposureTime";
            _tbExposureTime.Size = new Size(333, 23);
            _tbExposureTime.Step = 1M;
            _tbExposureTime.TabIndex = 2;
            _tbExposureTime.ThousandsSeparator = false;
            _tbExposureTime.Value = 10M;
            // 
            // _lblExposureTime
            // 
            _lblExposureTime.AutoSize = true;
            _lblExposureTime.Location = new Point(7, 62);
            _lblExposureTime.Name = "_lblExposureTime";
            _lblExposureTime.Size = new Size(101, 15);
            _lblExposureTime.TabIndex = 0;
            _lblExposureTime.Text = "%ExposureTime%";
            // 
            // EditPresetForm
            // 
            AcceptButton = _btnOk;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = SystemColors.Window;
            CancelButton = _btnCancel;
            ClientSize = new Size(457, 158);
            Controls.Add(tableLayoutPanel1);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EditPresetForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "%Title%";
            _footer.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            _pnlParameters.ResumeLayout(false);
            _pnlParameters.PerformLayout();
            ((ISupportInitialize)_txtDuringFrames).EndInit();
            ((ISupportInitialize)_txtMotionDetectionDelayFrames).EndInit();
            ResumeLayout(false);
        }
    }
}
