/*
 * A WinForms setup panel that edits a distortion-correction configuration and shows a live preview
 * of its effect on frames from an image provider. The constructor clones the algorithm's
 * configuration into _configuration, which the preview algorithm also uses. Control handlers write
 * into it under lock(_algPreview), and UpdateImage runs the preview algorithm from the source
 * matrix into a second matrix under the same lock. Showing the panel attaches the source matrix to
 * the provider and subscribes to MatrixUpdated, and hiding it undoes both. Apply copies a clone of
 * the edits back to the real algorithm, and UpdateControl or SetDefaults reload the fields through
 * UpdatePreview.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.IPL.Settings;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Video;

namespace Dalledor.IPL
{
    /// <summary>
    /// Works through the CommonSetupControl hooks it overrides: show and hide, update, apply and
    /// set defaults. Modify and SuspendModify/ResumeModify mark or hold off the changed state.
    /// </summary>
    public class CorrectDistortionSetupControl : CommonSetupControl
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        /// <summary>
        /// One scope, named after the type, serves the control texts, the context menu and the ids
        /// of the log and exception messages below.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } =
             new LocalizationScope(typeof(CorrectDistortionSetupControl).Name);

        /// <summary>
        /// The configuration the caller applies. Only InternalApply writes it here, and
        /// InternalUpdateControl reads it.
        /// </summary>
        private readonly CorrectDistortionAlg _alg;
        /// <summary>
        /// Runs only for the preview. The object is also the lock that guards _configuration and
        /// every Process call.
        /// </summary>
        private readonly CorrectDistortionAlg _algPreview = new CorrectDistortionAlg();

        /// <summary>
        /// _source is the current provider. _matrix receives its frames and _transformedMatrix
        /// receives Process output. Both matrices are null while there is no provider.
        /// </summary>
        private IImageProvider _source;
        private IImageMatrix _matrix;
        private IImageMatrix _transformedMatrix;
        /// <summary>
        /// Set while UpdatePreview copies the configuration into the controls, so the ValueChanged
        /// and CheckedChanged handlers it triggers do not write half-loaded values back into
        /// _configuration.
        /// </summary>
        private bool _updating;
        /// <summary>
        /// The working copy being edited. It is null until the constructor clones it, and
        /// ValueChanged checks for that.
        /// </summary>
        private CorrectDistortionAlgConfiguration _configuration;

        /// <summary>
        /// Backs IsShown and also decides whether the provider attach and detach steps run in the
        /// ImageProvider setter.
        /// </summary>
        private bool _isShown;

        /// <summary>
        /// alg must not be null. source may be null, in which case no matrices exist and
        /// UpdateImage draws nothing.
        /// </summary>
        public CorrectDistortionSetupControl(CorrectDistortionAlg alg, IImageProvider source)
        {
            Verify.Argument.IsNotNull(alg, nameof(alg));
            _alg = alg;

            // Modify is held off so that building and filling the controls does not mark the panel
            // as changed.
            SuspendModify();

            InitializeComponent();

            this.Localize(LocalizationScope);

            // The preview works on a clone, so edits reach _alg only through InternalApply.
            _configuration = alg.Configuration.Clone();
            _algPreview.Configuration = _configuration;

            _mnuShowFrames.Localize(LocalizationScope);

            // Builds both matrices for the provider. IsShown is still false here, so the matrix is
            // not attached and no event is subscribed yet.
            ImageProvider = source;
            // The frame starts at one fifth of the preview size; with 384x288 that is (76, 57),
            // sized 150x75.
            var frm = new Frame(new Rectangle(_imgPreview.Width / 5, _imgPreview.Height / 5, 150, 75), Color.FromArgb(255, 255, 15), 1, System.Drawing.Drawing2D.DashStyle.Solid, BoundsSpecified.None, BoundsSpecified.All)
            {
                Brush = new SolidBrush(Color.FromArgb(35, 0x64, 0x64, 0xff)),
                ShowCoords = BoundsSpecified.All
            };
            _imgPreview.Frames.Add(frm);
            // Clears the designer placeholder texts. UpdateImage fills these labels once a frame
            // has been processed.
            _txtSourceMatrixSize.Text = String.Empty;
            _txtMatrixSize.Text = String.Empty;

            // Paired with the SuspendModify above, so the panel starts out unchanged.
            ResumeModify();
        }

        /// <summary>
        /// Passes straight through to the preview control's Text.
        /// </summary>
        public String ImageText
        {
            get => _imgPreview.Text;
            set => _imgPreview.Text = value;
        }

        /// <summary>
        /// Exposes the preview algorithm, whose configuration holds the current, possibly
        /// unapplied, edits.
        /// </summary>
        public CorrectDistortionAlg PreviewAlgorithm => _algPreview;

        private IImageProvider ImageProvider
        {
            get => _source;
            set
            {
                // The old provider is released before the new one is stored. A new provider always
                // gets fresh matrices of its own size.
                if (_source != value)
                {
                    if (_source != null)
                        DetachFromImageProvider(_source);
                    _source = value;
                    if (_source != null)
                        AttachToImageProvider(_source);
                }
            }
        }

        /// <summary>
        /// Set only from InternalControlShow and InternalControlHide. Setting the same value twice
        /// does nothing.
        /// </summary>
        private bool IsShown
        {
            get => _isShown;
            set
            {
                if (_isShown != value)
                {
                    _isShown = value;
                    // The matrix is attached before MatrixUpdated is subscribed, and on hide the
                    // event is removed before the matrix is detached. This way the handler is only
                    // ever raised while _matrix is attached.
                    if (value)
                    {
                        if (ImageProvider != null)
                        {
                            ImageProvider.AttachMatrix(_matrix);
                            ImageProvider.MatrixUpdated += OnPreviewMatrixUpdated;
                        }
                    }
                    else
                    {
                        if (ImageProvider != null)
                        {
                            ImageProvider.MatrixUpdated -= OnPreviewMatrixUpdated;
                            ImageProvider.DetachMatrix(_matrix);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Dropping the matrices makes UpdateImage return early until a new provider supplies fresh
        /// ones.
        /// </summary>
        private void DetachFromImageProvider(IImageProvider imageProvider)
        {
            // Only a shown control is subscribed and attached, so only then is there anything to
            // undo.
            if (IsShown)
            {
                imageProvider.MatrixUpdated -= OnPreviewMatrixUpdated;
                imageProvider.DetachMatrix(_matrix);
            }
            _matrix = null;
            _transformedMatrix = null;
        }

        /// <summary>
        /// Both matrices come from the same provider, so source and output start with the same type
        /// and size. Only _matrix is ever attached to the provider.
        /// </summary>
        private void AttachToImageProvider(IImageProvider imageProvider)
        {
            _matrix = CreateCompatibleMatrix(imageProvider);
            _transformedMatrix = CreateCompatibleMatrix(imageProvider);
            if (IsShown)
            {
                imageProvider.AttachMatrix(_matrix);
                imageProvider.MatrixUpdated += OnPreviewMatrixUpdated;
            }
        }

        /// <summary>
        /// Returns the preferred matrix if it is already a Matrix or ColorMatrix. Otherwise it
        /// builds one of the same size, trying ColorMatrix before Matrix, and throws if the
        /// provider supports neither.
        /// </summary>
        private static IImageMatrix CreateCompatibleMatrix(IImageProvider provider)
        {
            // Example: if the preferred matrix is some other type sized 640x480, and ColorMatrix
            // is supported, a new ColorMatrix(640, 480) is returned. The preferred matrix itself
            // is then only used for its size.
            var m = provider.CreatePreferredMatrix();
            if (m is Matrix || m is ColorMatrix)
                return m;

            if (provider.MatrixSupported<ColorMatrix>()) return new ColorMatrix(m.Width, m.Height);
            if (provider.MatrixSupported<Matrix>()) return new Matrix(m.Width, m.Height);

            throw new ArgumentException(Locale.Current.GetString(LocalizationScope.GetFullStringId(nameof(ArgumentException))), nameof(provider));
        }

        /// <summary>
        /// The steps run in this order: fields filled with handlers muted, then the preview drawn,
        /// then the resize handler run. Clamp keeps each value inside its control's Minimum and
        /// Maximum, because NumericUpDown.Value throws on values out of range. A clamped value then
        /// reaches _configuration when the handler reads the controls back. For example, an Angle
        /// of 200 shows as 180 and is stored as 180.
        /// </summary>
        private void UpdatePreview(CorrectDistortionAlgConfiguration configuration)
        {
            _updating = true;
            _chkActive.Checked = configuration.IsActive;
            // Every field follows the active check box. The resize pair is set again from its own
            // check box afterwards.
            EnableAll(_chkActive.Checked);
            _txtSkosY.Value = Clamp(_txtSkosY, (decimal)configuration.ShearY);
            _txtSkosX.Value = Clamp(_txtSkosX, (decimal)configuration.ShearX);
            _txtSdvigY.Value = Clamp(_txtSdvigY, (decimal)configuration.OffsetY);
            _txtSdvigX.Value = Clamp(_txtSdvigX, (decimal)configuration.OffsetX);
            _txtMashtabY.Value = Clamp(_txtMashtabY, (decimal)configuration.ScaleY);
            _txtMashtabX.Value = Clamp(_txtMashtabX, (decimal)configuration.ScaleX);
            _txtK1.Value = Clamp(_txtK1, (decimal)configuration.K1);
            _txtK2.Value = Clamp(_txtK2, (decimal)configuration.K2);
            _txtAngle.Value = Clamp(_txtAngle, (decimal)configuration.Angle);
            _txtCenterX.Value = Clamp(_txtCenterX, configuration.CenterX);
            _txtCenterY.Value = Clamp(_txtCenterY, configuration.CenterY);
            _txtResizeHeight.Value = Clamp(_txtResizeHeight, configuration.ResizeHeight);
            _txtResizeWidth.Value = Clamp(_txtResizeWidth, configuration.ResizeWidth);
            _txtCutTop.Value = Clamp(_txtCutTop, configuration.CutTop);
            _txtCutLeft.Value = Clamp(_txtCutLeft, configuration.CutLeft);
            _txtCutRight.Value = Clamp(_txtCutRight, configuration.CutRight);
            _txtCutBottom.Value = Clamp(_txtCutBottom, configuration.CutBottom);
            _chkResize.Checked = configuration.NeedResize;
            _updating = false;
            UpdateImage();
            // Runs after _updating is cleared, so ValueChanged reads the controls back and
            // refreshes the preview. It then sets the two resize fields' enabled state from the
            // check box, after EnableAll has run.
            _Resize_CheckedChanged(null, null);
        }

        /// <summary>
        /// Example with _txtAngle, whose range is -180 to 180: 200 gives 180, -250 gives -180, and
        /// 15.5 stays 15.5.
        /// </summary>
        private static decimal Clamp(NumericUpDown control, decimal value)
        {
            return System.Math.Max(control.Minimum, System.Math.Min(control.Maximum, value));
        }

        /// <summary>
        /// Attaching here means frames are only taken from the provider while the panel is visible.
        /// </summary>
        protected override void InternalControlShow()
        {
            IsShown = true;
        }

        /// <summary>
        /// Unsubscribes and detaches, so a hidden panel stops receiving frames.
        /// </summary>
        protected override void InternalControlHide()
        {
            IsShown = false;
        }

        protected override void InternalUpdateControl()
        {
            // Reloads from the applied configuration, which drops any edits that were not applied.
            _configuration = _alg.Configuration.Clone();
            // _configuration is the same object _algPreview uses, and UpdateImage can run on the
            // provider's thread through MatrixUpdated. Every read or write of it is therefore
            // taken under this lock, the same one Process runs under.
            lock (_algPreview)
            {
                _algPreview.Configuration = _configuration;
            }

            UpdatePreview(_configuration);
        }

        /// <summary>
        /// The panel keeps editing its own _configuration, which remains shared with _algPreview.
        /// </summary>
        protected override Boolean InternalApply()
        {
            // A clone is stored so that later edits in the panel do not change the applied
            // configuration.
            _alg.Configuration = _configuration.Clone();
            return true;
        }

        /// <summary>
        /// Tells the base class that InternalSetDefaults is implemented.
        /// </summary>
        public override bool SupportsSetDefaults => true;

        /// <summary>
        /// The fields are refreshed before Modify, so the defaults are already on screen when the
        /// panel is marked changed.
        /// </summary>
        protected override void InternalSetDefaults()
        {
            // Defaults are written into the shared configuration under the same lock Process uses.
            lock (_algPreview)
            {
                _configuration.SetDefaults();
            }

            UpdatePreview(_configuration);
            Modify();
        }

        /// <summary>
        /// Leaves _chkActive itself untouched so that an inactive configuration can be switched
        /// back on. It does enable the resize fields, which UpdatePreview and
        /// _Resize_CheckedChanged later set from _chkResize.
        /// </summary>
        private void EnableAll(bool value)
        {
            _txtSkosY.Enabled = value;
            _txtSkosX.Enabled = value;
            _txtSdvigX.Enabled = value;
            _txtSdvigY.Enabled = value;
            _txtMashtabX.Enabled = value;
            _txtMashtabY.Enabled = value;
            _txtK2.Enabled = value;
            _txtK1.Enabled = value;
            _txtAngle.Enabled = value;
            _txtCenterY.Enabled = value;
            _txtCenterX.Enabled = value;
            _txtResizeHeight.Enabled = value;
            _txtResizeWidth.Enabled = value;
            _txtCutBottom.Enabled = value;
            _txtCutTop.Enabled = value;
            _txtCutLeft.Enabled = value;
            _txtCutRight.Enabled = value;
            _chkResize.Enabled = value;
        }

        /// <summary>
        /// Writes only IsActive and does not call UpdateImage. The preview picks up the change at
        /// the next UpdateImage, for example the next MatrixUpdated.
        /// </summary>
        private void _chkActive_CheckedChanged(object sender, EventArgs e)
        {
            if (_updating)
                return;
            lock (_algPreview)
            {
                _configuration.IsActive = _chkActive.Checked;
            }
            EnableAll(_chkActive.Checked);
            Modify();
        }

        /// <summary>
        /// Whichever control raised the event, every field is read back. Each call therefore
        /// rewrites the whole configuration from what the controls show.
        /// </summary>
        private void ValueChanged(Object sender, EventArgs e)
        {
            // _configuration is still null while InitializeComponent runs and may raise
            // ValueChanged.
            if (_updating || _configuration == null)
                return;
            try
            {
                // The integer fields have no decimal places, so the int casts drop nothing. For
                // example, offsets stay within -1000 to 1000.
                lock (_algPreview)
                {
                    _configuration.ShearY = (double) _txtSkosY.Value;
                    _configuration.ShearX = (double) _txtSkosX.Value;
                    _configuration.OffsetY = (int) _txtSdvigY.Value;
                    _configuration.OffsetX = (int) _txtSdvigX.Value;
                    _configuration.ScaleY = (double) _txtMashtabY.Value;
                    _configuration.ScaleX = (double) _txtMashtabX.Value;
                    _configuration.K1 = (double) _txtK1.Value;
                    _configuration.K2 = (double) _txtK2.Value;
                    _configuration.Angle = (double) _txtAngle.Value;
                    _configuration.CenterX = (int) _txtCenterX.Value;
                    _configuration.CenterY = (int) _txtCenterY.Value;
                    _configuration.ResizeHeight = (int) _txtResizeHeight.Value;
                    _configuration.ResizeWidth = (int) _txtResizeWidth.Value;
                    _configuration.CutBottom = (int) _txtCutBottom.Value;
                    _configuration.CutLeft = (int) _txtCutLeft.Value;
                    _configuration.CutTop = (int) _txtCutTop.Value;
                    _configuration.CutRight = (int) _txtCutRight.Value;
                    _configuration.NeedResize = _chkResize.Checked;
                    _configuration.IsActive = _chkActive.Checked;
                }
                UpdateImage();
            }
            catch (Exception exc) when (!exc.IsCritical())
            {
                // Failures other than critical ones are logged and otherwise ignored, so an edit
                // never throws out of the event handler.
                Log.Warn(Locale.Current.GetString(LocalizationScope.GetFullStringId("ValueChangedLogWarn")), exc);
            }
            // Runs even when the update failed and was logged, so the panel is still marked
            // changed.
            Modify();
        }

        /// <summary>
        /// Raised by the provider once a new frame is in _matrix, and only while the panel is
        /// shown.
        /// </summary>
        private void OnPreviewMatrixUpdated(object sender, MatrixUpdatedEventArgs args)
        {
            UpdateImage();
        }

        /// <summary>
        /// The preview algorithm is used synchronously under its lock, while the control updates
        /// are marshalled to the UI thread. Either way the size labels show the source size first
        /// and the output size second.
        /// </summary>
        private void UpdateImage()
        {
            // Nothing is drawn until the provider has filled the matrix at least once.
            if (_matrix == null || _matrix.IsEmpty)
                return;
            if (_transformedMatrix == null)
                return;

            // Stays false when Process throws, which selects the source matrix below.
            bool transform = false;
            // These start at the source size, so if Process throws, the size label shows the
            // untransformed dimensions.
            int transformWidth = _matrix.Width;
            int transformHeight = _matrix.Height;
            try
            {
                lock (_algPreview)
                {
                    // Process writes into _transformedMatrix. Its size is only meaningful when
                    // Process returns true.
                    transform = _algPreview.Process(_matrix, _transformedMatrix);
                    if (transform)
                    {
                        transformWidth = _transformedMatrix.Width;
                        transformHeight = _transformedMatrix.Height;
                    }
                    else
                    {
                        transformWidth = _matrix.Width;
                        transformHeight = _matrix.Height;
                    }
                }
            }
            catch (Exception exc) when (!exc.IsCritical())
            {
                Log.Warn(Locale.Current.GetString(LocalizationScope.GetFullStringId("UpdateImageLogWarn")), exc);
            }

            // No handler is attached to the radio buttons, so switching views takes effect at the
            // next UpdateImage.
            var isSource = _radSource.Checked;
            // When Process fails or returns false, or the source view is chosen, the source matrix
            // is shown instead of the transformed one.
            var matrix = (!transform || isSource) ? _matrix : _transformedMatrix;

            // Captures the chosen matrix and sizes as they are now, so a deferred BeginInvoke
            // shows this call's result.
            MethodInvoker handler = () =>
            {
                _imgPreview.Matrix = matrix;
                _imgPreview.InvalidateCache();
                _txtSourceMatrixSize.Text = String.Format("{0}x{1}", _matrix.Width, _matrix.Height);
                _txtMatrixSize.Text = String.Format("{0}x{1}", transformWidth, transformHeight);
            };
            // MatrixUpdated may be raised off the UI thread. In that case the preview and size
            // labels are updated through BeginInvoke rather than touched directly.
            if (_imgPreview.InvokeRequired)
                _imgPreview.BeginInvoke(handler);
            else
                handler();
        }

        /// <summary>
        /// The configuration is updated first, through ValueChanged, which also redraws the
        /// preview. The enabled state of the two resize fields then follows this check box.
        /// </summary>
        private void _Resize_CheckedChanged(object sender, EventArgs e)
        {
            ValueChanged(sender, e);
            if (_chkResize.Checked)
            {
                _txtResizeHeight.Enabled = true;
                _txtResizeWidth.Enabled = true;
            }
            else
            {
                _txtResizeHeight.Enabled = false;
                _txtResizeWidth.Enabled = false;
            }
        }

        /// <summary>
        /// Only display state changes here. The frame stays in _imgPreview.Frames either way.
        /// </summary>
        private void _mnuShowFrames_Click(object sender, EventArgs e)
        {
            _mnuShowFrames.Checked = !_mnuShowFrames.Checked;
            // Frames are hidden or shown in the preview, and the preview is repainted to match.
            _imgPreview.FramesVisible = _mnuShowFrames.Checked;
            _imgPreview.Invalidate();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Reads every control's value as keys are pressed, so typing refreshes the preview as
            // well as spinning the arrows.
            ValueChanged(sender, e);
        }

        /// <summary>
        /// Disposes the designer container, which owns the context menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Values are assigned before ValueChanged is attached, so the designer defaults raise no
        /// change events here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            _txtCenterY = new NumericUpDown();
            _txtCenterX = new NumericUpDown();
            _txtK2 = new NumericUpDown();
            _txtK1 = new NumericUpDown();
            _txtSdvigY = new NumericUpDown();
            _txtSdvigX = new NumericUpDown();
            _txtSkosY = new NumericUpDown();
            _txtSkosX = new NumericUpDown();
            _txtMashtabY = new NumericUpDown();
            _txtMashtabX = new NumericUpDown();
            _chkResize = new CheckBox();
            _txtResizeHeight = new NumericUpDown();
            _txtResizeWidth = new NumericUpDown();
            _txtCutTop = new NumericUpDown();
            _txtCutBottom = new NumericUpDown();
            _txtCutRight = new NumericUpDown();
            _txtCutLeft = new NumericUpDown();
            _txtAngle = new NumericUpDown();
            _chkActive = new CheckBox();
            _imgPreview = new ScrollImage();
            _ctxImagePreview = new ContextMenuStrip(components);
            _mnuShowFrames = new ToolStripMenuItem();
            _txtMatrixSize = new Label();
            panel1 = new Panel();
            _radSource = new RadioButton();
            _radPreview = new RadioButton();
            panel2 = new Panel();
            label20 = new Label();
            label31 = new Label();
            label30 = new Label();
            _txtSourceMatrixSize = new Label();
            panel3 = new Panel();
            label21 = new Label();
            panel4 = new Panel();
            label22 = new Label();
            panel5 = new Panel();
            label23 = new Label();
            panel6 = new Panel();
            label24 = new Label();
            panel7 = new Panel();
            label25 = new Label();
            panel8 = new Panel();
            label26 = new Label();
            panel9 = new Panel();
            label27 = new Label();
            panel11 = new Panel();
            label29 = new Label();
            tableLayoutPanel1 = new TableLayoutPanel();
            Label label2 = new Label();
            Label label1 = new Label();
            Label label11 = new Label();
            Label label12 = new Label();
            Label label9 = new Label();
            Label label10 = new Label();
            Label label7 = new Label();
            Label label8 = new Label();
            Label label5 = new Label();
            Label label6 = new Label();
            Label label3 = new Label();
            Label label4 = new Label();
            Label label13 = new Label();
            Label label14 = new Label();
            Label label17 = new Label();
            Label label18 = new Label();
            Label label15 = new Label();
            Label label16 = new Label();
            ((ISupportInitialize)_txtCenterY).BeginInit();
            ((ISupportInitialize)_txtCenterX).BeginInit();
            ((ISupportInitialize)_txtK2).BeginInit();
            ((ISupportInitialize)_txtK1).BeginInit();
            ((ISupportInitialize)_txtSdvigY).BeginInit();
            ((ISupportInitialize)_txtSdvigX).BeginInit();
            ((ISupportInitialize)_txtSkosY).BeginInit();
            ((ISupportInitialize)_txtSkosX).BeginInit();
            ((ISupportInitialize)_txtMashtabY).BeginInit();
            ((ISupportInitialize)_txtMashtabX).BeginInit();
            ((ISupportInitialize)_txtResizeHeight).BeginInit();
            ((ISupportInitialize)_txtResizeWidth).BeginInit();
            ((ISupportInitialize)_txtCutTop).BeginInit();
            ((ISupportInitialize)_txtCutBottom).BeginInit();
            ((ISupportInitialize)_txtCutRight).BeginInit();
            ((ISupportInitialize)_txtCutLeft).BeginInit();
            ((ISupportInitialize)_txtAngle).BeginInit();
            _ctxImagePreview.SuspendLayout();
            panel1.SuspendLayout();
            panel2.SuspendLayout();
            panel3.SuspendLayout();
            panel4.SuspendLayout();
            panel5.SuspendLayout();
            panel6.SuspendLayout();
            panel7.SuspendLayout();
            panel8.SuspendLayout();
            panel9.SuspendLayout();
            panel11.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            //
            // label2
            //
            label2.AutoSize = true;
            label2.Location = new Point(105, 22);
            label2.Name = "label2";
            label2.Size = new Size(56, 15);
            label2.TabIndex = 36;
            label2.Text = "%label2%";
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Location = new Point(3, 22);
            label1.Name = "label1";
            label1.Size = new Size(36, 15);
            label1.TabIndex = 35;
            label1.Text = "%label1%";
            //
            // label11
            //
            label11.AutoSize = true;
            label11.Location = new Point(93, 21);
            label11.Name = "label11";
            label11.Size = new Size(17, 15);
            label11.TabIndex = 21;
            label11.Text = "%label11%";
            //
            // label12
            //
            label12.AutoSize = true;
            label12.Location = new Point(4, 21);
            label12.Name = "label12";
            label12.Size = new Size(17, 15);
            label12.TabIndex = 19;
            label12.Text = "%label12%";
            //
            // label9
            //
            label9.AutoSize = true;
            label9.Location = new Point(92, 21);
            label9.Name = "label9";
            label9.Size = new Size(23, 15);
            label9.TabIndex = 21;
            label9.Text = "%label9%";
            //
            // label10
            //
            label10.AutoSize = true;
            label10.Location = new Point(3, 21);
            label10.Name = "label10";
            label10.Size = new Size(23, 15);
            label10.TabIndex = 19;
            label10.Text = "%label10%";
            //
            // label7
            //
            label7.AutoSize = true;
            label7.Location = new Point(93, 21);
            label7.Name = "label7";
            label7.Size = new Size(26, 15);
            label7.TabIndex = 21;
            label7.Text = "%label7%";
            //
            // label8
            //
            label8.AutoSize = true;
            label8.Location = new Point(3, 21);
            label8.Name = "label8";
            label8.Size = new Size(26, 15);
            label8.TabIndex = 19;
            label8.Text = "%label8%";
            //
            // label5
            //
            label5.AutoSize = true;
            label5.Location = new Point(93, 21);
            label5.Name = "label5";
            label5.Size = new Size(26, 15);
            label5.TabIndex = 21;
            label5.Text = "%label5%";
            //
            // label6
            //
            label6.AutoSize = true;
            label6.Location = new Point(3, 21);
            label6.Name = "label6";
            label6.Size = new Size(26, 15);
            label6.TabIndex = 19;
            label6.Text = "%label6%";
            //
            // label3
            //
            label3.AutoSize = true;
            label3.Location = new Point(92, 21);
            label3.Name = "label3";
            label3.Size = new Size(26, 15);
            label3.TabIndex = 21;
            label3.Text = "%label3%";
            //
            // label4
            //
            label4.AutoSize = true;
            label4.Location = new Point(3, 21);
            label4.Name = "label4";
            label4.Size = new Size(26, 15);
            label4.TabIndex = 19;
            label4.Text = "%label4%";
            //
            // label13
            //
            label13.AutoSize = true;
            label13.Location = new Point(3, 47);
            label13.Name = "label13";
            label13.Size = new Size(50, 15);
            label13.TabIndex = 21;
            label13.Text = "%label13%";
            //
            // label14
            //
            label14.AutoSize = true;
            label14.Location = new Point(3, 22);
            label14.Name = "label14";
            label14.Size = new Size(55, 15);
            label14.TabIndex = 19;
            label14.Text = "%label14%";
            //
            // label17
            //
            label17.AutoSize = true;
            label17.Location = new Point(106, 47);
            label17.Name = "label17";
            label17.Size = new Size(48, 15);
            label17.TabIndex = 25;
            label17.Text = "%label17%";
            //
            // label18
            //
            label18.AutoSize = true;
            label18.Location = new Point(3, 47);
            label18.Name = "label18";
            label18.Size = new Size(43, 15);
            label18.TabIndex = 24;
            label18.Text = "%label18%";
            //
            // label15
            //
            label15.AutoSize = true;
            label15.Location = new Point(106, 21);
            label15.Name = "label15";
            label15.Size = new Size(50, 15);
            label15.TabIndex = 21;
            label15.Text = "%label15%";
            //
            // label16
            //
            label16.AutoSize = true;
            label16.Location = new Point(3, 21);
            label16.Name = "label16";
            label16.Size = new Size(43, 15);
            label16.TabIndex = 19;
            label16.Text = "%label16%";
            //
            // _txtCenterY
            //
            _txtCenterY.Location = new Point(124, 19);
            _txtCenterY.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            _txtCenterY.Name = "_txtCenterY";
            _txtCenterY.Size = new Size(50, 23);
            _txtCenterY.TabIndex = 1;
            _txtCenterY.Value = new decimal(new int[] { 200, 0, 0, 0 });
            _txtCenterY.ValueChanged += ValueChanged;
            _txtCenterY.KeyDown += OnKeyDown;
            //
            // _txtCenterX
            //
            _txtCenterX.Location = new Point(35, 19);
            _txtCenterX.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            _txtCenterX.Name = "_txtCenterX";
            _txtCenterX.Size = new Size(50, 23);
            _txtCenterX.TabIndex = 0;
            _txtCenterX.Value = new decimal(new int[] { 380, 0, 0, 0 });
            _txtCenterX.ValueChanged += ValueChanged;
            _txtCenterX.KeyDown += OnKeyDown;
            //
            // _txtK2
            //
            _txtK2.DecimalPlaces = 1;
            _txtK2.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            _txtK2.Location = new Point(124, 19);
            _txtK2.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtK2.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            _txtK2.Name = "_txtK2";
            _txtK2.Size = new Size(50, 23);
            _txtK2.TabIndex = 1;
            _txtK2.ThousandsSeparator = true;
            _txtK2.Value = new decimal(new int[] { 15, 0, 0, 65536 });
            _txtK2.ValueChanged += ValueChanged;
            _txtK2.KeyDown += OnKeyDown;
            //
            // _txtK1
            //
            _txtK1.DecimalPlaces = 1;
            _txtK1.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            _txtK1.Location = new Point(35, 19);
            _txtK1.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtK1.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            _txtK1.Name = "_txtK1";
            _txtK1.Size = new Size(50, 23);
            _txtK1.TabIndex = 0;
            _txtK1.ThousandsSeparator = true;
            _txtK1.Value = new decimal(new int[] { 15, 0, 0, 65536 });
            _txtK1.ValueChanged += ValueChanged;
            _txtK1.KeyDown += OnKeyDown;
            //
            // _txtSdvigY
            //
            _txtSdvigY.Location = new Point(124, 19);
            _txtSdvigY.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtSdvigY.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            _txtSdvigY.Name = "_txtSdvigY";
            _txtSdvigY.Size = new Size(50, 23);
            _txtSdvigY.TabIndex = 1;
            _txtSdvigY.Value = new decimal(new int[] { 200, 0, 0, 0 });
            _txtSdvigY.ValueChanged += ValueChanged;
            _txtSdvigY.KeyDown += OnKeyDown;
            //
            // _txtSdvigX
            //
            _txtSdvigX.Location = new Point(35, 19);
            _txtSdvigX.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtSdvigX.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            _txtSdvigX.Name = "_txtSdvigX";
            _txtSdvigX.Size = new Size(50, 23);
            _txtSdvigX.TabIndex = 0;
            _txtSdvigX.ValueChanged += ValueChanged;
            _txtSdvigX.KeyDown += OnKeyDown;
            //
            // _txtSkosY
            //
            _txtSkosY.DecimalPlaces = 1;
            _txtSkosY.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            _txtSkosY.Location = new Point(124, 19);
            _txtSkosY.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtSkosY.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            _txtSkosY.Name = "_txtSkosY";
            _txtSkosY.Size = new Size(50, 23);
            _txtSkosY.TabIndex = 1;
            _txtSkosY.ThousandsSeparator = true;
            _txtSkosY.Value = new decimal(new int[] { 15, 0, 0, 65536 });
            _txtSkosY.ValueChanged += ValueChanged;
            _txtSkosY.KeyDown += OnKeyDown;
            //
            // _txtSkosX
            //
            _txtSkosX.DecimalPlaces = 1;
            _txtSkosX.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            _txtSkosX.Location = new Point(35, 19);
            _txtSkosX.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtSkosX.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            _txtSkosX.Name = "_txtSkosX";
            _txtSkosX.Size = new Size(50, 23);
            _txtSkosX.TabIndex = 0;
            _txtSkosX.ThousandsSeparator = true;
            _txtSkosX.Value = new decimal(new int[] { 15, 0, 0, 65536 });
            _txtSkosX.ValueChanged += ValueChanged;
            _txtSkosX.KeyDown += OnKeyDown;
            //
            // _txtMashtabY
            //
            _txtMashtabY.DecimalPlaces = 2;
            _txtMashtabY.Increment = new decimal(new int[] { 5, 0, 0, 131072 });
            _txtMashtabY.Location = new Point(123, 19);
            _txtMashtabY.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            _txtMashtabY.Name = "_txtMashtabY";
            _txtMashtabY.Size = new Size(50, 23);
            _txtMashtabY.TabIndex = 1;
            _txtMashtabY.ThousandsSeparator = true;
            _txtMashtabY.Value = new decimal(new int[] { 1, 0, 0, 0 });
            _txtMashtabY.ValueChanged += ValueChanged;
            _txtMashtabY.KeyDown += OnKeyDown;
            //
            // _txtMashtabX
            //
            _txtMashtabX.DecimalPlaces = 2;
            _txtMashtabX.Increment = new decimal(new int[] { 5, 0, 0, 131072 });
            _txtMashtabX.Location = new Point(34, 19);
            _txtMashtabX.Minimum = new decimal(new int[] { 1, 0, 0, 131072 });
            _txtMashtabX.Name = "_txtMashtabX";
            _txtMashtabX.Size = new Size(50, 23);
            _txtMashtabX.TabIndex = 0;
            _txtMashtabX.ThousandsSeparator = true;
            _txtMashtabX.Value = new decimal(new int[] { 1, 0, 0, 0 });
            _txtMashtabX.ValueChanged += ValueChanged;
            _txtMashtabX.KeyDown += OnKeyDown;
            //
            // _chkResize
            //
            _chkResize.AutoSize = true;
            _chkResize.BackColor = SystemColors.Info;
            _chkResize.Location = new Point(3, 1);
            _chkResize.Name = "_chkResize";
            _chkResize.Size = new Size(15, 14);
            _chkResize.TabIndex = 38;
            _chkResize.UseVisualStyleBackColor = false;
            _chkResize.CheckedChanged += _Resize_CheckedChanged;
            //
            // _txtResizeHeight
            //
            _txtResizeHeight.Enabled = false;
            _txtResizeHeight.Location = new Point(68, 45);
            _txtResizeHeight.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtResizeHeight.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            _txtResizeHeight.Name = "_txtResizeHeight";
            _txtResizeHeight.Size = new Size(50, 23);
            _txtResizeHeight.TabIndex = 1;
            _txtResizeHeight.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtResizeHeight.ValueChanged += ValueChanged;
            _txtResizeHeight.KeyDown += OnKeyDown;
            //
            // _txtResizeWidth
            //
            _txtResizeWidth.Enabled = false;
            _txtResizeWidth.Location = new Point(68, 19);
            _txtResizeWidth.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtResizeWidth.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            _txtResizeWidth.Name = "_txtResizeWidth";
            _txtResizeWidth.Size = new Size(50, 23);
            _txtResizeWidth.TabIndex = 0;
            _txtResizeWidth.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtResizeWidth.ValueChanged += ValueChanged;
            _txtResizeWidth.KeyDown += OnKeyDown;
            //
            // _txtCutTop
            //
            _txtCutTop.Location = new Point(157, 45);
            _txtCutTop.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtCutTop.Name = "_txtCutTop";
            _txtCutTop.Size = new Size(50, 23);
            _txtCutTop.TabIndex = 23;
            _txtCutTop.ValueChanged += ValueChanged;
            _txtCutTop.KeyDown += OnKeyDown;
            //
            // _txtCutBottom
            //
            _txtCutBottom.Location = new Point(50, 45);
            _txtCutBottom.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtCutBottom.Name = "_txtCutBottom";
            _txtCutBottom.Size = new Size(50, 23);
            _txtCutBottom.TabIndex = 22;
            _txtCutBottom.ValueChanged += ValueChanged;
            _txtCutBottom.KeyDown += OnKeyDown;
            //
            // _txtCutRight
            //
            _txtCutRight.Location = new Point(157, 19);
            _txtCutRight.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtCutRight.Name = "_txtCutRight";
            _txtCutRight.Size = new Size(50, 23);
            _txtCutRight.TabIndex = 1;
            _txtCutRight.ValueChanged += ValueChanged;
            _txtCutRight.KeyDown += OnKeyDown;
            //
            // _txtCutLeft
            //
            _txtCutLeft.Location = new Point(50, 19);
            _txtCutLeft.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            _txtCutLeft.Name = "_txtCutLeft";
            _txtCutLeft.Size = new Size(50, 23);
            _txtCutLeft.TabIndex = 0;
            _txtCutLeft.ValueChanged += ValueChanged;
            _txtCutLeft.KeyDown += OnKeyDown;
            //
            // _txtAngle
            //
            _txtAngle.DecimalPlaces = 1;
            _txtAngle.Increment = new decimal(new int[] { 5, 0, 0, 65536 });
            _txtAngle.Location = new Point(44, 19);
            _txtAngle.Maximum = new decimal(new int[] { 180, 0, 0, 0 });
            _txtAngle.Minimum = new decimal(new int[] { 180, 0, 0, -2147483648 });
            _txtAngle.Name = "_txtAngle";
            _txtAngle.Size = new Size(55, 23);
            _txtAngle.TabIndex = 1;
            _txtAngle.ThousandsSeparator = true;
            _txtAngle.Value = new decimal(new int[] { 1565, 0, 0, 65536 });
            _txtAngle.ValueChanged += ValueChanged;
            _txtAngle.KeyDown += OnKeyDown;
            //
            // _chkActive
            //
            _chkActive.AutoSize = true;
            _chkActive.Location = new Point(6, 19);
            _chkActive.Name = "_chkActive";
            _chkActive.Size = new Size(81, 19);
            _chkActive.TabIndex = 0;
            _chkActive.Text = "%_chkActive%";
            _chkActive.UseVisualStyleBackColor = true;
            _chkActive.CheckedChanged += _chkActive_CheckedChanged;
            //
            // _imgPreview
            //
            _imgPreview.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _imgPreview.ContextMenuStrip = _ctxImagePreview;
            _imgPreview.CoordsFont = new Font("Verdana", 8F);
            _imgPreview.DoubleBuffer = true;
            _imgPreview.FastDraw = false;
            _imgPreview.FooterFont = new Font("Courier New", 20F, FontStyle.Bold, GraphicsUnit.Pixel);
            _imgPreview.FPSFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Pixel);
            _imgPreview.FPSVisible = false;
            _imgPreview.FramePixel = FramePixel.Matrix;
            _imgPreview.FrameValidation = true;
            _imgPreview.Location = new Point(0, 16);
            _imgPreview.ManualUpdateRendererCache = true;
            _imgPreview.MarkerSize = 1;
            _imgPreview.MatrixRectPosition = new Point(0, 0);
            _imgPreview.MinimumZoomSize = new Size(15, 15);
            _imgPreview.Name = "_imgPreview";
            _imgPreview.Scale = 0;
            _imgPreview.ScrollStyle = ScrollStyle.NoScroll;
            _imgPreview.Size = new Size(384, 288);
            _imgPreview.SizeMode = ImageSizeMode.Zoom;
            _imgPreview.TabIndex = 37;
            //
            // _ctxImagePreview
            //
            _ctxImagePreview.Items.AddRange(new ToolStripItem[] { _mnuShowFrames });
            _ctxImagePreview.Name = "_ctxImagePreview";
            _ctxImagePreview.Size = new Size(173, 26);
            //
            // _mnuShowFrames
            //
            _mnuShowFrames.Checked = true;
            _mnuShowFrames.CheckState = CheckState.Checked;
            _mnuShowFrames.Name = "_mnuShowFrames";
            _mnuShowFrames.Size = new Size(172, 22);
            _mnuShowFrames.Text = "%_mnuShowFrames%";
            _mnuShowFrames.Click += _mnuShowFrames_Click;
            //
            // _txtMatrixSize
            //
            _txtMatrixSize.AutoSize = true;
            _txtMatrixSize.Location = new Point(62, 62);
            _txtMatrixSize.Name = "_txtMatrixSize";
            _txtMatrixSize.Size = new Size(78, 15);
            _txtMatrixSize.TabIndex = 0;
            _txtMatrixSize.Text = "%_txtMatrixSize%";
            //
            // panel1
            //
            panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel1.BackColor = SystemColors.Info;
            panel1.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(_imgPreview);
            panel1.Controls.Add(_radSource);
            panel1.Controls.Add(_radPreview);
            panel1.Location = new Point(3, 3);
            panel1.Name = "panel1";
            panel1.Size = new Size(386, 306);
            panel1.TabIndex = 38;
            //
            // _radSource
            //
            _radSource.AutoSize = true;
            _radSource.BackColor = SystemColors.Info;
            _radSource.ForeColor = SystemColors.InfoText;
            _radSource.Location = new Point(200, -1);
            _radSource.Name = "_radSource";
            _radSource.Size = new Size(155, 19);
            _radSource.TabIndex = 38;
            _radSource.Text = "%_radSource%";
            _radSource.UseVisualStyleBackColor = false;
            //
            // _radPreview
            //
            _radPreview.AutoSize = true;
            _radPreview.BackColor = SystemColors.Info;
            _radPreview.Checked = true;
            _radPreview.ForeColor = SystemColors.InfoText;
            _radPreview.Location = new Point(3, -1);
            _radPreview.Name = "_radPreview";
            _radPreview.Size = new Size(184, 19);
            _radPreview.TabIndex = 38;
            _radPreview.TabStop = true;
            _radPreview.Text = "%_radPreview%";
            _radPreview.UseVisualStyleBackColor = false;
            //
            // panel2
            //
            panel2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            panel2.BackColor = SystemColors.Window;
            panel2.BorderStyle = BorderStyle.FixedSingle;
            panel2.Controls.Add(label20);
            panel2.Controls.Add(_chkActive);
            panel2.Controls.Add(label31);
            panel2.Controls.Add(label30);
            panel2.Controls.Add(_txtSourceMatrixSize);
            panel2.Controls.Add(_txtMatrixSize);
            panel2.Location = new Point(395, 3);
            panel2.Name = "panel2";
            panel2.Size = new Size(180, 84);
            panel2.TabIndex = 39;
            //
            // label20
            //
            label20.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label20.BackColor = SystemColors.Info;
            label20.BorderStyle = BorderStyle.FixedSingle;
            label20.ForeColor = SystemColors.InfoText;
            label20.Location = new Point(-2, -1);
            label20.Name = "label20";
            label20.Size = new Size(181, 17);
            label20.TabIndex = 1;
            label20.Text = "%label20%";
            label20.TextAlign = ContentAlignment.MiddleLeft;
            //
            // label31
            //
            label31.AutoSize = true;
            label31.Location = new Point(3, 62);
            label31.Name = "label31";
            label31.Size = new Size(45, 15);
            label31.TabIndex = 0;
            label31.Text = "%label31%";
            //
            // label30
            //
            label30.AutoSize = true;
            label30.Location = new Point(3, 41);
            label30.Name = "label30";
            label30.Size = new Size(25, 15);
            label30.TabIndex = 0;
            label30.Text = "%label30%";
            //
            // _txtSourceMatrixSize
            //
            _txtSourceMatrixSize.AutoSize = true;
            _txtSourceMatrixSize.Location = new Point(62, 41);
            _txtSourceMatrixSize.Name = "_txtSourceMatrixSize";
            _txtSourceMatrixSize.Size = new Size(78, 15);
            _txtSourceMatrixSize.TabIndex = 0;
            _txtSourceMatrixSize.Text = "%_txtSourceMatrixSize%";
            //
            // panel3
            //
            panel3.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            panel3.BackColor = SystemColors.Window;
            panel3.BorderStyle = BorderStyle.FixedSingle;
            panel3.Controls.Add(_txtMashtabY);
            panel3.Controls.Add(label21);
            panel3.Controls.Add(_txtMashtabX);
            panel3.Controls.Add(label3);
            panel3.Controls.Add(label4);
            panel3.Location = new Point(395, 143);
            panel3.Name = "panel3";
            panel3.Size = new Size(180, 44);
            panel3.TabIndex = 39;
            //
            // label21
            //
            label21.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label21.BackColor = SystemColors.Info;
            label21.BorderStyle = BorderStyle.FixedSingle;
            label21.ForeColor = SystemColors.InfoText;
            label21.Location = new Point(-2, -1);
            label21.Name = "label21";
            label21.Size = new Size(181, 17);
            label21.TabIndex = 1;
            label21.Text = "%label21%";
            label21.TextAlign = ContentAlignment.MiddleLeft;
            //
            // panel4
            //
            panel4.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            panel4.BackColor = SystemColors.Window;
            panel4.BorderStyle = BorderStyle.FixedSingle;
            panel4.Controls.Add(_txtSkosY);
            panel4.Controls.Add(label22);
            panel4.Controls.Add(_txtSkosX);
            panel4.Controls.Add(label5);
            panel4.Controls.Add(label6);
            panel4.Location = new Point(395, 193);
            panel4.Name = "panel4";
            panel4.Size = new Size(180, 44);
            panel4.TabIndex = 39;
            //
            // label22
            //
            label22.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label22.BackColor = SystemColors.Info;
            label22.BorderStyle = BorderStyle.FixedSingle;
            label22.ForeColor = SystemColors.InfoText;
            label22.Location = new Point(-2, -1);
            label22.Name = "label22";
            label22.Size = new Size(181, 17);
            label22.TabIndex = 1;
            label22.Text = "%label22%";
            label22.TextAlign = ContentAlignment.MiddleLeft;
            //
            // panel5
            //
            panel5.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            panel5.BackColor = SystemColors.Window;
            panel5.BorderStyle = BorderStyle.FixedSingle;
            panel5.Controls.Add(_txtSdvigY);
            panel5.Controls.Add(label23);
            panel5.Controls.Add(_txtSdvigX);
            panel5.Controls.Add(label7);
            panel5.Controls.Add(label8);
            panel5.Location = new Point(395, 243);
            panel5.Name = "panel5";
            panel5.Size = new Size(180, 44);
            panel5.TabIndex = 39;
            //
            // label23
            //
            label23.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label23.BackColor = SystemColors.Info;
            label23.BorderStyle = BorderStyle.FixedSingle;
            label23.ForeColor = SystemColors.InfoText;
            label23.Location = new Point(-2, -1);
            label23.Name = "label23";
            label23.Size = new Size(181, 17);
            label23.TabIndex = 1;
            label23.Text = "%label23%";
            label23.TextAlign = ContentAlignment.MiddleLeft;
            //
            // panel6
            //
            panel6.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            panel6.BackColor = SystemColors.Window;
            panel6.BorderStyle = BorderStyle.FixedSingle;
            panel6.Controls.Add(_txtK2);
            panel6.Controls.Add(label24);
            panel6.Controls.Add(_txtK1);
            panel6.Controls.Add(label9);
            panel6.Controls.Add(label10);
            panel6.Location = new Point(395, 293);
            panel6.Name = "panel6";
            panel6.Size = new Size(180, 44);
            panel6.TabIndex = 39;
            //
            // label24
            //
            label24.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label24.BackColor = SystemColors.Info;
            label24.BorderStyle = BorderStyle.FixedSingle;
            label24.ForeColor = SystemColors.InfoText;
            label24.Location = new Point(-2, -1);
            label24.Name = "label24";
            label24.Size = new Size(181, 17);
            label24.TabIndex = 1;
            label24.Text = "%label24%";
            label24.TextAlign = ContentAlignment.MiddleLeft;
            //
            // panel7
            //
            panel7.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            panel7.BackColor = SystemColors.Window;
            panel7.BorderStyle = BorderStyle.FixedSingle;
            panel7.Controls.Add(_txtCenterY);
            panel7.Controls.Add(_txtCenterX);
            panel7.Controls.Add(label25);
            panel7.Controls.Add(label11);
            panel7.Controls.Add(label12);
            panel7.Location = new Point(395, 343);
            panel7.Name = "panel7";
            panel7.Size = new Size(180, 44);
            panel7.TabIndex = 39;
            //
            // label25
            //
            label25.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label25.BackColor = SystemColors.Info;
            label25.BorderStyle = BorderStyle.FixedSingle;
            label25.ForeColor = SystemColors.InfoText;
            label25.Location = new Point(-2, -1);
            label25.Name = "label25";
            label25.Size = new Size(181, 17);
            label25.TabIndex = 1;
            label25.Text = "%label25%";
            label25.TextAlign = ContentAlignment.MiddleLeft;
            //
            // panel8
            //
            panel8.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            panel8.BackColor = SystemColors.Window;
            panel8.BorderStyle = BorderStyle.FixedSingle;
            panel8.Controls.Add(label26);
            panel8.Controls.Add(_txtAngle);
            panel8.Controls.Add(label2);
            panel8.Controls.Add(label1);
            panel8.Location = new Point(395, 93);
            panel8.Name = "panel8";
            panel8.Size = new Size(180, 44);
            panel8.TabIndex = 39;
            //
            // label26
            //
            label26.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label26.BackColor = SystemColors.Info;
            label26.BorderStyle = BorderStyle.FixedSingle;
            label26.ForeColor = SystemColors.InfoText;
            label26.Location = new Point(-2, -1);
            label26.Name = "label26";
            label26.Size = new Size(181, 17);
            label26.TabIndex = 1;
            label26.Text = "%label26%";
            label26.TextAlign = ContentAlignment.MiddleLeft;
            //
            // panel9
            //
            panel9.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel9.BackColor = SystemColors.Window;
            panel9.BorderStyle = BorderStyle.FixedSingle;
            panel9.Controls.Add(_txtResizeHeight);
            panel9.Controls.Add(_txtResizeWidth);
            panel9.Controls.Add(_chkResize);
            panel9.Controls.Add(label13);
            panel9.Controls.Add(label27);
            panel9.Controls.Add(label14);
            panel9.Location = new Point(0, 0);
            panel9.Margin = new Padding(0, 0, 3, 0);
            panel9.Name = "panel9";
            panel9.Size = new Size(151, 72);
            panel9.TabIndex = 39;
            //
            // label27
            //
            label27.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label27.BackColor = SystemColors.Info;
            label27.BorderStyle = BorderStyle.FixedSingle;
            label27.ForeColor = SystemColors.InfoText;
            label27.Location = new Point(-2, -1);
            label27.Name = "label27";
            label27.Size = new Size(152, 17);
            label27.TabIndex = 1;
            label27.Text = "%label27%";
            label27.TextAlign = ContentAlignment.MiddleLeft;
            //
            // panel11
            //
            panel11.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panel11.BackColor = SystemColors.Window;
            panel11.BorderStyle = BorderStyle.FixedSingle;
            panel11.Controls.Add(_txtCutTop);
            panel11.Controls.Add(label29);
            panel11.Controls.Add(_txtCutBottom);
            panel11.Controls.Add(_txtCutLeft);
            panel11.Controls.Add(label17);
            panel11.Controls.Add(label16);
            panel11.Controls.Add(label18);
            panel11.Controls.Add(label15);
            panel11.Controls.Add(_txtCutRight);
            panel11.Location = new Point(157, 0);
            panel11.Margin = new Padding(3, 0, 0, 0);
            panel11.Name = "panel11";
            panel11.Size = new Size(229, 72);
            panel11.TabIndex = 39;
            //
            // label29
            //
            label29.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label29.BackColor = SystemColors.Info;
            label29.BorderStyle = BorderStyle.FixedSingle;
            label29.ForeColor = SystemColors.InfoText;
            label29.Location = new Point(-2, -1);
            label29.Name = "label29";
            label29.Size = new Size(230, 17);
            label29.TabIndex = 1;
            label29.Text = "%label29%";
            label29.TextAlign = ContentAlignment.MiddleLeft;
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
            tableLayoutPanel1.Controls.Add(panel9, 0, 0);
            tableLayoutPanel1.Controls.Add(panel11, 1, 0);
            tableLayoutPanel1.Location = new Point(3, 315);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(386, 72);
            tableLayoutPanel1.TabIndex = 40;
            //
            // CorrectDistortionSetupControl
            //
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(panel8);
            Controls.Add(panel7);
            Controls.Add(panel6);
            Controls.Add(panel5);
            Controls.Add(panel4);
            Controls.Add(panel3);
            Controls.Add(panel2);
            Controls.Add(panel1);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            MinimumSize = new Size(578, 391);
            Name = "CorrectDistortionSetupControl";
            Text = "%CorrectDistortionSetupControlText%";
            Size = new Size(578, 391);
            ((ISupportInitialize)_txtCenterY).EndInit();
            ((ISupportInitialize)_txtCenterX).EndInit();
            ((ISupportInitialize)_txtK2).EndInit();
            ((ISupportInitialize)_txtK1).EndInit();
            ((ISupportInitialize)_txtSdvigY).EndInit();
            ((ISupportInitialize)_txtSdvigX).EndInit();
            ((ISupportInitialize)_txtSkosY).EndInit();
            ((ISupportInitialize)_txtSkosX).EndInit();
            ((ISupportInitialize)_txtMashtabY).EndInit();
            ((ISupportInitialize)_txtMashtabX).EndInit();
            ((ISupportInitialize)_txtResizeHeight).EndInit();
            ((ISupportInitialize)_txtResizeWidth).EndInit();
            ((ISupportInitialize)_txtCutTop).EndInit();
            ((ISupportInitialize)_txtCutBottom).EndInit();
            ((ISupportInitialize)_txtCutRight).EndInit();
            ((ISupportInitialize)_txtCutLeft).EndInit();
            ((ISupportInitialize)_txtAngle).EndInit();
            _ctxImagePreview.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            panel3.ResumeLayout(false);
            panel3.PerformLayout();
            panel4.ResumeLayout(false);
            panel4.PerformLayout();
            panel5.ResumeLayout(false);
            panel5.PerformLayout();
            panel6.ResumeLayout(false);
            panel6.PerformLayout();
            panel7.ResumeLayout(false);
            panel7.PerformLayout();
            panel8.ResumeLayout(false);
            panel8.PerformLayout();
            panel9.ResumeLayout(false);
            panel9.PerformLayout();
            panel11.ResumeLayout(false);
            panel11.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Owns _ctxImagePreview and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        private NumericUpDown _txtAngle;
        private NumericUpDown _txtCenterY;
        private NumericUpDown _txtCenterX;
        private NumericUpDown _txtK2;
        private NumericUpDown _txtK1;
        private NumericUpDown _txtSdvigY;
        private NumericUpDown _txtSdvigX;
        private NumericUpDown _txtSkosY;
        private NumericUpDown _txtSkosX;
        private NumericUpDown _txtMashtabY;
        private NumericUpDown _txtMashtabX;
        private CheckBox _chkActive;
        /// <summary>
        /// Shows either _matrix or _transformedMatrix, as UpdateImage chooses. Its size, 384x288,
        /// sets where the constructor places the frame.
        /// </summary>
        private ScrollImage _imgPreview;
        private NumericUpDown _txtResizeHeight;
        private NumericUpDown _txtResizeWidth;
        private NumericUpDown _txtCutTop;
        private NumericUpDown _txtCutBottom;
        private NumericUpDown _txtCutRight;
        private NumericUpDown _txtCutLeft;
        /// <summary>
        /// Shows the output size as "WxH", or the source size when no transformed image is shown.
        /// </summary>
        private Label _txtMatrixSize;
        private CheckBox _chkResize;
        private Panel panel1;
        private Panel panel2;
        private Label label20;
        private Panel panel3;
        private Label label21;
        private Panel panel4;
        private Label label22;
        private Panel panel5;
        private Label label23;
        private Panel panel6;
        private Label label24;
        private Panel panel7;
        private Label label25;
        private Panel panel8;
        private Label label26;
        private Panel panel9;
        private Label label27;
        private Panel panel11;
        private Label label29;
        private Label label31;
        private Label label30;
        /// <summary>
        /// Shows the size of the source matrix as "WxH".
        /// </summary>
        private Label _txtSourceMatrixSize;
        private TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Checked by default, so the transformed image is shown first. _radSource selects the
        /// untransformed source.
        /// </summary>
        private RadioButton _radPreview;
        private RadioButton _radSource;
        private ContextMenuStrip _ctxImagePreview;
        private ToolStripMenuItem _mnuShowFrames;
    }
}
