/*
 * Lets the user set the minimum and maximum motion coefficient thresholds and the detection
 * method, and shows a live detection graph. The constructor builds a separate realtime
 * CompositeConfiguration from the process unit's current parameters, creates a preview algorithm
 * from it, and subscribes OnFrameReceived to the channel's transformed stream. When a
 * video-processing method is selected, each frame is converted into the shared matrix, run through
 * the algorithm, and the graph is redrawn on the UI thread. Track bar and numeric box edits keep
 * each other in step under the _updating guard, push a parameter snapshot into the realtime
 * configuration and call Modify. InternalApply writes the values back to the process unit
 * configuration.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Reflection;
using Dalledor.Setup;
using Recar2.Algorithms;
using Recar2.Algorithms.Settings;
using Recar2.Algorithms.UI;
using MotionDetectionAlgSettings = Recar2.Algorithms.UI.MotionDetectionAlgSettings;
using Recar2.Algorithms.UI.Video.Algorithm;
using Recar2.Controls;
using Recar2.Core;
using Recar2.Core.UI;
using Recar2.UI;

namespace Recar2.Controls
{
	internal partial class MotionDetectionSetup : CommonSetupControl
	{
		private static readonly ILog Log = LogManager.GetCurrentClassLog();
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Core.MotionDetectionSetup");
		/// <summary>
		/// The stored configuration: InternalApply and the detail button write results back here.
		/// </summary>
		private readonly ProcessUnitConfiguration _processUnitConfiguration;
		private readonly IVideoChannel _videoChannel;
		/// <summary>
		/// Preview configuration. The threshold handlers replace its motion phase parameters, so
		/// the graph reflects unsaved edits without touching the stored configuration.
		/// </summary>
		private readonly CompositeConfiguration _realtimeConfiguration;
		private readonly CompositeAlgorithm _compositeAlg;
		private readonly MotionDetectionAlgGraphRenderer _renderer;
		/// <summary>
		/// One buffer reused for every frame. Each frame is converted into it and then detected in
		/// order.
		/// </summary>
		private readonly Matrix _matrix;

		/// <summary>
		/// Set while code writes to the controls, so the ValueChanged handlers return early instead
		/// of echoing back and calling Modify.
		/// </summary>
		private bool _updating;
		/// <summary>
		/// Written only by the method combo handler and read by OnFrameReceived on whichever thread
		/// delivers frames.
		/// </summary>
		private bool _useVideoProcessing;
		private IDisposable _subscription;

		public override bool SupportsSetDefaults { get { return true; } }

		public MotionDetectionSetup(ProcessUnitConfiguration processUnitConfiguration, IVideoChannel videoChannel, bool isAdvanced, CorePhasesFactory phasesfactory)
		{
			Verify.Argument.IsNotNull(processUnitConfiguration, nameof(processUnitConfiguration));
			Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));
			Verify.Argument.IsNotNull(phasesfactory, nameof(phasesfactory));

			_processUnitConfiguration = processUnitConfiguration;

			// Must run before Localize and before any control is touched, because the designer
			// creates the controls here.
			InitializeComponent();
			Localize();
			Font = SystemFonts.MessageBoxFont;
			Text = Locale.Current.GetString(LocalizationScope.GetFullStringId("MotionDetectionTab"));

			_matrix = new Matrix();
			_videoChannel = videoChannel;

			_trkCoefMinThreshold.BackColor = UIUtils.TrackBarOnTabBackColor;
			_trkCoefMaxThreshold.BackColor = UIUtils.TrackBarOnTabBackColor;
			// Defaults come from settings fetched from the current parameters. SetDefault on the
			// numeric boxes later restores these values.
			var motionDetectionAlgSettings = CreateSettings(_processUnitConfiguration.CompositeConfiguration.MotionDetectionPhaseConfiguration.Parameters);
			_txtCoefMinThreshold.DefaultValue = (decimal)motionDetectionAlgSettings.CoefMinThreshold.Default;
			_txtCoefMaxThreshold.DefaultValue = (decimal)motionDetectionAlgSettings.CoefMaxThreshold.Default;
			// Replaces the designer's "EX" caption with an icon.
			_btnDetail.Text = null;
			_btnDetail.Image = StandardIcons.Extra16x16;
			_btnDetail.Visible = isAdvanced;

			_cmbMotionDetectMethod.DataSource = Enums.GetItems<MotionDetectMethod>(Locale.Current);

			// Starts from the default preset, then takes the process unit's current algorithm and
			// motion parameters.
			_realtimeConfiguration = new CompositeConfiguration(processUnitConfiguration.DefaultPreset);
			_realtimeConfiguration.CompositeAlgorithmConfiguration.Parameters = processUnitConfiguration.CompositeConfiguration.CompositeAlgorithmConfiguration.Parameters;
			_realtimeConfiguration.MotionDetectionPhaseConfiguration.Parameters = processUnitConfiguration.CompositeConfiguration.MotionDetectionPhaseConfiguration.Parameters;
			var factory = phasesfactory.Clone(_realtimeConfiguration);
			_compositeAlg = new CompositeAlgorithmFactory(factory).CreateAlgorithm("@Motion");
			_renderer = new MotionDetectionAlgGraphRenderer(_compositeAlg.PhasesProvider.MotionDetectionPhase as MotionDetectionAlg, 255);
			// Subscribes last, because OnFrameReceived needs _compositeAlg and _renderer to exist
			// already.
			_subscription = videoChannel.VideoStreams.Transformed.Subscribe(OnFrameReceived);
		}

		private MotionDetectionAlgSettings CreateSettings(MotionDetectionAlgParameters parameters)
		{
			var settings = new MotionDetectionAlgSettings();
			settings.Fetch(parameters);
			return settings;
		}

		/// <summary>
		/// Unsubscribes first, so no further frame reaches the renderer after it is disposed.
		/// components owns the timer and tooltip.
		/// </summary>
		protected override void Dispose(bool disposing)
		{

			if (disposing)
			{
				_subscription?.Dispose();
				_timerMotionGraph.Enabled = false;
				_renderer.Dispose();
				components?.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void InternalUpdateControl()
		{
			UpdateControls();
		}

		/// <summary>
		/// Reads the stored parameters, overrides only the two thresholds from the boxes, and
		/// stores the snapshot. The method is written through a Modify context. Always reports
		/// success.
		/// </summary>
		protected override bool InternalApply()
		{
			var motionDetectionAlgSettings = CreateSettings(_processUnitConfiguration.CompositeConfiguration.MotionDetectionPhaseConfiguration.Parameters);
			motionDetectionAlgSettings.CoefMinThreshold.Value = (double)_txtCoefMinThreshold.Value;
			motionDetectionAlgSettings.CoefMaxThreshold.Value = (double)_txtCoefMaxThreshold.Value;
			_processUnitConfiguration.CompositeConfiguration.MotionDetectionPhaseConfiguration.Parameters = motionDetectionAlgSettings.GetSnapshot();
			using(var context = _processUnitConfiguration.Modify())
			{
				context.SetValue(c => c.MotionDetectMethod, Enums.ToEnum<MotionDetectMethod>(_cmbMotionDetectMethod.SelectedItem));
			}
			return true;
		}

		/// <summary>
		/// Changing the box values raises their ValueChanged with _updating false, which brings the
		/// track bars and the realtime parameters into step.
		/// </summary>
		protected override void InternalSetDefaults()
		{
			_txtCoefMinThreshold.SetDefault();
			_txtCoefMaxThreshold.SetDefault();
			_cmbMotionDetectMethod.SelectedItem = Enums.GetItem<MotionDetectMethod>(_processUnitConfiguration.Defaults.MotionDetectMethod, Locale.Current);
		}

		private void Localize()
		{
			this.Localize(LocalizationScope);
			_tooltip.SetLocalizedToolTip(_txtCoefMaxThreshold, LocalizationScope + "txtCoefMaxThresholdTip");
			_tooltip.SetLocalizedToolTip(_trkCoefMaxThreshold, LocalizationScope + "trkCoefMaxThresholdTip");
			_tooltip.SetLocalizedToolTip(_cmbMotionDetectMethod, LocalizationScope + "MotionDetectMethodTip");
			_tooltip.SetLocalizedToolTip(_trkCoefMinThreshold, LocalizationScope + "trkCoefMinThresholdTip");
			_tooltip.SetLocalizedToolTip(_txtCoefMinThreshold, LocalizationScope + "txtCoefMaxThresholdTip");
		}

		/// <summary>
		/// _updating keeps the threshold handlers quiet. The combo handler does not check it, so
		/// setting SelectedItem still recomputes _useVideoProcessing and the enabled states.
		/// </summary>
		private void UpdateControls()
		{
			_updating = true;
			var motionDetectionAlgSettings =
				CreateSettings(_processUnitConfiguration.CompositeConfiguration.MotionDetectionPhaseConfiguration.Parameters);
			_txtCoefMinThreshold.Value = (decimal)motionDetectionAlgSettings.CoefMinThreshold.Value;
			_txtCoefMaxThreshold.Value = (decimal)motionDetectionAlgSettings.CoefMaxThreshold.Value;
			_cmbMotionDetectMethod.SelectedItem = Enums.GetItem<MotionDetectMethod>(_processUnitConfiguration.Parameters.MotionDetectMethod, Locale.Current);
			UpdateCoefThresholdTrack();
			_updating = false;
		}

		#region Motion Graph
		/// <summary>
		/// Does nothing unless a video-processing method is selected. The shared matrix is filled,
		/// detected and then drawn.
		/// </summary>
		private void OnFrameReceived(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider)
		{
			if (_useVideoProcessing)
			{
				ColorSpaceConverter.Convert(frameImageDataReference.Value, _matrix);
				_compositeAlg.Detect(_matrix);
				UpdateInfo();
			}
		}

		/// <summary>
		/// On a worker thread, re-queues itself on the UI thread. An ObjectDisposedException from
		/// BeginInvoke means the control went away after the IsDisposed check, and it is ignored.
		/// </summary>
		private void UpdateInfo()
		{
			if (IsDisposed)
				return;

			if (InvokeRequired)
			{
				try
				{
					BeginInvoke((MethodInvoker)UpdateInfo);
				}
				catch (ObjectDisposedException)
				{
				}
			}
			else
			{
				try
				{
					System.Drawing.Image img = _picMotionGraph.Image;
					// Recreates the bitmap when it is missing or the picture box was resized. For
					// example, a 326x242 image is replaced once the box grows. The old image is
					// detached before disposal so the box never paints a disposed bitmap.
					if (img == null || img.Width != _picMotionGraph.Width || img.Height != _picMotionGraph.Height)
					{
						if (img != null)
						{
							_picMotionGraph.Image = null;
							img.Dispose();
						}

						img = new Bitmap(_picMotionGraph.Width, _picMotionGraph.Height);
						_picMotionGraph.Image = img;
					}

					using (Graphics g = Graphics.FromImage(img))
					{
						g.Clear(Color.White);
						_renderer.DrawGraph(g, new Rectangle(0, 0, img.Width, img.Height));
					}

					_picMotionGraph.Invalidate();
				}
				catch (Exception ex) when (ex.IsCritical() == false)
				{
					Log.Error("MotionDetctionStatSetupControl.UpdateInfo fail.", ex);
				}
			}
		}

		#endregion

		#region Coefficient Threshold

		/// <summary>
		/// Callers set _updating first, so the track ValueChanged raised here returns early.
		/// </summary>
		private void UpdateCoefThresholdTrack()
		{
			_trkCoefMinThreshold.SetNormalizeValue(_txtCoefMinThreshold.Value);
			_trkCoefMaxThreshold.SetNormalizeValue(_txtCoefMaxThreshold.Value);
		}

		/// <summary>
		/// The designer wires both Scroll and ValueChanged of both track bars here. Both boxes are
		/// refreshed whatever the sender, and _updating stops the box handler from writing back to
		/// the tracks.
		/// </summary>
		private void _trkCoefThreahold_ValueChanged(object sender,
			EventArgs args)
		{
			if (_updating == true)
				return;

			_updating = true;
			_txtCoefMinThreshold.Value = _trkCoefMinThreshold.GetNormalizeValue();
			_txtCoefMaxThreshold.Value = _trkCoefMaxThreshold.GetNormalizeValue();
			_updating = false;
			_realtimeConfiguration.MotionDetectionPhaseConfiguration.Parameters = GetSnaphost();
			Modify();
		}

		/// <summary>
		/// Mirror of the track handler: moves both tracks to the box values, then refreshes the
		/// preview parameters and marks the control modified.
		/// </summary>
		private void _txtCoefThreshold_ValueChanged(object sender,
			EventArgs args)
		{
			if (_updating == true)
				return;
			_updating = true;
			UpdateCoefThresholdTrack();
			_updating = false;
			_realtimeConfiguration.MotionDetectionPhaseConfiguration.Parameters = GetSnaphost();
			Modify();
		}

		/// <summary>
		/// Every field except the two thresholds comes from the stored parameters. The preview
		/// therefore differs from the saved configuration only in the thresholds being edited.
		/// </summary>
		private MotionDetectionAlgParameters GetSnaphost()
		{
			var defaults = _processUnitConfiguration.CompositeConfiguration.MotionDetectionPhaseConfiguration.Parameters;
			return new MotionDetectionAlgParameters(defaults.KM, defaults.AMotion, defaults.InertiaCoefficient, defaults.InertiaFramesCount, defaults.AM, defaults.SpecialPointThresholdAddition, (double)_txtCoefMinThreshold.Value, (double)_txtCoefMaxThreshold.Value);
		}

		#endregion

		#region Details

		/// <summary>
		/// Unsubscribes while the modal detail dialog runs, so only the dialog's control processes
		/// the stream. The finally block resubscribes even if the dialog throws.
		/// </summary>
		private void _btnDetail_Click(object sender,
			EventArgs args)
		{
			_subscription?.Dispose();
			_subscription = null;
			try
			{
				using (var uid = new MotionDetectionSetupControl(_realtimeConfiguration.MotionDetectionPhaseConfiguration, _videoChannel.VideoStreams.Transformed, "@Motion"))
				using (var frm = new SingleControlSetupForm(uid))
				{
					frm.ShowDialog(this);
				}
			}
			finally
			{
				_subscription = _videoChannel.VideoStreams.Transformed.Subscribe(OnFrameReceived);
			}
			// The realtime motion configuration was handed to the detail control. Whatever
			// parameters it holds now are copied into the stored configuration through a settings
			// round trip.
			var coefs = CreateSettings(_realtimeConfiguration.MotionDetectionPhaseConfiguration.Parameters);
			_processUnitConfiguration.CompositeConfiguration.MotionDetectionPhaseConfiguration.Parameters = coefs.GetSnapshot();
			_trkCoefMinThreshold.SetNormalizeValue((decimal)_realtimeConfiguration.MotionDetectionPhaseConfiguration.Parameters.CoefMinThreshold);
			_trkCoefMaxThreshold.SetNormalizeValue((decimal)_realtimeConfiguration.MotionDetectionPhaseConfiguration.Parameters.CoefMaxThreshold);
			Modify();
		}
		#endregion

		/// <summary>
		/// Not guarded by _updating, so it runs for user and programmatic selections alike,
		/// including the one made in UpdateControls.
		/// </summary>
		private void _cmbMotionDetectMethod_SelectedIndexChanged(object sender, EventArgs args)
		{
			var method = Enums.ToEnum<MotionDetectMethod>(_cmbMotionDetectMethod.SelectedItem);
			// Only VideoProcessing and VideoProcessingOrExternalPlugin use thresholds and the graph; other methods
			// disable those controls and clear the image.
			_useVideoProcessing = method == MotionDetectMethod.VideoProcessing || method == MotionDetectMethod.VideoProcessingOrExternalPlugin;
			if (_useVideoProcessing)
			{
				_trkCoefMinThreshold.Enabled = true;
				_trkCoefMaxThreshold.Enabled = true;
				_txtCoefMinThreshold.Enabled = true;
				_txtCoefMaxThreshold.Enabled = true;
				_picMotionGraph.Enabled = true;
				_btnDetail.Enabled = true;
			}
			else
			{
				_trkCoefMinThreshold.Enabled = false;
				_trkCoefMaxThreshold.Enabled = false;
				_txtCoefMinThreshold.Enabled = false;
				_txtCoefMaxThreshold.Enabled = false;
				// Clears the graph so a stale frame does not stay visible while processing is off.
				_picMotionGraph.Image = null;
				_picMotionGraph.Enabled = false;
				_btnDetail.Enabled = false;
			}
			Modify();
		}

	}
}
