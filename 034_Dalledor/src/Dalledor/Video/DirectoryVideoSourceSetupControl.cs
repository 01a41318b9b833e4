/*
 * A WinForms panel that edits a DirectoryVideoSource's directory, file extensions, auto-repeat
 * flag, frame interval and per-frame repeat count. InternalUpdateControl copies the source's
 * values into the inputs, and user edits call Modify. InternalApply writes the inputs back to the
 * source, stopping it first and restarting it only if it had been running. Labels and the title
 * hold %Key% placeholders that are handed to Localize with this class's localization scope.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;

namespace Dalledor.Video {
    /// <summary>
    /// Provides operations with DirectoryVideoSource control.
    /// </summary>
    public class DirectoryVideoSourceSetupControl : CommonSetupControl {
        /// <summary>
        /// Localization scope.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Video.DirectoryVideoSourceSetupControl");

        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        /// <summary>
        /// May be null, in which case both InternalUpdateControl and InternalApply leave everything
        /// unchanged.
        /// </summary>
        private readonly DirectoryVideoSource _source;

        private IContainer components;
        private Button _btnPath;
        private TextBox _txtPath;
        private Label label1;
        private Label label2;
        private TextBox _txtExtension;
        private CheckBox _chkRepeat;
        private Label label3;
        private NumericUpDown _numDelay;
        private Label label4;
        private NumericUpDown _numFrameRepeat;
        private Label label5;
        private Label label6;

        public DirectoryVideoSourceSetupControl(DirectoryVideoSource source) {
            InitializeComponent();
            this._source = source;
            _btnPath.Click += OnBtnPathClick;
            Text = @"%Title%";
            // Runs after InitializeComponent and after Text is set, so the controls and the title
            // already exist when localization is applied.
            this.Localize(LocalizationScope);
        }

        /// <inheritdoc />
        protected override void InternalUpdateControl() {
            if (_source != null) {
                _txtPath.Text = _source.Directory;
                _txtExtension.Text = _source.Extensions;
                _chkRepeat.Checked = _source.Repeat;
                // NumericUpDown throws ArgumentOutOfRangeException for values outside
                // Minimum..Maximum (1..100000), so a source FrameDelay or FrameRepeat outside that
                // range raises here.
                _numDelay.Value = _source.FrameDelay;
                _numFrameRepeat.Value = _source.FrameRepeat;
            }
        }

        /// <inheritdoc />
        protected override bool InternalApply() {
            if (_source != null) {
                // Read before Stop so that Start is called afterwards only when the source was
                // running before apply.
                var isRunning = _source.State == VideoSourceState.Running;
                _source.Stop();

                _source.Directory = _txtPath.Text;
                _source.Extensions = _txtExtension.Text;
                _source.Repeat = _chkRepeat.Checked;
                // Both spin boxes are limited to 1..100000, so the decimal values always fit in an
                // int.
                _source.FrameDelay = Convert.ToInt32(_numDelay.Value);
                _source.FrameRepeat = Convert.ToInt32(_numFrameRepeat.Value);

                if (isRunning)
                    _source.Start();
            }
            return true;
        }

        /// <summary>
        /// Opens the folder dialog at the current path and calls Modify only when the user confirms
        /// with OK; any exception is logged and not rethrown.
        /// </summary>
        private void OnBtnPathClick(object sender, EventArgs e) {
            try {
                using (var fbd = new FolderBrowserDialog()) {
                    fbd.SelectedPath = _txtPath.Text;
                    if (fbd.ShowDialog() == DialogResult.OK) {
                        _txtPath.Text = fbd.SelectedPath;
                        Modify();
                    }
                }
            }
            #region exception handlers
            catch (Exception ex) {
                Log.Error(nameof(DirectoryVideoSourceSetupControl) + "." + nameof(OnBtnPathClick), ex);
            }
            #endregion
        }
        private void _txtExtension_TextChanged(object sender, EventArgs e) {
            Modify();
        }

        /// <summary>
        /// Also attached to the browse button in InitializeComponent, so a click calls Modify even
        /// when the dialog is cancelled.
        /// </summary>
        private void _btnPath_Click(object sender, EventArgs e) {
            Modify();
        }

        private void _chkRepeat_CheckedChanged(object sender, EventArgs e) {
            Modify();
        }

        /// <summary>
        /// Shared by both spin boxes, for ValueChanged and KeyDown alike.
        /// </summary>
        private void _numDelay_ValueChanged(object sender, EventArgs e) {
            Modify();
        }

        private void _numDelay_KeyDown(object sender, KeyEventArgs e) {
            Modify();
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            _btnPath = new Button();
            _txtPath = new TextBox();
            label1 = new Label();
            label2 = new Label();
            _txtExtension = new TextBox();
            _chkRepeat = new CheckBox();
            label3 = new Label();
            _numDelay = new NumericUpDown();
            label4 = new Label();
            _numFrameRepeat = new NumericUpDown();
            label5 = new Label();
            label6 = new Label();
            _numDelay.BeginInit();
            _numFrameRepeat.BeginInit();
            SuspendLayout();

            _btnPath.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _btnPath.FlatStyle = FlatStyle.System;
            _btnPath.Location = new Point(342, 15);
            _btnPath.Name = "_btnPath";
            _btnPath.Size = new Size(66, 23);
            _btnPath.TabIndex = 15;
            _btnPath.Text = "%Browse%";
            _btnPath.UseVisualStyleBackColor = true;
            _btnPath.Click += _btnPath_Click;

            _txtPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _txtPath.Location = new Point(6, 17);
            _txtPath.Name = "_txtPath";
            _txtPath.ReadOnly = true;
            _txtPath.Size = new Size(330, 20);
            _txtPath.TabIndex = 14;

            label1.AutoSize = true;
            label1.Location = new Point(3, 0);
            label1.Name = "label1";
            label1.Size = new Size(65, 13);
            label1.TabIndex = 16;
            label1.Text = "%Directory%";

            label2.AutoSize = true;
            label2.Location = new Point(3, 45);
            label2.Name = "label2";
            label2.Size = new Size(90, 13);
            label2.TabIndex = 17;
            label2.Text = "%FileExtensions%";

            _txtExtension.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _txtExtension.Location = new Point(143, 42);
            _txtExtension.Name = "_txtExtension";
            _txtExtension.Size = new Size(193, 20);
            _txtExtension.TabIndex = 18;
            _txtExtension.TextChanged += _txtExtension_TextChanged;

            _chkRepeat.AutoSize = true;
            _chkRepeat.FlatStyle = FlatStyle.System;
            _chkRepeat.Location = new Point(6, 120);
            _chkRepeat.Name = "_chkRepeat";
            _chkRepeat.Size = new Size(105, 18);
            _chkRepeat.TabIndex = 19;
            _chkRepeat.Text = "%AutoRepeat%";
            _chkRepeat.UseVisualStyleBackColor = true;
            _chkRepeat.CheckedChanged += _chkRepeat_CheckedChanged;

            label3.AutoSize = true;
            label3.Location = new Point(3, 70);
            label3.Name = "label3";
            label3.Size = new Size(87, 13);
            label3.TabIndex = 20;
            label3.Text = "%FrameInterval%";

            _numDelay.Location = new Point(143, 68);
            _numDelay.Maximum = 100000;
            _numDelay.Minimum = 1;
            _numDelay.Name = "_numDelay";
            _numDelay.Size = new Size(107, 20);
            _numDelay.TabIndex = 21;
            _numDelay.Value = 1;
            _numDelay.ValueChanged += _numDelay_ValueChanged;
            _numDelay.KeyDown += _numDelay_KeyDown;

            label4.AutoSize = true;
            label4.Location = new Point(256, 70);
            label4.Name = "label4";
            label4.Size = new Size(80, 13);
            label4.TabIndex = 22;
            label4.Text = "%Milliseconds%";

            _numFrameRepeat.Location = new Point(143, 94);
            _numFrameRepeat.Maximum = 100000;
            _numFrameRepeat.Minimum = 1;
            _numFrameRepeat.Name = "_numFrameRepeat";
            _numFrameRepeat.Size = new Size(107, 20);
            _numFrameRepeat.TabIndex = 24;
            _numFrameRepeat.Value = 1;
            _numFrameRepeat.ValueChanged += _numDelay_ValueChanged;
            _numFrameRepeat.KeyDown += _numDelay_KeyDown;

            label5.AutoSize = true;
            label5.Location = new Point(3, 96);
            label5.Name = "label5";
            label5.Size = new Size(114, 13);
            label5.TabIndex = 23;
            label5.Text = "%RepeatEveryFrame%";

            label6.AutoSize = true;
            label6.Location = new Point(256, 96);
            label6.Name = "label6";
            label6.Size = new Size(142, 13);
            label6.TabIndex = 25;
            label6.Text = "%RepeatEveryFrameTimes%";

            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(label6);
            Controls.Add(_numFrameRepeat);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(_numDelay);
            Controls.Add(label3);
            Controls.Add(_chkRepeat);
            Controls.Add(_txtExtension);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(_btnPath);
            Controls.Add(_txtPath);
            Name = "DirectoryVideoSourceSetupControl";
            Size = new Size(411, 141);
            _numDelay.EndInit();
            _numFrameRepeat.EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
