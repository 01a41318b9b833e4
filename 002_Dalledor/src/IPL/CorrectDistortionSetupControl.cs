/*
 * A setup control that edits a private clone of the distortion algorithm's configuration and shows
 * the effect live on a preview image, writing the clone back to the algorithm only on apply. The
 * designer-wired ValueChanged, OnKeyDown and checkbox handlers copy the control values into the
 * clone under a lock on PreviewAlgorithm, then UpdateImage runs PreviewAlgorithm on the source
 * matrix into a second matrix. Provider frames arrive through MatrixUpdated, which is subscribed
 * only while the control is shown, and they also call UpdateImage. The _updating flag mutes the
 * handlers while UpdatePreview pushes configuration values into the controls.
 */
namespace Dalledor.IPL {
    using System;
    using System.Windows.Forms;
    using Diagnostics.Logs;
    using Localization;
    using Localization.WinForms;
using Dalledor.Imaging;
using Dalledor.IPL.Settings;
    using Dalledor.Setup;
using Dalledor.Video;

public partial class CorrectDistortionSetupControl : CommonSetupControl {

		#region Static members

		private static readonly ILog Log = LogManager.GetCurrentClassLog();
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(typeof(CorrectDistortionSetupControl).Name);

		#endregion

		#region Fields

		/// <summary>
		/// The live algorithm: read only in InternalUpdateControl and replaced only in
		/// InternalApply.
		/// </summary>
		private readonly CorrectDistortionAlg _alg;
		private Dalledor.Video.IImageProvider _source;
		/// <summary>
		/// Receives provider frames while shown; recreated together with _transformedMatrix
		/// whenever the provider changes.
		/// </summary>
		private Dalledor.Imaging.IImageMatrix _matrix;
		/// <summary>
		/// Output of PreviewAlgorithm.Process; shown instead of _matrix only when processing
		/// succeeds and the preview radio button is selected.
		/// </summary>
		private Dalledor.Imaging.IImageMatrix _transformedMatrix;
		/// <summary>
		/// Set while UpdatePreview writes controls, so their change events do not copy half-updated
		/// values back into _configuration.
		/// </summary>
		private bool _updating;
		/// <summary>
		/// The same instance PreviewAlgorithm uses, so edits here change the next preview directly;
		/// every write happens under lock (PreviewAlgorithm).
		/// </summary>
		private CorrectDistortionAlgConfiguration _configuration;
		private bool _isShown;

		#endregion

		#region Properties

		public Image Image {
			get { return _image; }
		}

		/// <summary>
		/// Also the lock object that serialises configuration edits against Process calls.
		/// </summary>
		public CorrectDistortionAlg PreviewAlgorithm { get; } = new CorrectDistortionAlg();

		/// <summary>
		/// Assigning the same provider does nothing; otherwise the old one is detached before the
		/// new one is attached, so matrices always match the current provider.
		/// </summary>
		private Dalledor.Video.IImageProvider ImageProvider {
			get { return _source; }
			set {
				if (!ReferenceEquals(_source, value)) {
					if (_source != null) {
						DetachFromImageProvider(_source);
					}
					_source = value;
					if (_source != null) {
						AttachToImageProvider(_source);
					}
				}
			}
		}

		private bool IsShown {
			get {
				return _isShown;
			}
			set {
				// Acting only on a real change keeps MatrixUpdated from being subscribed twice or
				// removed when never added.
				if (_isShown != value) {
					_isShown = value;
					if (value) {
						if (ImageProvider != null) {
							ImageProvider.AttachMatrix(_matrix);
							ImageProvider.MatrixUpdated += OnPreviewMatrixUpdated;
						}
					}
					else if (ImageProvider != null) {
						ImageProvider.MatrixUpdated -= OnPreviewMatrixUpdated;
						ImageProvider.DetachMatrix(_matrix);
					}
				}
			}
		}

		#endregion

		#region Construction

		public CorrectDistortionSetupControl(CorrectDistortionAlg alg, Dalledor.Video.IImageProvider source) {
			Dalledor.Verify.Argument.IsNotNull(alg, nameof(alg));
			_alg = alg;
			SuspendModify();
			// _configuration is still null here, so ValueChanged events raised by the designer's
			// initial values return early.
			InitializeComponent();
			this.Localize(LocalizationScope);
			// A clone, so edits leave _alg untouched until InternalApply.
			_configuration = alg.Configuration.Clone();
			PreviewAlgorithm.Configuration = _configuration;
			// A null source is accepted; the matrices stay null and UpdateImage returns at once.
			ImageProvider = source;
			_txtSourceMatrixSize.Text = string.Empty;
			_txtMatrixSize.Text = string.Empty;
			ResumeModify();
		}

		private void DetachFromImageProvider(Dalledor.Video.IImageProvider imageProvider) {
			if (IsShown) {
				imageProvider.MatrixUpdated -= OnPreviewMatrixUpdated;
				imageProvider.DetachMatrix(_matrix);
			}
			_matrix = null;
			_transformedMatrix = null;
		}

