/*
 * Hosts the settings page for a motion-detection algorithm and runs a live preview of it on
 * incoming frames. Spinner edits rebuild a parameter snapshot into a deferred parameters source,
 * from which a private preview algorithm instance was created. While the control is shown, each
 * received frame is converted into a reused matrix and processed by that instance. UpdateInfo then
 * copies the four result matrices into image views, redraws both graphs and sets the motion label.
 * InternalApply commits the deferred source and InternalUpdateControl resets and redisplays it.
 * The _updating flag stops the mirrored min/max threshold spinners on the two tabs from triggering
 * each other.
 */
using System;
using Recar2.Algorithms.UI.Video.Algorithm;
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.IPL.Primitives;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Video;
using Dalledor.Verify;
using Recar2.UI;

namespace Recar2.Algorithms.UI
{
  public sealed partial class MotionDetectionSetupControl : CommonSetupControl
  {
    /// <summary>
    /// Used by UpdateInfo to record non-critical failures, so a bad frame does not stop the
    /// preview.
    /// </summary>
    private static readonly ILog Log = LogManager.GetCurrentClassLog();

    /// <summary>
    /// Created in the constructor by a factory given PreviewParametersSource, whose Parameters
    /// every spinner edit replaces.
    /// </summary>
    private readonly MotionDetectionAlg _previewAlgorithm;
    /// <summary>
    /// Draws its graph into both graph bitmaps on every processed frame; disposed in Dispose
    /// whether or not disposing is true.
    /// </summary>
    private readonly MotionDetectionAlgGraphRenderer _render; 
    /// <summary>
    /// Frame source; subscribed to only between InternalControlShow and InternalControlHide or
    /// Dispose.
    /// </summary>
    private readonly IImageSourceImages _images;
    /// <summary>
    /// Reused frame buffer; UpdateMatrix resizes it to each frame before conversion, so frame size
    /// may change between frames.
    /// </summary>
    private readonly Matrix _matrix;

    /// <summary>
    /// Non-null only while frames are being delivered; nulled after disposal so Hide and Dispose
    /// can both run without disposing twice.
    /// </summary>
    private IDisposable _imagesSubscription = null;

    /// <summary>
    /// Cached backing images for the two graph picture boxes, rebuilt whenever a box's size no
    /// longer matches.
    /// </summary>
    private Bitmap _bitmap1;
    private Bitmap _bitmap2;

    /// <summary>
    /// Throws if parametersSource or images is null. InitializeComponent must run before localizing
    /// and before the views get matrices, and PreviewParametersSource must be set before the
    /// factory and SetControlDefaults, both of which read it.
    /// </summary>
    public MotionDetectionSetupControl(IParametersSource<MotionDetectionAlgParameters> parametersSource, IImageSourceImages images, string requester)
    {
      Argument.IsNotNull(parametersSource, nameof(parametersSource));
      Argument.IsNotNull(images, nameof(images));

      InitializeComponent();

      Text = "%Caption%";
      this.Localize(LocalizationScope);

      // Each view owns its own matrix so UpdateInfo can copy results into it in place.
      _imgSpecialPoints.Matrix = new Matrix();
      _imgBackground.Matrix = new Matrix();
      _imgScoThreshold.Matrix = new Matrix();
      _imgDiff.Matrix = new Matrix();

      PreviewParametersSource = parametersSource.Defer();

      var factory = new MotionDetectionPhaseFactory(PreviewParametersSource);
      // Explicit cast: an InvalidCastException is thrown here if the factory returns another phase
      // type.
      _previewAlgorithm = (MotionDetectionAlg)factory.CreatePhase(requester);

      _images = images;
      _matrix = new Matrix();

      _render = new MotionDetectionAlgGraphRenderer(_previewAlgorithm, 200);

      SetControlDefaults();
    }

    [NotNull]
    private DeferredParametersSource<MotionDetectionAlgParameters> PreviewParametersSource { get; }

    /// <summary>
    /// Called by every edit handler; reads all spinners and replaces the deferred Parameters seen
    /// by the preview algorithm.
    /// </summary>
    private void UpdatePreviewParametersSnapshot()
    {
      PreviewParametersSource.Parameters = CreateParametersSnapshot();
    }

