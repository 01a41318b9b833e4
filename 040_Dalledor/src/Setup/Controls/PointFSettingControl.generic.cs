/*
 * Edits a PointF interval setting through two numeric boxes labelled X and Y. On attach, the
 * setting's minimum, maximum and step pass through SettingToControl, are cast from float to
 * decimal and are set per axis on the MultiUpDownControl. Only then is the current value loaded
 * and the change events hooked. Later MinMaxChanged and StepChanged events update the same limits,
 * detach unhooks all three handlers, and Value reads the two boxes back into a PointF.
 */
namespace Dalledor.Setup.Controls
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using Dalledor.Setup.Settings;

  /// <summary>
  /// Configures setting control
  /// </summary>
  public sealed class PointFSettingControlAttribute : SettingControlAttribute
  {
    public PointFSettingControlAttribute()
    {
    }
    public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
    {
      var opt = PointFSettingControl.CreateSettingControlOptions();
      ApplyBasicOptions(opt);
      return opt;
    }
  }

  public sealed class PointFSettingControl : LabeledSettingControl<IIntervalSetting<PointF>, PointF, MultiUpDownControl>
  {
    public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<PointFSettingControl>();

    public static NumericUpDownOptions CreateSettingControlOptions()
    {
      return new NumericUpDownOptions(Provider);
    }

    public PointFSettingControl()
    {
      ModificatorControl.Setup(new string[]{"X:", "Y:"}, 2, 65);
    }

    protected override void AttachToSetting(IIntervalSetting<PointF> setting)
    {
      var minSize = SettingToControl(setting.Minimum);
      var maxSize = SettingToControl(setting.Maximum);
      var stepSize = SettingToControl(setting.Step);

      // Index 0 is X and index 1 is Y throughout. The float to decimal cast throws
      // OverflowException for NaN, infinity or values beyond decimal's range.
      ModificatorControl.SetMinMaxStep(0, (decimal)minSize.X, (decimal)maxSize.X, (decimal)stepSize.X);
      ModificatorControl.SetMinMaxStep(1, (decimal)minSize.Y, (decimal)maxSize.Y, (decimal)stepSize.Y);

      base.AttachToSetting(setting);

      ApplyExtendedControlSettings();

      // The limits are in place before the current value is written, and ValueChanged is hooked
      // only afterwards, so this initial load does not go through DefaultOnChanged.
      Value = SettingToControl(setting.Value);

      ModificatorControl.ValueChanged += DefaultOnChanged;

      // Both boxes get the same NumericUpDown options; options of any other type are skipped.
      var options = setting.SettingControlOptions as SettingControlOptionsEx<NumericUpDown>;
      if (options != null)
      {
        options.ApplyTo(ModificatorControl.GetModificator(0));
        options.ApplyTo(ModificatorControl.GetModificator(1));
      }
      
      setting.MinMaxChanged += OnMinMaxChanged;
      setting.StepChanged += OnStepChanged;
    }

    private void OnStepChanged(object sender, EventArgs e)
    {
      // Setting events may arrive off the UI thread. The handler re-posts itself with BeginInvoke
      // and returns, so the limits change only on the control's own thread.
      if (InvokeRequired)
      {
        BeginInvoke(new EventHandler(OnStepChanged), sender, e);
        return;
      }

      var size = SettingToControl(((IIntervalSetting<PointF>)sender).Step);

      ModificatorControl.SetStep(0, (decimal)size.X);
      ModificatorControl.SetStep(1, (decimal)size.Y);
    }

    private void OnMinMaxChanged(object sender, EventArgs e)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new EventHandler(OnMinMaxChanged), sender, e);
        return;
      }

      var interval = (IIntervalSetting<PointF>)sender;

      var minPoint = SettingToControl(interval.Minimum);
      var maxPoint = SettingToControl(interval.Maximum);

      ModificatorControl.SetMinMax(0, (decimal)minPoint.X, (decimal)maxPoint.X);
      ModificatorControl.SetMinMax(1, (decimal)minPoint.Y, (decimal)maxPoint.Y);
    }

    protected override void DetachFromSetting(IIntervalSetting<PointF> setting)
    {
      base.DetachFromSetting(setting);

      ModificatorControl.ValueChanged -= DefaultOnChanged;

      setting.MinMaxChanged -= OnMinMaxChanged;
      setting.StepChanged -= OnStepChanged;
    }

    public override PointF Value
    {
      get { return new PointF((float)(decimal)ModificatorControl[0], (float)(decimal)ModificatorControl[1]); }
      set
      {
        ModificatorControl[0] = (decimal)value.X;
        ModificatorControl[1] = (decimal)value.Y;
      }
    }
  }
}
