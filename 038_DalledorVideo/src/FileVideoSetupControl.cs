/*
 * Edits the settings of a FileVideoSource and previews the first frame of the chosen file in a
 * WinForms panel. InternalUpdateControl copies the source's values into the controls, then opens
 * its own VideoFile from the path and palette flag to show frame count, frame size and a preview.
 * InternalApply writes the control values back to the source. InternalBeforeSetup attaches the
 * preview matrix and subscribes to MatrixUpdated. InternalAfterSetup undoes both, closes the
 * preview file, and reopens or restarts the source if UpdateFromSource found it open or starting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Video.Properties;
using Dalledor.Verify;
using Dalledor.Setup;

namespace Dalledor.Video
{
    public class FileVideoSetupControl : CommonSetupControl
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLog();
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Video.FileVideoSetupControl");

        /// <summary>
        /// The source being configured; it is changed only in InternalApply, apart from being
        /// opened and closed during setup.
        /// </summary>
        private readonly FileVideoSource _source;
        private readonly IVideoFileFactory _videoFileFactory;

        /// <summary>
        /// Preview file kept apart from the source; it is null when the path is empty or no file
        /// has been opened yet.
        /// </summary>
        private VideoFile _videofile;
        /// <summary>
        /// Whether the source was past the None state when the fields were loaded, so
        /// InternalAfterSetup knows to reopen it.
        /// </summary>
        private bool _opening;
        /// <summary>
        /// Whether the source was in the Starting state at load time; it matters only when _opening
        /// is also set.
        /// </summary>
        private bool _starting;
        /// <summary>
        /// True only while UpdateFromSource sets the controls, so the palette handler does not
        /// reopen the file for each field.
        /// </summary>
        private bool _created;
        private int _currentStreamNum;

        #region Window components

        private System.ComponentModel.IContainer components;
        private CheckBox _chkForwardDir;
        private CheckBox _chkHasPalette;
        private NumericUpDown _txtFrameDelay;
        private CheckBox _chkRotate;
        private Button _btnOpenFileDialog;
        private TextBox _txtFilename;
        private ToolTip _tooltip;
        private PictureBox _picStreamNum;
        private PictureBox _picFrameDelay;
        private Dalledor.Imaging.Image _imgPreview;
        private Label _txtFrameSize;
        private Label _txtStreamCount;
        private Label _txtFrameCount;
        private ListBox _lstStreams;
        private ComboBox _cmbDisplayedField;
        private CheckBox _chkKeepAspectRatio;

        #endregion

        public FileVideoSetupControl(FileVideoSource source, IVideoFileFactory videoFileFactory)
        {
            Argument.IsNotNull(source, nameof(source));
            Argument.IsNotNull(videoFileFactory, nameof(videoFileFactory));

            _source = source;
            _videoFileFactory = videoFileFactory;

            InitializeComponent();

            Text = "%Title%";
            this.Localize(LocalizationScope);

            _tooltip.SetLocalizedToolTip(_picFrameDelay, LocalizationScope + "FrameDelayTip");
            _tooltip.SetLocalizedToolTip(_picStreamNum, LocalizationScope + "VideoStreamsTip");

            _tooltip.SetLocalizedToolTip(_chkForwardDir, LocalizationScope + "PlaybackDirection");
            _tooltip.SetLocalizedToolTip(_lstStreams, LocalizationScope + "VideoStreamTip");

            _tooltip.SetLocalizedToolTip(_txtFrameDelay, LocalizationScope + "FrameDelayTip");
            _tooltip.SetLocalizedToolTip(_chkHasPalette, LocalizationScope + "PaletteIsPresent");
            _tooltip.SetLocalizedToolTip(_chkRotate, LocalizationScope + "AutoRepeat");

            // Item order fixes the indexes, so index 0 makes Bottom the default until a source
            // value is loaded.
            _cmbDisplayedField.Items.Add(FrameField.Bottom);
            _cmbDisplayedField.Items.Add(FrameField.Top);
            _cmbDisplayedField.Items.Add(FrameField.None);
            _cmbDisplayedField.SelectedIndex = 0;
        }

        #region CommonSetupControl Members

        protected override void InternalBeforeSetup()
        {
            _source.AttachMatrix(_imgPreview.Matrix);
            _source.MatrixUpdated += SourceOnMatrixUpdated;
        }

        /// <summary>
        /// Order matters here: the preview stops listening and its file is closed before the source
        /// is reopened. The source stays closed when it was not open at load time.
        /// </summary>
        protected override void InternalAfterSetup()
        {
            _source.DetachMatrix(_imgPreview.Matrix);
            _source.MatrixUpdated -= SourceOnMatrixUpdated;
            CloseVideoFile();

            if (_opening)
            {
                _source.Open();

                if (_starting)
                {
                    _source.Start();
                }
            }
        }

        protected override void InternalUpdateControl()
        {
            // The Modify calls raised by change handlers while the fields are loaded happen
            // between SuspendModify and ResumeModify.
            SuspendModify();

            UpdateFromSource();
            UpdateForVideofile();

            ResumeModify();
        }

        /// <summary>
        /// Returns false, leaving the source untouched, when no file could be opened. The file is
        /// closed once its name is taken; a later preview reopens it only for a moment.
        /// </summary>
        protected override bool InternalApply()
        {
            if (_videofile == null || !_videofile.IsOpen)
            {
                return false;
            }

            _source.FullName = _videofile.FullName;
            _videofile.Close();
            _source.PalettePresent = _chkHasPalette.Checked;
            _source.IsRotate = _chkRotate.Checked;
            _source.ForwardDirection = _chkForwardDir.Checked;
            // The box allows whole numbers from 1 to 99999, so the cast to int keeps the exact
            // value.
            _source.FrameDelay = (int)_txtFrameDelay.Value;
            _source.DisplayedField = (FrameField)_cmbDisplayedField.SelectedItem;
            _source.KeepAspectRatio = _chkKeepAspectRatio.Checked;
            return true;
        }

        #endregion

        private void ClearImage()
        {
            _imgPreview.Matrix.Resize(0, 0);
            _imgPreview.Invalidate();
        }

        private void UpdateFromSource()
        {
            // An enum comparison: any state above None counts as open.
            _opening = _source.State > VideoSourceState.None;
            _starting = _source.State == VideoSourceState.Starting;
            // Opening failures are only logged, so the fields still load from a closed source.
            if (!_opening)
            {
                try
                {
                    _source.Open();
                }
                catch (Exception ex)
                {
                    Log.Warn("FileVideoSetupControl: failed to open video source.", ex);
                }
            }
            _created = true;
            // When the path changes, TextChanged opens the file here, and OpenVideoFile below
            // opens it again.
            _txtFilename.Text = _source.FullName;
            _chkRotate.Checked = _source.IsRotate;
            _chkForwardDir.Checked = _source.ForwardDirection;
            // NumericUpDown throws if the stored delay is outside 1 to 99999.
            _txtFrameDelay.Value = _source.FrameDelay;
            _chkHasPalette.Checked = _source.PalettePresent;
            _cmbDisplayedField.SelectedItem = _source.DisplayedField;
            _chkKeepAspectRatio.Checked = _source.KeepAspectRatio;

            OpenVideoFile();
            // The source is closed whether or not it was open before; InternalAfterSetup restores
            // it using _opening and _starting.
            _source.Close();
            _created = false;
        }

        private void UpdateForVideofile()
        {
            if (_videofile != null && _videofile.IsOpen)
            {
                // The localized templates get Count as placeholder 0, and Width and Height as
                // placeholders 0 and 1.
                _txtFrameCount.Text = string.Format(
                    Locale.Current.Culture,
                    Locale.Current.GetString(LocalizationScope + "FramesCount"),
                    _videofile.Count);
                _txtFrameSize.Text = string.Format(
                    Locale.Current.Culture,
                    Locale.Current.GetString(LocalizationScope + "FrameSize"),
                    _videofile.Width, _videofile.Height);
                UpdateImageFromVideofile();
            }
            else
            {
                _txtFrameCount.Text = string.Empty;
                _txtFrameSize.Text = string.Empty;
                _txtStreamCount.Text = string.Empty;
                _lstStreams.Enabled = false;
                ClearImage();
            }
        }

        /// <summary>
        /// Always closes the previous file first. An empty path leaves _videofile null, so
        /// UpdateForVideofile clears the labels and preview. On failure it logs the error, shows a
        /// message and returns before updating, so the labels keep their earlier text. If Open
        /// throws, the object from the factory stays in _videofile.
        /// </summary>
        private void OpenVideoFile()
        {
            CloseVideoFile();

            string path = _txtFilename.Text;
            var palettePresent = _chkHasPalette.Checked;
            try
            {
                if (!string.IsNullOrEmpty(path))
                {
                    _videofile = _videoFileFactory.Create(path, palettePresent);
                    _videofile.Open();
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Ошибка открытия видеофайла {path}.", ex);
                MessageBox.Show(this, "Ошибка открытия видеофайла", "Ошибка!!!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            UpdateForVideofile();
        }

        private void CloseVideoFile()
        {
            if (_videofile != null && _videofile.IsOpen)
            {
                _videofile.Close();
            }

            _videofile = null;
        }

        /// <summary>
        /// The event may arrive off the UI thread, so the repaint goes through Invoke, which waits
        /// until the UI thread has run it.
        /// </summary>
        private void SourceOnMatrixUpdated(object sender, MatrixUpdatedEventArgs args)
        {
            var action = new MethodInvoker(_imgPreview.Invalidate);
            if (_imgPreview.InvokeRequired)
            {
                _imgPreview.Invoke(action);
            }
            else
            {
                action.Invoke();
            }
        }

        private void _txtFilename_TextChanged(object sender, EventArgs e)
        {
            OpenVideoFile();
            Modify();
        }

        /// <summary>
        /// Cancel leaves the path as it is. Picking the same file leaves Text unchanged, so
        /// TextChanged does not fire and nothing is reopened.
        /// </summary>
        private void _btnOpenFileDialog_Click(object sender, EventArgs e)
        {
            using (var dlg = CreateOpenImageDialog())
            {
                if (dlg.ShowDialog(this) == DialogResult.Cancel)
                {
                    return;
                }
                _txtFilename.Text = dlg.FileName;
            }
        }

        private OpenFileDialog CreateOpenImageDialog()
        {
            // Starts at the current path and lists .avi and .bmp files first, then all files.
            return new OpenFileDialog
            {
                FileName = _txtFilename.Text,
                Title = "Открыть видеофайл",
                Filter = "VideoFiles|*.avi;*.bmp|All files (*.*)|*.*"
            };
        }

        /// <summary>
        /// The palette flag is passed to the factory, so changing it recreates and reopens the
        /// file.
        /// </summary>
        private void _chkPalette_CheckedChanged(object sender, EventArgs e)
        {
            if (_created)
            {
                return;
            }
            OpenVideoFile();
            Modify();
        }

        private void _chkRotate_CheckedChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _chkForwardDir_CheckedChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _txtFinishedFrameCount_ValueChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _txtFrameDelay_ValueChanged(object sender, EventArgs e)
        {
            Modify();
        }

        private void _chkKeepAspectRatio_CheckedChanged(object sender, EventArgs e)
        {
            Modify();
        }

        /// <summary>
        /// The preview still reads frame 0 of the file.
        /// </summary>
        private void _lstStreams_SelectedIndexChanged(object sender, EventArgs e)
        {
            _currentStreamNum = _lstStreams.SelectedIndex;
            UpdateImageFromVideofile();
            Modify();
        }

        private void _cmbDisplayedField_SelectedIndexChanged(object sender, EventArgs e)
        {
            Modify();
        }

        /// <summary>
        /// Opens a closed file only for the duration of this call, and closes it again only if it
        /// opened it here. A file with zero frames clears the preview instead of reading frame 0.
        /// </summary>
        private void UpdateImageFromVideofile()
        {
            if (_videofile == null)
            {
                _imgPreview.Clear();
                return;
            }

            var openedLocal = false;
            if (!_videofile.IsOpen)
            {
                _videofile.Open();
                openedLocal = true;
            }

            if (_videofile.Count == 0)
            {
                _imgPreview.Clear();
            }
            else
            {
                _videofile.GetFrame(_imgPreview.Matrix, 0);
                _imgPreview.Invalidate();
            }

            if (openedLocal)
            {
                _videofile.Close();
            }
        }

        /// <summary>
        /// Closes the preview file before the designer components are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CloseVideoFile();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the child controls and wires their change handlers. The filename box
        /// is read-only, so only code changes its text. The delay box is limited to 1 through 99999
        /// and starts at 40.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Label _lblVideoFileName;
            this._picStreamNum = new PictureBox();
            this._chkForwardDir = new CheckBox();
            this._chkHasPalette = new CheckBox();
            this._txtFrameDelay = new NumericUpDown();
            this._chkRotate = new CheckBox();
            this._btnOpenFileDialog = new Button();
            this._txtFilename = new TextBox();
            this._tooltip = new ToolTip(this.components);
            this._lstStreams = new ListBox();
            this._imgPreview = new Dalledor.Imaging.Image();
            this._txtFrameSize = new System.Windows.Forms.Label();
            this._txtStreamCount = new System.Windows.Forms.Label();
            this._txtFrameCount = new System.Windows.Forms.Label();
            this._cmbDisplayedField = new ComboBox();
            this._chkKeepAspectRatio = new CheckBox();
            this._picFrameDelay = new System.Windows.Forms.PictureBox();
            Label label1;

            ((System.ComponentModel.ISupportInitialize)(this._picFrameDelay)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._picStreamNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtFrameDelay)).BeginInit();
            this.SuspendLayout();

            this._picFrameDelay.Image = global::Dalledor.Video.Properties.Resources.delay;
            this._picFrameDelay.Location = new System.Drawing.Point(7, 76);
            this._picFrameDelay.Name = "_picFrameDelay";
            this._picFrameDelay.Size = new System.Drawing.Size(16, 16);
            this._picFrameDelay.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this._picFrameDelay.TabIndex = 17;
            this._picFrameDelay.TabStop = false;

            _lblVideoFileName = new System.Windows.Forms.Label();
            _lblVideoFileName.Location = new System.Drawing.Point(0, 0);
            _lblVideoFileName.Name = "_lblVideoFileName";
            _lblVideoFileName.Size = new System.Drawing.Size(104, 16);
            _lblVideoFileName.TabIndex = 16;
            _lblVideoFileName.Text = "%FileName%";

            label1 = new System.Windows.Forms.Label();
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 104);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(147, 13);
            label1.TabIndex = 29;
            label1.Text = "%DisplayedField%";
            // 
            // _picStreamNum
            // 
            this._picStreamNum.Image = global::Dalledor.Video.Properties.Resources.streams;
            this._picStreamNum.Location = new System.Drawing.Point(155, 42);
            this._picStreamNum.Name = "_picStreamNum";
            this._picStreamNum.Size = new System.Drawing.Size(16, 16);
            this._picStreamNum.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this._picStreamNum.TabIndex = 22;
            this._picStreamNum.TabStop = false;
            // 
            // _chkForwardDir
            // 
            this._chkForwardDir.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._chkForwardDir.Image = global::Dalledor.Video.Properties.Resources.dir;
            this._chkForwardDir.Location = new System.Drawing.Point(93, 45);
            this._chkForwardDir.Name = "_chkForwardDir";
            this._chkForwardDir.Size = new System.Drawing.Size(40, 24);
            this._chkForwardDir.TabIndex = 18;
            this._chkForwardDir.CheckedChanged += new System.EventHandler(this._chkForwardDir_CheckedChanged);
            // 
            // _chkHasPalette
            // 
            this._chkHasPalette.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._chkHasPalette.Image = global::Dalledor.Video.Properties.Resources.palette;
            this._chkHasPalette.Location = new System.Drawing.Point(3, 45);
            this._chkHasPalette.Name = "_chkHasPalette";
            this._chkHasPalette.Size = new System.Drawing.Size(40, 24);
            this._chkHasPalette.TabIndex = 13;
            this._chkHasPalette.CheckedChanged += new System.EventHandler(this._chkPalette_CheckedChanged);
            // 
            // _txtFrameDelay
            // 
            this._txtFrameDelay.Location = new System.Drawing.Point(29, 73);
            this._txtFrameDelay.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this._txtFrameDelay.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._txtFrameDelay.Name = "_txtFrameDelay";
            this._txtFrameDelay.Size = new System.Drawing.Size(101, 20);
            this._txtFrameDelay.TabIndex = 15;
            this._txtFrameDelay.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._txtFrameDelay.Value = new decimal(new int[] {
            40,
            0,
            0,
            0});
            this._txtFrameDelay.ValueChanged += new System.EventHandler(this._txtFrameDelay_ValueChanged);
            // 
            // _chkRotate
            // 
            this._chkRotate.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._chkRotate.Image = global::Dalledor.Video.Properties.Resources.rotate;
            this._chkRotate.Location = new System.Drawing.Point(48, 45);
            this._chkRotate.Name = "_chkRotate";
            this._chkRotate.Size = new System.Drawing.Size(40, 24);
            this._chkRotate.TabIndex = 14;
            this._chkRotate.CheckedChanged += new System.EventHandler(this._chkRotate_CheckedChanged);
            // 
            // _btnOpenFileDialog
            // 
            this._btnOpenFileDialog.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this._btnOpenFileDialog.Image = global::Dalledor.Video.Properties.Resources.folder;
            this._btnOpenFileDialog.Location = new System.Drawing.Point(384, 15);
            this._btnOpenFileDialog.Name = "_btnOpenFileDialog";
            this._btnOpenFileDialog.Size = new System.Drawing.Size(32, 20);
            this._btnOpenFileDialog.TabIndex = 12;
            this._btnOpenFileDialog.Click += new System.EventHandler(this._btnOpenFileDialog_Click);
            // 
            // _txtFilename
            // 
            this._txtFilename.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this._txtFilename.Location = new System.Drawing.Point(3, 16);
            this._txtFilename.Name = "_txtFilename";
            this._txtFilename.ReadOnly = true;
            this._txtFilename.Size = new System.Drawing.Size(380, 20);
            this._txtFilename.TabIndex = 11;
            this._txtFilename.TextChanged += new System.EventHandler(this._txtFilename_TextChanged);
            // 
            // _lstStreams
            // 
            this._lstStreams.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lstStreams.Location = new System.Drawing.Point(177, 42);
            this._lstStreams.Name = "_lstStreams";
            this._lstStreams.Size = new System.Drawing.Size(113, 56);
            this._lstStreams.TabIndex = 27;
            this._lstStreams.SelectedIndexChanged += new System.EventHandler(this._lstStreams_SelectedIndexChanged);
            // 
            // _imgPreview
            // 
            this._imgPreview.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._imgPreview.FastDraw = false;
            this._imgPreview.FooterFont = new System.Drawing.Font("Courier New", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this._imgPreview.Location = new System.Drawing.Point(422, 0);
            this._imgPreview.Name = "_imgPreview";
            this._imgPreview.SizeMode = Dalledor.Imaging.ImageSizeMode.Zoom;
            this._imgPreview.Size = new System.Drawing.Size(144, 153);
            this._imgPreview.TabIndex = 23;
            // 
            // _txtFrameSize
            // 
            this._txtFrameSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Right)));
            this._txtFrameSize.Location = new System.Drawing.Point(266, 63);
            this._txtFrameSize.Name = "_txtFrameSize";
            this._txtFrameSize.Size = new System.Drawing.Size(150, 13);
            this._txtFrameSize.TabIndex = 24;
            this._txtFrameSize.Text = "Размер кадра: [W x H]";
            this._txtFrameSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _txtStreamCount
            // 
            this._txtStreamCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Right)));
            this._txtStreamCount.Location = new System.Drawing.Point(266, 81);
            this._txtStreamCount.Name = "_txtStreamCount";
            this._txtStreamCount.Size = new System.Drawing.Size(150, 13);
            this._txtStreamCount.TabIndex = 25;
            this._txtStreamCount.Text = "Кол-во потоков: [N]";
            this._txtStreamCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _txtFrameCount
            // 
            this._txtFrameCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top 
                | System.Windows.Forms.AnchorStyles.Right)));
            this._txtFrameCount.Location = new System.Drawing.Point(266, 45);
            this._txtFrameCount.Name = "_txtFrameCount";
            this._txtFrameCount.Size = new System.Drawing.Size(150, 13);
            this._txtFrameCount.TabIndex = 26;
            this._txtFrameCount.Text = "Кол-во кадров: [N]";
            this._txtFrameCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _cmbDisplayedField
            // 
            this._cmbDisplayedField.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbDisplayedField.FormattingEnabled = true;
            this._cmbDisplayedField.Location = new System.Drawing.Point(159, 101);
            this._cmbDisplayedField.Name = "_cmbDisplayedField";
            this._cmbDisplayedField.Size = new System.Drawing.Size(131, 21);
            this._cmbDisplayedField.TabIndex = 28;
            this._cmbDisplayedField.SelectedIndexChanged += new System.EventHandler(this._cmbDisplayedField_SelectedIndexChanged);
            // 
            // _chkKeepAspectRatio
            // 
            this._chkKeepAspectRatio.AutoSize = true;
            this._chkKeepAspectRatio.Location = new System.Drawing.Point(9, 128);
            this._chkKeepAspectRatio.Name = "_chkKeepAspectRatio";
            this._chkKeepAspectRatio.Size = new System.Drawing.Size(187, 17);
            this._chkKeepAspectRatio.TabIndex = 30;
            this._chkKeepAspectRatio.Text = "%KeepAspectRatio%";
            this._chkKeepAspectRatio.UseVisualStyleBackColor = true;
            this._chkKeepAspectRatio.CheckedChanged += new System.EventHandler(this._chkKeepAspectRatio_CheckedChanged);
            // 
            // FileVideoSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._chkKeepAspectRatio);
            this.Controls.Add(label1);
            this.Controls.Add(this._cmbDisplayedField);
            this.Controls.Add(this._lstStreams);
            this.Controls.Add(this._txtFrameCount);
            this.Controls.Add(this._txtStreamCount);
            this.Controls.Add(this._txtFrameSize);
            this.Controls.Add(this._imgPreview);
            this.Controls.Add(this._picStreamNum);
            this.Controls.Add(this._chkForwardDir);
            this.Controls.Add(this._chkHasPalette);
            this.Controls.Add(this._picFrameDelay);
            this.Controls.Add(this._txtFrameDelay);
            this.Controls.Add(this._chkRotate);
            this.Controls.Add(this._btnOpenFileDialog);
            this.Controls.Add(_lblVideoFileName);
            this.Controls.Add(this._txtFilename);
            this.Name = "FileVideoSetupControl";
            this.Size = new System.Drawing.Size(566, 153);
            ((System.ComponentModel.ISupportInitialize)(this._picFrameDelay)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._picStreamNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtFrameDelay)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