    /// <summary>
    /// Setting Value raises each spinner's ValueChanged handler; the threshold handlers return
    /// early when _updating is set, the others still rebuild the snapshot and call Modify.
    /// </summary>
    private void DisplayParameters(MotionDetectionAlgParameters parameters)
    {
      _txtCoefMinThreshold1.Value = Convert.ToDecimal(parameters.CoefMinThreshold);
      _numAmotion.Value = Convert.ToDecimal(parameters.AMotion);
      _numAM.Value = Convert.ToDecimal(parameters.AM);
      _numKM.Value = Convert.ToDecimal(parameters.KM);
      _numInertiaKoef.Value = Convert.ToDecimal(parameters.InertiaCoefficient);
      _txtInertiaFramesCount.Value = Convert.ToDecimal(parameters.InertiaFramesCount);
      _txtThresholdAddition.Value = Convert.ToDecimal(parameters.SpecialPointThresholdAddition);
      _txtCoefMinThreshold2.Value = Convert.ToDecimal(parameters.CoefMinThreshold);
      _txtCoefMaxThreshold2.Value = Convert.ToDecimal(parameters.CoefMaxThreshold);
      _txtCoefMinThreshold1.Value = Convert.ToDecimal(parameters.CoefMinThreshold);
      _txtCoefMaxThreshold1.Value = Convert.ToDecimal(parameters.CoefMaxThreshold);
    }

    /// <summary>
    /// Only the tab-1 threshold spinners are read, because the sync handlers keep the tab-2 copies
    /// equal to them. Note the constructor argument order differs from the read order: am and
    /// thresholdAddition come after the inertia values.
    /// </summary>
    private MotionDetectionAlgParameters CreateParametersSnapshot()
    {
      int km = Convert.ToInt32(_numKM.Value);
      double am = Convert.ToDouble(_numAM.Value);
      double aMotion = Convert.ToDouble(_numAmotion.Value);
      double inertiaCoefficient = Convert.ToDouble(_numInertiaKoef.Value);
      int inertiaFramesCount = Convert.ToInt32(_txtInertiaFramesCount.Value);
      int thresholdAddition = Convert.ToInt32(_txtThresholdAddition.Value);
      double coefMinThreshold = Convert.ToDouble(_txtCoefMinThreshold1.Value);
      double coefMaxThreshold = Convert.ToDouble(_txtCoefMaxThreshold1.Value);

      return new MotionDetectionAlgParameters(km, aMotion, inertiaCoefficient, inertiaFramesCount, am, thresholdAddition, coefMinThreshold, coefMaxThreshold);
    }

    /// <summary>
    /// Supplies each spinner's DefaultValue from the source's Defaults; the later assignment to
    /// _txtCoefMinThreshold1 is the one in effect.
    /// </summary>
    private void SetControlDefaults()
    {
      MotionDetectionAlgParameters parameters = PreviewParametersSource.Defaults;

      _numAM.DefaultValue = (decimal)parameters.AM;
      _txtCoefMinThreshold1.DefaultValue = (decimal)parameters.CoefMaxThreshold;

      _numAmotion.DefaultValue = (decimal)parameters.AMotion;
      _numKM.DefaultValue = (decimal)parameters.KM;
      _txtInertiaFramesCount.DefaultValue = (decimal)parameters.InertiaFramesCount;
      _txtThresholdAddition.DefaultValue = (decimal)parameters.SpecialPointThresholdAddition;
      _txtCoefMinThreshold2.DefaultValue = (decimal)parameters.CoefMinThreshold;
      _txtCoefMaxThreshold2.DefaultValue = (decimal)parameters.CoefMaxThreshold;
      _txtCoefMinThreshold1.DefaultValue = (decimal)parameters.CoefMinThreshold;
      _txtCoefMaxThreshold1.DefaultValue = (decimal)parameters.CoefMaxThreshold;
    }

    /// <summary>
    /// The frame subscription is dropped first so no further frames reach a disposed control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (_imagesSubscription != null)
      {
        _imagesSubscription.Dispose();
        _imagesSubscription = null;
      }

      _render.Dispose();

      if (disposing)
        components?.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// Frames may arrive on a non-UI thread; UpdateInfo marshals to the UI thread when
    /// InvokeRequired.
    /// </summary>
    protected override void InternalControlShow()
    {
      _imagesSubscription = _images.Subscribe(OnFrameReceived);
    }

    protected override void InternalControlHide()
    {
      if (_imagesSubscription != null)
      {
        _imagesSubscription.Dispose();
        _imagesSubscription = null;
      }
    }

    /// <summary>
    /// Reentrancy guard while code writes spinner values; without it the tab-1 and tab-2 threshold
    /// handlers would keep setting each other.
    /// </summary>
    private bool _updating = false;