		private void AttachToImageProvider(Dalledor.Video.IImageProvider imageProvider) {
			_matrix = CreateCompatibleMatrix(imageProvider);
			_transformedMatrix = CreateCompatibleMatrix(imageProvider);
			if (IsShown) {
				imageProvider.AttachMatrix(_matrix);
				imageProvider.MatrixUpdated += OnPreviewMatrixUpdated;
			}
		}

		/// <summary>
		/// Uses the provider's preferred matrix if it is a Matrix or ColorMatrix; otherwise builds
		/// one of its size, preferring ColorMatrix, e.g. a 640x480 matrix of another type with
		/// ColorMatrix supported gives new ColorMatrix(640, 480). Throws if neither type is
		/// supported.
		/// </summary>
		private static Dalledor.Imaging.IImageMatrix CreateCompatibleMatrix(Dalledor.Video.IImageProvider provider) {
			IImageMatrix preferredMatrix = provider.CreatePreferredMatrix();
			if (preferredMatrix is Dalledor.Imaging.Matrix || preferredMatrix is ColorMatrix) {
				return preferredMatrix;
			}
			if (provider.MatrixSupported<ColorMatrix>()) {
				return new ColorMatrix(preferredMatrix.Width, preferredMatrix.Height);
			}
			if (provider.MatrixSupported<Dalledor.Imaging.Matrix>()) {
				return new Dalledor.Imaging.Matrix(preferredMatrix.Width, preferredMatrix.Height);
			}
			throw new ArgumentException(LocalizationScope.GetString("ArgumentException"), nameof(provider));
		}

		#endregion

		/// <summary>
		/// If a control throws ArgumentOutOfRangeException, the warning is logged and the controls
		/// after it keep their old values. _updating is cleared before the refresh calls that
		/// follow.
		/// </summary>
		private void UpdatePreview(CorrectDistortionAlgConfiguration configuration) {
			_updating = true;
			try {
				_chkActive.Checked = configuration.IsActive;
				EnableAll(_chkActive.Checked);
				// Clamp keeps Value inside the control's range, e.g. ShearY 1500 shows as 1000 on
				// this control.
				_txtSkosY.Value = Clamp(_txtSkosY, (decimal) configuration.ShearY);
				_txtSkosX.Value = Clamp(_txtSkosX, (decimal) configuration.ShearX);
				_txtSdvigY.Value = Clamp(_txtSdvigY, configuration.OffsetY);
				_txtSdvigX.Value = Clamp(_txtSdvigX, configuration.OffsetX);
				_txtMagnifyY.Value = Clamp(_txtMagnifyY, (decimal) configuration.ScaleY);
				_txtMagnifyX.Value = Clamp(_txtMagnifyX, (decimal) configuration.ScaleX);
				_txtK1.Value = Clamp(_txtK1, (decimal) configuration.K1);
				_txtK2.Value = Clamp(_txtK2, (decimal) configuration.K2);
				_txtAngle.Value = Clamp(_txtAngle, (decimal) configuration.Angle);
				_txtCenterX.Value = Clamp(_txtCenterX, configuration.CenterX);
				_txtCenterY.Value = Clamp(_txtCenterY, configuration.CenterY);
				_txtResizeHeight.Value = Clamp(_txtResizeHeight, configuration.ResizeHeight);
				_txtResizeWidth.Value = Clamp(_txtResizeWidth, configuration.ResizeWidth);
				_txtCutTop.Value = Clamp(_txtCutTop, configuration.CutTop);
				_txtCutLeft.Value = Clamp(_txtCutLeft, configuration.CutLeft);
				_txtCutRight.Value = Clamp(_txtCutRight, configuration.CutRight);
				_txtCutBottom.Value = Clamp(_txtCutBottom, configuration.CutBottom);
				_chkResize.Checked = configuration.NeedResize;
			}
			catch (ArgumentOutOfRangeException ex) {
				Log.Warn(ex.Message, ex);
			}
			_updating = false;
			UpdateImage();
			// EnableAll just enabled both resize fields whatever _chkResize says. This call
			// restores their state and copies the controls back into the configuration.
			_Resize_CheckedChanged(null, null);
		}

		/// <summary>
		/// Example: _txtMagnifyY has Minimum 0.01 and the NumericUpDown default Maximum of 100, so
		/// 0 becomes 0.01 and 250 becomes 100.
		/// </summary>
		private static decimal Clamp(NumericUpDown control, decimal value) {
			return Math.Max(control.Minimum, Math.Min(control.Maximum, value));
		}

		protected override void InternalControlShow() {
			IsShown = true;
		}

		protected override void InternalControlHide() {
			IsShown = false;
		}

		protected override void InternalUpdateControl() {
			// Recloning drops any edits made here that were not applied.
			_configuration = _alg.Configuration.Clone();
			lock (PreviewAlgorithm) {
				PreviewAlgorithm.Configuration = _configuration;
			}
			UpdatePreview(_configuration);
		}

