/*
 * Shows a live preview of a motion detection algorithm and lets the user tune its parameters.
 * While the control is shown, each MatrixUpdated event from the image source runs the algorithm on
 * the shared _matrix, and UpdateInfo moves the result to the UI thread. There it fills four image
 * views, redraws the motion graph on both tabs and sets the motion label. Edits in the numeric
 * boxes go straight into sourceAlg, so the preview reacts at once. InternalApply copies the
 * algorithm's values back into _settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Dalledor;
using Dalledor.ComponentModel;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Setup.Settings;
using Dalledor.Verify;
using Dalledor.Video;

using CarControl;
using CarControl.ActiveBlocks.Algorithms;

namespace Recar2.Algorithms
{
  public sealed partial class MotionDetectionSetupControl: CommonSetupControl
  {
    /// <summary>
    /// Read into sourceAlg by Apply in the constructor and in InternalSetDefaults; written back
    /// only by Fetch in InternalApply.
    /// </summary>
    private readonly MotionDetectionAlgSettings _settings;
    /// <summary>
    /// Every edit handler writes into this instance, and OnMatrixUpdated processes frames with it.
    /// A change therefore shows in the preview before it is applied to the settings.
    /// </summary>
    private readonly MotionDetectionAlg sourceAlg;
    private readonly MotionDetectionAlgGraphRenderer render;
    /// <summary>
    /// Attached to the source in the constructor and detached in Dispose; OnMatrixUpdated reads the
    /// frame from it.
    /// </summary>
    private readonly Matrix _matrix;

    /// <summary>
    /// Cached drawing surfaces for the two graph picture boxes, rebuilt in UpdateInfo whenever the
    /// box size no longer matches.
    /// </summary>
    private Bitmap _bitmap1 = null;
    private Bitmap _bitmap2 = null;
    private readonly IImageProvider source;

    /// <summary>
    /// True while the code itself sets box values, so that the threshold handlers which check it
    /// return early instead of echoing the change back. The other handlers do not check it and
    /// still run during InternalUpdateControl.
    /// </summary>
    private bool updating;

    private static readonly ILog Log = LogManager.GetCurrentClassLog();

    private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("recar2.motion");

    /// <summary>
    /// The algorithm receives the settings before the renderer is built around it. The matrix is
    /// attached here, but frames flow only after InternalControlShow subscribes to MatrixUpdated.
    /// </summary>
    public MotionDetectionSetupControl(MotionDetectionAlgSettings settings, IImageProvider source)
    {
      Argument.IsNotNull(settings, nameof(settings));
      Argument.IsNotNull(source, nameof(source));

      InitializeComponent();
      this.Localize(LocalizationScope);
      this.Text = Locale.Current.GetString(LocalizationScope + "Caption");

      _settings = settings;
      sourceAlg = _settings.CreateAlgorithm();
      _settings.Apply(sourceAlg);
      this.source = source;

      _matrix = new Matrix();
      this.source.AttachMatrix(_matrix);

      render = new MotionDetectionAlgGraphRenderer(sourceAlg, 200);
      SetControlDefaults();
    }

    /// <summary>
    /// Gives each box its DefaultValue from the settings defaults. The paired min and max threshold
    /// boxes on the two tabs end up with the same default.
    /// </summary>
    private void SetControlDefaults()
    {
      _numAM.DefaultValue = (decimal)_settings.AM.Default;
      _txtCoefMinThreshold1.DefaultValue = (decimal)_settings.CoefMaxThreshold.Default;
      _numAmotion.DefaultValue = (decimal)_settings.AMotion.Default;
      _numKM.DefaultValue = _settings.KM.Default;
      _txtInertiaFramesCount.DefaultValue = _settings.InertiaFramesCount.Default;
      _txtKSpecialPoint.DefaultValue = _settings.KSpecialPoint.Default;
      _txtThresholdAddition.DefaultValue = _settings.SpecialPointThresholdAddition.Default;
      _txtCoefMinThreshold2.DefaultValue = (decimal)_settings.CoefMinThreshold.Default;
      _txtCoefMaxThreshold2.DefaultValue = (decimal)_settings.CoefMaxThreshold.Default;

      _txtCoefMinThreshold1.DefaultValue= (decimal)_settings.CoefMinThreshold.Default;
      _txtCoefMaxThreshold1.DefaultValue = (decimal)_settings.CoefMaxThreshold.Default;
    }

    /// <summary>
    /// Detaching the matrix and disposing the renderer happen whether or not disposing is true; the
    /// designer components are disposed only when it is.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      this.source.DetachMatrix(_matrix);
      render.Dispose();
      if (disposing)
      {
        components?.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Frames are processed only between show and hide, because the handler is attached here and
    /// removed in InternalControlHide.
    /// </summary>
    protected override void InternalControlShow()
    {
      this.source.MatrixUpdated += OnMatrixUpdated;
    }

    protected override void InternalControlHide()
    {
      this.source.MatrixUpdated -= OnMatrixUpdated;
    }

    /// <summary>
    /// Copies every algorithm value into its box. Because updating is set, the paired threshold
    /// handlers skip their mirroring during the refresh.
    /// </summary>
    protected override void InternalUpdateControl()
    {
      updating = true;

      _chkDownsample.Checked = sourceAlg.IsDownsample;
      _txtCoefMinThreshold1.Value = Convert.ToDecimal(sourceAlg.CoefMinThreshold);
      _numAmotion.Value = Convert.ToDecimal(sourceAlg.AMotion);
      _numAM.Value = Convert.ToDecimal(sourceAlg.AM);
      _numKM.Value = Convert.ToDecimal(sourceAlg.KM);
      _txtKSpecialPoint.Value = Convert.ToDecimal(sourceAlg.SpecialPointFrameCount);
      _numInertiaKoef.Value = Convert.ToDecimal(sourceAlg.InertiaKoef);
      _txtInertiaFramesCount.Value = Convert.ToDecimal(sourceAlg.InertiaFramesCount);
      _txtThresholdAddition.Value = sourceAlg.SpecialPointThresholdAddition;

      _txtCoefMinThreshold2.Value = Convert.ToDecimal(sourceAlg.CoefMinThreshold);
      _txtCoefMaxThreshold2.Value = Convert.ToDecimal(sourceAlg.CoefMaxThreshold);

      _txtCoefMinThreshold1.Value = Convert.ToDecimal(sourceAlg.CoefMinThreshold);
      _txtCoefMaxThreshold1.Value = Convert.ToDecimal(sourceAlg.CoefMaxThreshold);

      updating = false;
    }

    /// <summary>
    /// Always reports success; the algorithm's current values become the settings.
    /// </summary>
    protected override bool InternalApply()
    {
      _settings.Fetch(sourceAlg);
      return true;
    }

    public override bool SupportsSetDefaults => true;
    
    /// <summary>
    /// The order matters: reset the settings, push them into the algorithm, refresh the boxes from
    /// the algorithm, then flag the control as modified.
    /// </summary>
    protected override void InternalSetDefaults()
    {
      _settings.SetDefaults();
      _settings.Apply(sourceAlg);
      this.InternalUpdateControl();
      Modify();
    }

    /// <summary>
    /// May be reached from the thread that raises MatrixUpdated. BeginInvoke queues the same call
    /// on the UI thread and returns at once, so frame processing does not wait for drawing. Errors
    /// that are not critical are logged and the frame is skipped.
    /// </summary>
    private void UpdateInfo(MotionProcessFrameResult result, MotionResult motion)
    {
      if (this.InvokeRequired)
      {
        this.BeginInvoke((MethodInvoker)(() =>
        {
          UpdateInfo(result, motion);
        }));
        return;
      }
      try
      {
        result.SpecialPointsMatrix.CopyTo(this._imgSpecialPoints.Matrix);
        result.BackgroundMatrix.CopyTo(this._imgBackground.Matrix);
        result.ThreasholdMatrix.CopyTo(this._imgScoThreashold.Matrix);
        result.DiffMatrix.CopyTo(this._imgDiff.Matrix);

        this._imgSpecialPoints.Invalidate();
        this._imgBackground.Invalidate();
        this._imgScoThreashold.Invalidate();
        this._imgDiff.Invalidate();

        // On the first frame or after a resize (for example the 750x212 graph box in the layout),
        // a new bitmap is made and assigned to the picture box.
        if (_bitmap1 == null ||
          _bitmap1.Width != this._picMotionGraph.Width ||
          _bitmap1.Height != this._picMotionGraph.Height)
        {
          _bitmap1 = new Bitmap(this._picMotionGraph.Width, this._picMotionGraph.Height);
          this._picMotionGraph.Image = _bitmap1;
        }

        // One renderer draws the same graph into both bitmaps, each scaled to its own box.
        using (Graphics graph = Graphics.FromImage(_bitmap1))
        {
          this.render.DrawMotionGraph(graph, new Rectangle(0, 0, _bitmap1.Width, _bitmap1.Height));
          _picMotionGraph.Invalidate();
        }

        if (_bitmap2 == null ||
         _bitmap2.Width != this._picMotionGraph2.Width ||
         _bitmap2.Height != this._picMotionGraph2.Height)
        {
          _bitmap2 = new Bitmap(this._picMotionGraph2.Width, this._picMotionGraph2.Height);
          this._picMotionGraph2.Image = _bitmap2;
        }

        using (Graphics graph = Graphics.FromImage(_bitmap2))
        {
          this.render.DrawMotionGraph(graph, new Rectangle(0, 0, _bitmap2.Width, _bitmap2.Height));
          _picMotionGraph2.Invalidate();
        }

        // The label shows the special point count from the extended result. It turns red when
        // motion is present and gray otherwise.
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
      catch (Exception ex) when (!ex.IsCritical())
      {
        Log.Error("MotionDetctionStatSetupControl.UpdateInfo() fail.", ex);
      }
    }

    /// <summary>
    /// Runs on the event's thread. GetExtResult is read after Process so that the intermediate
    /// matrices belong to the same frame.
    /// </summary>
    private void OnMatrixUpdated(object sender, MatrixUpdatedEventArgs args)
    {
      var result = sourceAlg.Process(_matrix);
      var infoResult = sourceAlg.GetExtResult();
      UpdateInfo(infoResult, result);
    }

    private void _numKM_ValueChanged(object sender, EventArgs args)
    {
      sourceAlg.KM = Convert.ToInt32(_numKM.Value);
      Modify();
    }

    /// <summary>
    /// KeyDown comes before the key changes the text, so this stores the box's current Value; the
    /// new value arrives later through ValueChanged.
    /// </summary>
    private void _numKM_KeyDown(object sender, KeyEventArgs args)
    {
      sourceAlg.KM = Convert.ToInt32(_numKM.Value);
      Modify();
    }

    /// <summary>
    /// Stores the sender's value as the min threshold and mirrors it into _txtCoefMinThreshold1
    /// under the updating guard.
    /// </summary>
    private void _numATh_ValueChanged(object sender, EventArgs args)
    {
      if (updating) return;
      updating = true;
      sourceAlg.CoefMinThreshold = Convert.ToDouble(((NumericUpDown)sender).Value);
      _txtCoefMinThreshold1.Value = Convert.ToDecimal(sourceAlg.CoefMinThreshold);
      Modify();
      updating = false;
    }

    private void _numATh_KeyDown(object sender, KeyEventArgs args)
    {
      if (updating) return;
      updating = true;
      sourceAlg.CoefMinThreshold = Convert.ToDouble(((NumericUpDown)sender).Value);
      _txtCoefMinThreshold1.Value = Convert.ToDecimal(sourceAlg.CoefMinThreshold);
      Modify();
      updating = false;
    }

    private void _numAM_ValueChanged(object sender, EventArgs args)
    {
      sourceAlg.AM = Convert.ToDouble(_numAM.Value);
      Modify();
    }

    private void _numAM_KeyDown(object sender, KeyEventArgs args)
    {
      sourceAlg.AM = Convert.ToDouble(_numAM.Value);
      Modify();
    }

    private void _numInertiaFramesCount_ValueChanged(object sender, EventArgs args)
    {
      sourceAlg.InertiaFramesCount = Convert.ToInt32(_txtInertiaFramesCount.Value);
      Modify();
    }

    private void _numInertiaFramesCount_KeyDown(object sender, KeyEventArgs args)
    {
      sourceAlg.InertiaFramesCount = Convert.ToInt32(_txtInertiaFramesCount.Value);
      Modify();
    }

    private void _numInertiaKoef_ValueChanged(object sender, EventArgs args)
    {
      sourceAlg.InertiaKoef = Convert.ToDouble(_numInertiaKoef.Value);
      Modify();
    }

    /// <summary>
    /// The algorithm receives the box's current value and the control is marked modified.
    /// </summary>
    private void _numInertiaKoef_KeyDown(object sender, KeyEventArgs args)
    {
      Modify();
      sourceAlg.InertiaKoef = Convert.ToDouble(_numInertiaKoef.Value);
    }

    private void _numKSpecP_ValueChanged(object sender, EventArgs args)
    {
      Modify();
      sourceAlg.SpecialPointFrameCount = Convert.ToInt32(_txtKSpecialPoint.Value);
    }

    private void _numKSpecP_KeyDown(object sender, KeyEventArgs args)
    {
      Modify();
      sourceAlg.SpecialPointFrameCount = Convert.ToInt32(_txtKSpecialPoint.Value);
    }

    private void _numAmotion_ValueChanged(object sender, EventArgs args)
    {
      Modify();
      sourceAlg.AMotion = Convert.ToDouble(_numAmotion.Value);
    }

    private void _numAmotion_KeyDown(object sender, KeyEventArgs args)
    {
      Modify();
      sourceAlg.AMotion = Convert.ToDouble(_numAmotion.Value);
    }

    /// <summary>
    /// Sets the algorithm's IsDownsample flag from the checkbox.
    /// </summary>
    private void _chkDownsample_CheckedChanged(object sender, EventArgs args)
    {
      Modify();
      sourceAlg.IsDownsample = _chkDownsample.Checked;
    }

    /// <summary>
    /// The cast truncates, but the box has no decimal places and a range up to 999, so the value
    /// arrives whole.
    /// </summary>
    private void _txtThresholdAddition_Changed(object sender, EventArgs args)
    {
      sourceAlg.SpecialPointThresholdAddition = (int)_txtThresholdAddition.Value;
      Modify();
    }

    /// <summary>
    /// Keeps the two min threshold boxes in step. For example, entering 0.07 here sets the
    /// algorithm to 0.07 and the other box to 0.070. Because updating is true, that box's own
    /// handler returns without writing back.
    /// </summary>
    private void _txtCoefMinThreshold1_ValueChanged(object sender, EventArgs args)
    {
      if (updating) return;
      updating = true;
      sourceAlg.CoefMinThreshold = (double)_txtCoefMinThreshold1.Value;
      _txtCoefMinThreshold2.Value = Convert.ToDecimal(sourceAlg.CoefMinThreshold);
      Modify();
      updating = false;
    }

    /// <summary>
    /// The same pairing for the max threshold, from the first tab to the second.
    /// </summary>
    private void _txtCoefMaxThreshold1_ValueChanged(object sender, System.EventArgs e)
    {
      if (updating) return;
      updating = true;
      sourceAlg.CoefMaxThreshold = (double)_txtCoefMaxThreshold1.Value;
      _txtCoefMaxThreshold2.Value = Convert.ToDecimal(sourceAlg.CoefMaxThreshold);
      Modify();
      updating = false;
    }

    /// <summary>
    /// The same pairing in the other direction, from the second tab's min box to the first.
    /// </summary>
    private void _txtCoefMinThreshold2_ValueChanged(object sender, System.EventArgs e)
    {
      if (updating) return;
      updating = true;
      sourceAlg.CoefMinThreshold = (double)_txtCoefMinThreshold2.Value;
      _txtCoefMinThreshold1.Value = Convert.ToDecimal(sourceAlg.CoefMinThreshold);
      Modify();
      updating = false;
    }

    private void _txtCoefMaxThreshold2_ValueChanged(object sender, System.EventArgs e)
    {
      if (updating) return;
      updating = true;
      sourceAlg.CoefMaxThreshold = (double)_txtCoefMaxThreshold2.Value;
      _txtCoefMaxThreshold1.Value = Convert.ToDecimal(sourceAlg.CoefMaxThreshold);
      Modify();
      updating = false;
    }

    /// <summary>
    /// Attached to the KeyDown of both min threshold boxes, so the value comes from the sender and
    /// both boxes are set.
    /// </summary>
    private void _numCoefMinThreshold_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (updating) return;
      updating = true;
      sourceAlg.CoefMinThreshold = Convert.ToDouble(((NumericUpDown)sender).Value);
      _txtCoefMinThreshold2.Value = Convert.ToDecimal(sourceAlg.CoefMinThreshold);
      _txtCoefMinThreshold1.Value = Convert.ToDecimal(sourceAlg.CoefMinThreshold);
      Modify();
      updating = false;
    }

    /// <summary>
    /// Attached to the second tab's max threshold box. It sets both max boxes from the sender's
    /// value under the updating guard.
    /// </summary>
    private void _numCoefMaxThreshold_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (updating) return;
      updating = true;
      sourceAlg.CoefMaxThreshold = Convert.ToDouble(((NumericUpDown)sender).Value);
      _txtCoefMaxThreshold2.Value = Convert.ToDecimal(sourceAlg.CoefMaxThreshold);
      _txtCoefMaxThreshold1.Value = Convert.ToDecimal(sourceAlg.CoefMaxThreshold);
      Modify();
      updating = false;
    }
  }
}