    /// <summary>
    /// With _updating set, the threshold handlers skip, but the other spinners' handlers still
    /// rebuild the snapshot and call Modify as values are displayed.
    /// </summary>
    protected override void InternalUpdateControl()
    {
      _updating = true;

      PreviewParametersSource.Reset();
      DisplayParameters(PreviewParametersSource.Parameters);

      _updating = false;
    }

    protected override bool InternalApply()
    {
      // Commits the deferred parameters; success is always reported.
      PreviewParametersSource.Apply();
      
      return true;
    }

    public override bool SupportsSetDefaults => true;

    /// <summary>
    /// Only shows the defaults and marks the page modified; nothing is committed until
    /// InternalApply.
    /// </summary>
    protected override void InternalSetDefaults()
    {
      DisplayParameters(PreviewParametersSource.Defaults);
      Modify();
    }

    private void UpdateInfo(MotionProcessFrameResult result)
    {
      if (IsDisposed)
        return;

      // Off the UI thread the work is queued with BeginInvoke and this call returns at once. The
      // queued delegate rechecks IsDisposed because the control can be disposed before it runs,
      // and an ObjectDisposedException from BeginInvoke itself is swallowed.
      if (InvokeRequired)
      {
        try
        {
          BeginInvoke(
            new MethodInvoker(() =>
            {
              if (IsDisposed)
                return;

              try
              {
                result.SpecialPointsMatrix.CopyTo((Matrix)_imgSpecialPoints.Matrix, (byte)0, (byte)255);
                result.BackgroundMatrix.CopyTo(_imgBackground.Matrix);
                result.ThresholdMatrix.CopyTo(_imgScoThreshold.Matrix);
                result.DiffMatrix.CopyTo(_imgDiff.Matrix);

                // The views were set up with ManualUpdateRendererCache, so without these calls
                // they would keep showing stale images.
                _imgSpecialPoints.InvalidateCache();
                _imgBackground.InvalidateCache();
                _imgScoThreshold.InvalidateCache();
                _imgDiff.InvalidateCache();

                // Recreated when the box was resized, e.g. a box grown from 750x212 gets a new
                // bitmap of the new size on the next frame.
                if (_bitmap1 == null || _bitmap1.Width != _picMotionGraph.Width || _bitmap1.Height != _picMotionGraph.Height)
                {
                  _bitmap1 = new Bitmap(_picMotionGraph.Width, _picMotionGraph.Height);
                  _picMotionGraph.Image = _bitmap1;
                }

                using (var graphics = Graphics.FromImage(_bitmap1))
                {
                  // Cleared to the control's BackColor before each draw so the previous frame's
                  // graph does not remain.
                  graphics.Clear(BackColor);
                  _render.DrawGraph(graphics, new Rectangle(0, 0, _bitmap1.Width, _bitmap1.Height));
                  _picMotionGraph.Invalidate();
                }

                if (_bitmap2 == null || _bitmap2.Width != _picMotionGraph2.Width || _bitmap2.Height != _picMotionGraph2.Height)
                {
                  _bitmap2 = new Bitmap(_picMotionGraph2.Width, _picMotionGraph2.Height);
                  _picMotionGraph2.Image = _bitmap2;
                }

                using (var graphics2 = Graphics.FromImage(_bitmap2))
                {
                  graphics2.Clear(BackColor);
                  _render.DrawGraph(graphics2, new Rectangle(0, 0, _bitmap2.Width, _bitmap2.Height));
                  _picMotionGraph2.Invalidate();
                }

                DetectionResult motion = result.Motion;

                if (motion.IsPresent)
                {
                  // The localized format string receives SpecialPointCount as its argument; the
                  // label turns red with motion and gray without.
                  _txtHaveMotion.Text = string.Format(Locale.Current.GetString(LocalizationScope + "IsMovement"), result.SpecialPointCount);
                  _txtHaveMotion.BackColor = Color.Red;
                }
                else
                {
                  _txtHaveMotion.Text = string.Format(Locale.Current.GetString(LocalizationScope + "NoMovement"), result.SpecialPointCount);
                  _txtHaveMotion.BackColor = Color.Gray;
                }

              }
              catch (Exception exception) when (!exception.IsCritical())
              {
                Log.Error("MotionDetctionStatSetupControl.UpdateInfo() fail.", exception);
              }
            }
            )
          );
        }
        catch (ObjectDisposedException)
        { }
        return;
      }

      // UI-thread path: the same steps as the queued delegate, run synchronously.
      if (IsDisposed)
        return;

      try
      {
        result.SpecialPointsMatrix.CopyTo((Matrix)_imgSpecialPoints.Matrix, (byte)0, (byte)255);
        result.BackgroundMatrix.CopyTo(_imgBackground.Matrix);
        result.ThresholdMatrix.CopyTo(_imgScoThreshold.Matrix);
        result.DiffMatrix.CopyTo(_imgDiff.Matrix);


        _imgSpecialPoints.InvalidateCache();
        _imgBackground.InvalidateCache();
        _imgScoThreshold.InvalidateCache();
        _imgDiff.InvalidateCache();


        if (_bitmap1 == null || _bitmap1.Width != _picMotionGraph.Width || _bitmap1.Height != _picMotionGraph.Height)
        {
          _bitmap1 = new Bitmap(_picMotionGraph.Width, _picMotionGraph.Height);
          _picMotionGraph.Image = _bitmap1;
        }

        using (var graphics = Graphics.FromImage(_bitmap1))
        {
          graphics.Clear(BackColor);
          _render.DrawGraph(graphics, new Rectangle(0, 0, _bitmap1.Width, _bitmap1.Height));
          _picMotionGraph.Invalidate();
        }

        if (_bitmap2 == null || _bitmap2.Width != _picMotionGraph2.Width || _bitmap2.Height != _picMotionGraph2.Height)
        {
          _bitmap2 = new Bitmap(_picMotionGraph2.Width, _picMotionGraph2.Height);
          _picMotionGraph2.Image = _bitmap2;
        }

        using (var graphics2 = Graphics.FromImage(_bitmap2))
        {
          graphics2.Clear(BackColor);
          _render.DrawGraph(graphics2, new Rectangle(0, 0, _bitmap2.Width, _bitmap2.Height));
          _picMotionGraph2.Invalidate();
        }

        DetectionResult motion = result.Motion;
        
        if (motion.IsPresent)
        {
          _txtHaveMotion.Text = string.Format(Locale.Current.GetString(LocalizationScope + "IsMovement"), result.SpecialPointCount);
          _txtHaveMotion.BackColor = Color.Red;
        }
        else
        {
          _txtHaveMotion.Text = string.Format(Locale.Current.GetString(LocalizationScope + "NoMovement"), result.SpecialPointCount);
          _txtHaveMotion.BackColor = Color.Gray;
        }

      }
      catch (Exception exception) when (!exception.IsCritical())
      {
        Log.Error("MotionDetctionStatSetupControl.UpdateInfo() fail.", exception);
      }
      
    }

