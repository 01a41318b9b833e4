/*
 * Lets the user edit linear contrast settings on a preview copy of an algorithm while showing the
 * source frame, the processed frame and a histogram. InternalUpdateControl copies the
 * configuration of the algorithm passed in into PreviewAlgorithm and loads the fields. Edits go
 * through ValueChanged into the shared _configuration and then into PreviewAlgorithm.
 * InternalApply copies them back. While the control is shown and video is not stopped, the source
 * fills _matrix and its MatrixUpdated event calls UpdateImage, which marshals UI work with
 * BeginInvoke when needed. PreviewAlgorithm doubles as the lock between editing and processing.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Video;
using Dalledor.Verify;
using Color = System.Drawing.Color;

namespace Dalledor.IPL
{
    /// <summary>
    /// Линейная контрастность
    /// </summary>
    public partial class LinearContrastSetupControl : CommonSetupControl
    {
        /// <summary>
        /// Инстанция журнала
        /// </summary>
        private static readonly ILog Log = LogManager.GetLog(MethodBase.GetCurrentMethod().DeclaringType);

        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(typeof(LinearContrastSetupControl).Name);

        /// <summary>
        /// Working copy that the fields edit; the algorithm passed to the constructor changes only
        /// in InternalApply.
        /// </summary>
        public LinearContrastAlg PreviewAlgorithm { get; } = new LinearContrastAlg();

        /// <summary>
        /// alg must not be null, but source may be; without a source both matrices stay null, so
        /// UpdateImage returns at once.
        /// </summary>
        public LinearContrastSetupControl(LinearContrastAlg alg, IImageProvider source)
        {
            Argument.IsNotNull(alg, nameof(alg));

            _alg = alg;
            _source = source;

            InitializeComponent();
            Localize();

            if(source != null)
            {
                // Two separate matrices are kept: _matrix receives frames and _transformedMatrix
                // receives the processed result, so both views can be drawn.
                if (source.MatrixSupported(typeof(ColorMatrix)))
                {
                    _matrix = CreateMatrix(_source);
                    _transformedMatrix = CreateMatrix(_source);
                }
                else
                {
                    _matrix = new Dalledor.Imaging.Matrix();
                    _transformedMatrix = new Dalledor.Imaging.Matrix();
                }
            }

            _resImage.Matrix = _transformedMatrix;
            _baseImage.Matrix = _matrix;
            // One reused configuration object that ValueChanged and InternalSetDefaults overwrite
            // and assign to PreviewAlgorithm.
            _configuration=new LinearContrastAlgConfiguration();
        }

        /// <summary>
        /// выполняет локализацию элементов управления окна установки
        /// </summary>
        private void Localize()
        {
            this.Localize(LocalizationScope);

            // Each tooltip key is the scope followed by a per-control suffix.
            toolTip1.SetLocalizedToolTip(_numXn, LocalizationScope + "numXnTip");
            toolTip1.SetLocalizedToolTip(label3,LocalizationScope + "label3Tip");
            toolTip1.SetLocalizedToolTip(_numX0, LocalizationScope + "numX0Tip");
            toolTip1.SetLocalizedToolTip(label2,LocalizationScope + "label2Tip");
            toolTip1.SetLocalizedToolTip(_numK2,LocalizationScope + "numK2Tip");
            toolTip1.SetLocalizedToolTip(label1, LocalizationScope + "label1Tip");
            toolTip1.SetLocalizedToolTip(_numK1, LocalizationScope + "numK1Tip");
            toolTip1.SetLocalizedToolTip(label30, LocalizationScope + "label30Tip");
        }

        /// <summary>
        /// Returns the provider's preferred matrix as is if it is already a Matrix or ColorMatrix.
        /// Otherwise it allocates a ColorMatrix, or failing that a Matrix, of the same size. If
        /// neither is supported it throws a localized ArgumentException.
        /// </summary>
        private static IImageMatrix CreateMatrix(IImageProvider provider)
        {
            var original = provider.CreatePreferredMatrix();
            if(original is Dalledor.Imaging.Matrix || original is ColorMatrix)
            {
                return original;
            }

            if(provider.MatrixSupported<ColorMatrix>())
            {
                return new ColorMatrix(original.Width, original.Height);
            }

            if(provider.MatrixSupported<Dalledor.Imaging.Matrix>())
            {
                return new Dalledor.Imaging.Matrix(original.Width, original.Height);
            }

            throw new ArgumentException(Locale.Current.GetString(LocalizationScope.GetFullStringId(nameof(ArgumentException))), nameof(provider));
        }

        /// <summary>
        /// Attaching makes frames land in _matrix; this is skipped when video is stopped because
        /// the checkbox handler has already detached.
        /// </summary>
        protected override void InternalControlShow()
        {
            if(_source != null && !_chlStopVideo.Checked)
            {
                _source.AttachMatrix(_matrix);
                _source.MatrixUpdated += OnPreviewMatrixUpdated;
            }
        }

        /// <summary>
        /// Mirrors InternalControlShow: it detaches only when the stop-video box has not already
        /// done so.
        /// </summary>
        protected override void InternalControlHide()
        {
            if(_source != null)
            {
                if(!_chlStopVideo.Checked)
                {
                    _source.DetachMatrix(_matrix);
                    _source.MatrixUpdated -= OnPreviewMatrixUpdated;
                }
            }
        }

        /// <summary>
        /// The target receives a clone rather than the source's configuration reference.
        /// </summary>
        private static void CopyTo(LinearContrastAlg source, LinearContrastAlg target)
        {
            target.Configuration=source.Configuration.Clone();
        }

        /// <summary>
        /// Reloads the preview from the real algorithm, discarding unapplied edits.
        /// </summary>
        protected override void InternalUpdateControl()
        {
            CopyTo(_alg, PreviewAlgorithm);

            UpdatePreview();
        }

        protected override bool InternalApply()
        {
            CopyTo(PreviewAlgorithm, _alg);

            return true;
        }

        public override bool SupportsSetDefaults
        {
            get { return true; }
        }

        /// <summary>
        /// Resets the shared configuration, shows it, and marks the control modified.
        /// </summary>
        protected override void InternalSetDefaults()
        {
            _configuration.SetDefaults();
            PreviewAlgorithm.Configuration=_configuration;

            UpdatePreview();
            Modify();
        }

        /// <summary>
        /// _updating makes the ValueChanged calls fired by these assignments return early. K1 and
        /// K2 are shown as percentages, so K1 = 0.25 is displayed as 25.
        /// </summary>
        private void UpdatePreview()
        {
            _updating = true;

            _chkActive.Checked = PreviewAlgorithm.Configuration.IsActive;
            EnableAll(_chkActive.Checked);

            _numK1.Value=(decimal) (PreviewAlgorithm.Configuration.K1 *100.0);
            _numK2.Value=(decimal) (PreviewAlgorithm.Configuration.K2 *100.0);
            _numX0.Value = PreviewAlgorithm.Configuration.X0;
            _numXn.Value = PreviewAlgorithm.Configuration.Xn;

            _updating = false;

            UpdateImage();
        }

        /// <summary>
        /// Draws one black vertical bar per bin at x = i, scaled by imHist[i]*h/max. Incrementing
        /// max avoids dividing by zero on an empty histogram. For example, with h = 73 and max 99
        /// raised to 100, a bin of 50 gives a bar of 3650/100 = 36 pixels. Red 10-pixel markers
        /// show x0 and xn.
        /// </summary>
        private static void DrawHist(Graphics gx, Int32 w, Int32 h, Int32 max, int[] imHist, int x0, int xn)
        {
            gx.Clear(Color.White);

            max++;

            for (var i = 0; i < imHist.Length; i++ )
                gx.DrawLine(Pens.Black, i, h, i, h - imHist[i]*h/max);

            gx.DrawLine(Pens.Red, x0, h, x0, h - 10);

            gx.DrawLine(Pens.Red, xn, h, xn, h - 10);
        }

        /// <summary>
        /// The numeric fields are usable only while the algorithm is active.
        /// </summary>
        private void EnableAll(Boolean value)
        {
            _numK1.Enabled=value;
            _numK2.Enabled=value;
            _numX0.Enabled=value;
            _numXn.Enabled=value;
        }

        #region Event Handlers

        /// <summary>
        /// Shared by the checkbox and by the numeric fields' value and key events; it does nothing
        /// while UpdatePreview is loading the fields.
        /// </summary>
        private void ValueChanged(object sender, EventArgs e)
        {
            if(_updating)
                return;

            try
            {
                // The lock keeps UpdateImage from running ProcessHist while the configuration is
                // half rewritten. Percentages are turned back into fractions, for example 25
                // becomes 0.25. X0 and Xn fit a byte because their fields are capped at 255.
                lock (PreviewAlgorithm)
                {
                    _configuration.IsActive=_chkActive.Checked;
                    _configuration.K1 =(Double) _numK1.Value/100.0;
                    _configuration.K2 =(Double) _numK2.Value/100.0;
                    _configuration.X0 = Convert.ToByte(_numX0.Value);
                    _configuration.Xn = Convert.ToByte(_numXn.Value);
                    PreviewAlgorithm.Configuration=_configuration;
                    
                    EnableAll(_chkActive.Checked);
                }

                UpdateImage();
            }
            catch (Exception ex)
            {
                Log.Warn(Locale.Current.GetString(LocalizationScope.GetFullStringId("ValueChangedLogWarn")), ex);
            }

            // Runs even when the update above failed and was only logged.
            Modify();
        }

        /// <summary>
        /// Called by the source for each new frame, possibly off the UI thread.
        /// </summary>
        private void OnPreviewMatrixUpdated(object sender, MatrixUpdatedEventArgs args)
        {
            UpdateImage();
        }

        /// <summary>
        /// ProcessHist reads _matrix, writes _transformedMatrix and returns the histogram. On a
        /// non-critical failure hist stays null and the result view falls back to the unprocessed
        /// _matrix. Each of the three UI updates below is posted with BeginInvoke from other
        /// threads and otherwise runs directly.
        /// </summary>
        private void UpdateImage()
        {
            if(_matrix == null)
                return;

            int[] hist = null;

            try
            {
                lock (PreviewAlgorithm)
                {
                    hist = PreviewAlgorithm.ProcessHist(_matrix, _transformedMatrix);
                }
            }
            catch (Exception ex) when(!ex.IsCritical())
            {
                Log.Warn("ProcessHist () fail.", ex);
            }

            var invoker = new MethodInvoker(()=>
            {
                _baseImage.InvalidateCache();
            });

            if (_baseImage.InvokeRequired)
                _baseImage.BeginInvoke(invoker);
            else
                invoker();

            invoker = new MethodInvoker(()=>
            {
                _resImage.Matrix = hist != null ? _transformedMatrix : _matrix;
                _resImage.InvalidateCache();
            });

            if (_resImage.InvokeRequired)
               _resImage.BeginInvoke(invoker);
            else
                invoker();

            invoker = new MethodInvoker(()=>
            {
                if (hist != null)
                {
                    var bitmap = new Bitmap(_histImage.Width, _histImage.Height);
                    using (var g = Graphics.FromImage(bitmap))
                    {
                        // The histogram is drawn into a new bitmap sized to the picture box, with
                        // X0 and Xn read when the delegate runs.
                        DrawHist(g, 255, _histImage.Height, hist.Max(), hist, PreviewAlgorithm.Configuration.X0, PreviewAlgorithm.Configuration.Xn);
                    }
                    _histImage.Image = bitmap;
                    _histImage.Invalidate();
                }
            });

            if (_histImage.InvokeRequired)
                _histImage.BeginInvoke(invoker);
            else
                invoker();
        }

        /// <summary>
        /// Key events re-read the fields through ValueChanged.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            ValueChanged(sender, e);
        }

        /// <summary>
        /// Splits the width into two image boxes. For example, a width of 578 gives 289 - 7 = 282
        /// each, the right box at Left 291, and a height of 391 - 104 = 287, matching the designer
        /// layout.
        /// </summary>
        private void LinearContrastSetupControl_Resize(object sender, EventArgs e)
        {
            var w = Width/2;
            w = w - 7;
            _grBoxBaseImage.Width = w;
            _grBoxResImage.Width = w;
            _grBoxResImage.Left = w + 9;
            _grBoxBaseImage.Height = _grBoxResImage.Height = Height - 104;
        }

        private void OnKeyPress(object sender, KeyPressEventArgs e)
        {
            ValueChanged(sender, e);
        }

        #endregion Event Handlers

        /// <summary>
        /// Stopping detaches _matrix and unsubscribes, so both views keep the last frame;
        /// unchecking resumes the feed.
        /// </summary>
        private void _chlStopVideo_CheckedChanged(object sender, EventArgs e)
        {
            if (_source == null)
                return;

            if (_chlStopVideo.Checked)
            {
                _source.DetachMatrix(_matrix);
                _source.MatrixUpdated -= OnPreviewMatrixUpdated;
            }
            else
            {
                _source.AttachMatrix(_matrix);
                _source.MatrixUpdated += OnPreviewMatrixUpdated;
            }
        }
    }
}
