/*
 * Edits an integer Point interval setting through two numeric boxes labelled X and Y. Attaching
 * converts the setting's minimum, maximum and step with SettingToControl and sets them per axis
 * before the current value is loaded and handlers are hooked. The MinMaxChanged and StepChanged
 * handlers later refresh those limits, and detaching removes all three subscriptions. Value maps
 * the two boxes to and from a Point.
 */
namespace Dalledor.Setup.Controls
{
  using System;
  using System.Windows.Forms;
  using Dalledor.Setup.Settings;
  using System.Drawing;

  /// <summary>
  /// Configures setting control
  /// </summary>
  public sealed class PointSettingControlAttribute : SettingControlAttribute
  {
    public PointSettingControlAttribute()
    {
    }
    public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
    {
      var opt = PointSettingControl.CreateSettingControlOptions();
      ApplyBasicOptions(opt);
      return opt;
    }
  }

  public sealed class PointSettingControl : LabeledSettingControl<IIntervalSetting<Point>, Point, MultiUpDownControl>
  {
    public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<PointSettingControl>();

    public static NumericUpDownOptions CreateSettingControlOptions()
    {
      return new NumericUpDownOptions(Provider);
    }

    public PointSettingControl()
    {
      ModificatorControl.Setup(new string[]{"X:", "Y:"}, 2, 65);
    }

    protected override void AttachToSetting(IIntervalSetting<Point> setting)
    {
      var minSize = SettingToControl(setting.Minimum);
      var maxSize = SettingToControl(setting.Maximum);
      var stepSize = SettingToControl(setting.Step);

      // Point components are ints and are passed without a cast. Box 0 holds X and box 1 holds Y
      // in every method below.
      ModificatorControl.SetMinMaxStep(0, minSize.X, maxSize.X, stepSize.X);
      ModificatorControl.SetMinMaxStep(1, minSize.Y, maxSize.Y, stepSize.Y);

      base.AttachToSetting(setting);

      ApplyExtendedControlSettings();

      // The limits are set before the current value is written, and ValueChanged is hooked only
      // afterwards, so this initial load is not reported through DefaultOnChanged.
      Value = SettingToControl(setting.Value);

      ModificatorControl.ValueChanged += DefaultOnChanged;

      // When the options object is null nothing is applied; otherwise both boxes receive the same
      // settings.
      var options = (SettingControlOptionsEx<NumericUpDown>)(setting.SettingControlOptions);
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
      // Setting events may be raised on another thread. The handler re-posts itself to the
      // control's thread with BeginInvoke and returns without touching the boxes.
      if (InvokeRequired)
      {
        BeginInvoke(new EventHandler(OnStepChanged), sender, e);
        return;
      }

      var size = SettingToControl(((IIntervalSetting<Point>)sender).Step);

      ModificatorControl.SetStep(0, size.X);
      ModificatorControl.SetStep(1, size.Y);
    }

    private void OnMinMaxChanged(object sender, EventArgs e)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new EventHandler(OnMinMaxChanged), sender, e);
        return;
      }

      var interval = (IIntervalSetting<Point>)sender;

      var minPoint = SettingToControl(interval.Minimum);
      var maxPoint = SettingToControl(interval.Maximum);

      ModificatorControl.SetMinMax(0, minPoint.X, maxPoint.X);
      ModificatorControl.SetMinMax(1, minPoint.Y, maxPoint.Y);
    }

    protected override void DetachFromSetting(IIntervalSetting<Point> setting)
    {
      base.DetachFromSetting(setting);

      ModificatorControl.ValueChanged -= DefaultOnChanged;

      setting.MinMaxChanged -= OnMinMaxChanged;
      setting.StepChanged -= OnStepChanged;
    }

    public override Point Value
    {
      get { return new Point((int)ModificatorControl[0], (int)ModificatorControl[1]); }
      set
      {
        ModificatorControl[0] = value.X;
        ModificatorControl[1] = value.Y;
      }
    }
  }
}