    private static void UpdateMatrix(IReadOnlyReference<ImageData> frameImageDataReference, Matrix matrix)
    {
      // The matrix is resized to the frame's width and height before conversion so the conversion
      // writes into a matrix of matching size.
      ImageData imageData = frameImageDataReference.Value;

      matrix.Resize(imageData.Width, imageData.Height);
      ColorSpaceConverter.Convert(imageData, matrix);
    }

    /// <summary>
    /// Processing runs on the thread that delivers the frame, and _matrix is reused across calls,
    /// so only UpdateInfo's display work moves to the UI thread.
    /// </summary>
    private void OnFrameReceived(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider)
    {
      UpdateMatrix(frameImageDataReference, _matrix);
      MotionProcessFrameResult result = _previewAlgorithm.ProcessWithDetails(_matrix, null);

      UpdateInfo(result);
    }

    private void _numKM_ValueChanged(object sender, EventArgs args)
    {
      UpdatePreviewParametersSnapshot();
      Modify();
    }

    /// <summary>
    /// KeyDown fires before the pressed key changes the spinner's value, so this snapshot holds the
    /// value as it stood; the ValueChanged handler picks up the change.
    /// </summary>
    private void _numKM_KeyDown(object sender, KeyEventArgs args)
    {
      UpdatePreviewParametersSnapshot();
      Modify();
    }

    /// <summary>
    /// Copies the sender's value into _txtCoefMinThreshold1 under the guard, so that control's own
    /// handler skips and does not mirror into tab 2.
    /// </summary>
    private void _numATh_ValueChanged(object sender, EventArgs args)
    {
      if (_updating)
        return;

      _updating = true;

      decimal x = ((System.Windows.Forms.NumericUpDown)sender).Value;

      _txtCoefMinThreshold1.Value = x;

      UpdatePreviewParametersSnapshot();
      Modify();

      _updating = false;
    }

    private void _numATh_KeyDown(object sender, KeyEventArgs args)
    {
      if (_updating)
        return;

      _updating = true;

      decimal x = ((System.Windows.Forms.NumericUpDown)sender).Value;

      _txtCoefMinThreshold1.Value = x;

      UpdatePreviewParametersSnapshot();
      Modify();

      _updating = false;
    }