		protected override bool InternalApply() {
			// Stores a clone so later edits in this control do not reach _alg until the next
			// apply.
			_alg.Configuration = _configuration.Clone();
			return true;
		}

		public override bool SupportsSetDefaults {
			get { return true; }
		}

		protected override void InternalSetDefaults() {
			lock (PreviewAlgorithm) {
				// Resets the shared instance in place, so PreviewAlgorithm sees the defaults
				// without being reassigned.
				_configuration.SetDefaults();
			}
			UpdatePreview(_configuration);
			this.Modify();
		}

		private void EnableAll(bool value) {
			_txtSkosY.Enabled = value;
			_txtSkosX.Enabled = value;
			_txtSdvigX.Enabled = value;
			_txtSdvigY.Enabled = value;
			_txtMagnifyX.Enabled = value;
			_txtMagnifyY.Enabled = value;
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

		void _chkActive_CheckedChanged(object sender, EventArgs e) {
			if (_updating) {
				return;
			}
			lock (PreviewAlgorithm) {
				_configuration.IsActive = this._chkActive.Checked;
			}
			EnableAll(_chkActive.Checked);
			this.Modify();
		}

		/// <summary>
		/// Copies every control, not just the sender, so any single event leaves the whole
		/// configuration in step with the form. The int casts truncate, and the controls they read
		/// have no decimal places.
		/// </summary>
		void ValueChanged(object sender, EventArgs e) {
			if (_updating) {
				return;
			}
			if (_configuration == null) {
				return;
			}
			try {
				lock (PreviewAlgorithm) {
					_configuration.ShearY = (double) _txtSkosY.Value;
					_configuration.ShearX = (double) _txtSkosX.Value;
					_configuration.OffsetY = (int) _txtSdvigY.Value;
					_configuration.OffsetX = (int) _txtSdvigX.Value;
					_configuration.ScaleY = (double) _txtMagnifyY.Value;
					_configuration.ScaleX = (double) _txtMagnifyX.Value;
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
			catch (Exception ex) when (!ex.IsCritical()) {
				Log.Warn(LocalizationScope.GetString("ValueChangedLogWarn"), ex);
			}
			this.Modify();
		}

		/// <summary>
		/// May be raised off the UI thread; UpdateImage marshals its UI work.
		/// </summary>
		private void OnPreviewMatrixUpdated(object sender, MatrixUpdatedEventArgs args) {
			UpdateImage();
		}

		private void UpdateImage() {
			if (_matrix == null || _matrix.IsEmpty) {
				return;
			}
			if (_transformedMatrix == null) {
				return;
			}
			bool success = false;
			// The source size is the fallback if Process throws before the sizes below are set.
			int imageWidth = _matrix.Width;
			int imageHeight = _matrix.Height;
			try {
				lock (PreviewAlgorithm) {
					success = PreviewAlgorithm.Process(_matrix, _transformedMatrix);
					if (success) {
						imageWidth = _transformedMatrix.Width;
						imageHeight = _transformedMatrix.Height;
					}
					else {
						imageWidth = _matrix.Width;
						imageHeight = _matrix.Height;
					}
				}
			}
			catch (Exception ex) when (!ex.IsCritical()) {
				Log.Warn(LocalizationScope.GetString("UpdateImageLogWarn"), ex);
			}
			var preferOriginal = _radSource.Checked;
			// Example: Process returns true but _radSource is checked, so the untransformed
			// _matrix is shown.
			var matrix = !success || preferOriginal ? _matrix : _transformedMatrix;
			if (_image.InvokeRequired) {
				// BeginInvoke queues the update asynchronously; matrix and the sizes are captured
				// locals, but _matrix is read when the delegate runs.
				_image.BeginInvoke(
					new MethodInvoker(() => {
						_image.Matrix = matrix;
						_image.InvalidateCache();
						_txtSourceMatrixSize.Text = $"{_matrix.Width}x{_matrix.Height}";
						_txtMatrixSize.Text = $"{imageWidth}x{imageHeight}";
					}));
			}
			else {
				_image.Matrix = matrix;
				_image.InvalidateCache();
				_txtSourceMatrixSize.Text = $"{_matrix.Width}x{_matrix.Height}";
				_txtMatrixSize.Text = $"{imageWidth}x{imageHeight}";
			}
		}

		/// <summary>
		/// Called with null sender and args from UpdatePreview; ValueChanged ignores both.
		/// </summary>
		private void _Resize_CheckedChanged(object sender, EventArgs e) {
			ValueChanged(sender, e);
			if (_chkResize.Checked) {
				_txtResizeHeight.Enabled = true;
				_txtResizeWidth.Enabled = true;
			}
			else {
				_txtResizeHeight.Enabled = false;
				_txtResizeWidth.Enabled = false;
			}
		}

		/// <summary>
		/// Each key press re-reads all controls and refreshes the preview.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e) {
			ValueChanged(sender, e);
		}
	}
}