    private void _numAM_ValueChanged(object sender, EventArgs args)
    {
      UpdatePreviewParametersSnapshot();
      Modify();
    }

    private void _numAM_KeyDown(object sender, KeyEventArgs args)
    {
      UpdatePreviewParametersSnapshot();
      Modify();
    }

    private void _numInertiaFramesCount_ValueChanged(object sender, EventArgs args)
    {
      UpdatePreviewParametersSnapshot();
      Modify();
    }

    private void _numInertiaFramesCount_KeyDown(object sender, KeyEventArgs args)
    {
      UpdatePreviewParametersSnapshot();
      Modify();
    }

    private void _numInertiaKoef_ValueChanged(object sender, EventArgs args)
    {
      UpdatePreviewParametersSnapshot();
      Modify();
    }

    private void _numInertiaKoef_KeyDown(object sender, KeyEventArgs args)
    {
      UpdatePreviewParametersSnapshot();
      Modify();
    }

    private void _numKSpecP_ValueChanged(object sender, EventArgs args)
    {
      UpdatePreviewParametersSnapshot();
      Modify();
    }

    private void _numKSpecP_KeyDown(object sender, KeyEventArgs args)
    {
      UpdatePreviewParametersSnapshot();
      Modify();
    }

    private void _numAmotion_ValueChanged(object sender, EventArgs args)
    {
      UpdatePreviewParametersSnapshot();
      Modify();
    }

    private void _numAmotion_KeyDown(object sender, KeyEventArgs args)
    {
      UpdatePreviewParametersSnapshot();
      Modify();
    }

    private void _txtThresholdAddition_Changed(object sender, EventArgs args)
    {
      UpdatePreviewParametersSnapshot();
      Modify();
    }

    /// <summary>
    /// Example: the user sets tab-1 min to 0.10; the guard is set, tab-2 min becomes 0.10, its
    /// handler returns early, and the snapshot reads 0.10 from tab 1.
    /// </summary>
    private void _txtCoefMinThreshold1_ValueChanged(object sender, EventArgs args)
    {
      if (_updating)
        return;
      
      _updating = true;

      _txtCoefMinThreshold2.Value = _txtCoefMinThreshold1.Value;

      UpdatePreviewParametersSnapshot();
      Modify();

      _updating = false;
    }

    private void _txtCoefMaxThreshold1_ValueChanged(object sender, EventArgs e)
    {
      if (_updating)
        return;

      _updating = true;

      _txtCoefMaxThreshold2.Value = _txtCoefMaxThreshold1.Value;

      UpdatePreviewParametersSnapshot();
      Modify();

      _updating = false;
    }

    /// <summary>
    /// Tab 2 displays three decimal places and tab 1 two, so a value copied across may be shown
    /// with different precision.
    /// </summary>
    private void _txtCoefMinThreshold2_ValueChanged(object sender, EventArgs e)
    {
      if (_updating)
        return;

      _updating = true;

      _txtCoefMinThreshold1.Value = _txtCoefMinThreshold2.Value;

      UpdatePreviewParametersSnapshot();
      Modify();

      _updating = false;
    }

    private void _txtCoefMaxThreshold2_ValueChanged(object sender, EventArgs e)
    {
      if (_updating)
        return;

      _updating = true;

      _txtCoefMaxThreshold1.Value = _txtCoefMaxThreshold2.Value;

      UpdatePreviewParametersSnapshot();
      Modify();

      _updating = false;
    }

    /// <summary>
    /// Shared by both min spinners; writes the sender's value into both so the tabs stay equal
    /// whichever one received the key.
    /// </summary>
    private void _numCoefMinThreshold_KeyDown(object sender, KeyEventArgs e)
    {
      if (_updating)
        return;

      _updating = true;

      decimal x = ((System.Windows.Forms.NumericUpDown)sender).Value;

      _txtCoefMinThreshold2.Value = x;
      _txtCoefMinThreshold1.Value = x;

      UpdatePreviewParametersSnapshot();
      Modify();

      _updating = false;
    }

    /// <summary>
    /// Same as the min handler, for the max threshold spinners on both tabs.
    /// </summary>
    private void _numCoefMaxThreshold_KeyDown(object sender, KeyEventArgs e)
    {
      if (_updating)
        return;

      _updating = true;

      decimal x = ((System.Windows.Forms.NumericUpDown)sender).Value;

      _txtCoefMaxThreshold2.Value = x;
      _txtCoefMaxThreshold1.Value = x;

      UpdatePreviewParametersSnapshot();
      Modify();
      
      _updating = false;
    }
	}
}
