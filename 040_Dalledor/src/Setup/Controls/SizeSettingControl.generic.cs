/*
 * Edits an integer Size interval setting through two numeric boxes captioned with localized Width
 * and Height strings. A static constructor prepares the localization scope, the shared provider
 * and the assembly's locales before any instance reads its captions. On attach, the setting's
 * limits and step are set on each box, the current value is loaded and the change events are
 * hooked. The interval events keep the limits current until detach removes the handlers.
 */
namespace Dalledor.Setup.Controls
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using Dalledor.Setup.Settings;
  using System.Reflection;
  using Dalledor.Localization;

  /// <summary>
  /// Configures setting control
  /// </summary>
  public sealed class SizeSettingControlAttribute : SettingControlAttribute
  {
    public SizeSettingControlAttribute()
    {
    }
    public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
    {
      var opt = SizeSettingControl.CreateSettingControlOptions();
      ApplyBasicOptions(opt);
      return opt;
    }
  }

  public sealed class SizeSettingControl : LabeledSettingControl<IIntervalSetting<Size>, Size, MultiUpDownControl>
  {
    public static readonly ISettingControlProvider Provider;
    private static LocalizationScope LocalizationScope { get; set; }
    /// <summary>
    /// Forms the key by combining the class's LocalizationScope with name and reads that string
    /// from the current locale.
    /// </summary>
    private static string GetString(string name)
    {
      return Locale.Current.GetString(LocalizationScope + name, null);
    }
    /// <summary>
    /// Runs before the first instance, so the constructor's GetString calls find the scope set and
    /// the locales loaded.
    /// </summary>
    static SizeSettingControl()
    {
      LocalizationScope = new LocalizationScope("Dalledor.Framework.SettingControls");
      Provider = new GenericSettingControlProvider<SizeSettingControl>();
      Locales.LoadFromAssembly(typeof(SizeSettingControl).Assembly);
    }

    public static NumericUpDownOptions CreateSettingControlOptions()
    {
      return new NumericUpDownOptions(Provider);
    }

    public SizeSettingControl()
    {
      ModificatorControl.Setup(new string[]{GetString("Width"), GetString("Height")}, 2, 65);
    }

    protected override void AttachToSetting(IIntervalSetting<Size> setting)
    {
      var minSize = SettingToControl(setting.Minimum);
      var maxSize = SettingToControl(setting.Maximum);
      var stepSize = SettingToControl(setting.Step);

      // Box 0 holds Width and box 1 holds Height in this method, both handlers and Value.
      ModificatorControl.SetMinMaxStep(0, minSize.Width, maxSize.Width, stepSize.Width);
      ModificatorControl.SetMinMaxStep(1, minSize.Height, maxSize.Height, stepSize.Height);

      base.AttachToSetting(setting);
      ApplyExtendedControlSettings();

      // The limits precede the initial value, and ValueChanged is hooked only afterwards, so
      // loading the value is not reported through DefaultOnChanged.
      Value = SettingToControl(setting.Value);

      ModificatorControl.ValueChanged += DefaultOnChanged;

      // When the options object is null, both boxes keep their settings; otherwise each box gets
      // the same options.
      var options = (SettingControlOptionsEx<NumericUpDown>)setting.SettingControlOptions;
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
      // Setting events may come from another thread. The handler re-posts itself with BeginInvoke
      // and returns, so the boxes are updated only on the control's thread.
      if (InvokeRequired)
      {
        BeginInvoke(new EventHandler(OnStepChanged), sender, e);
        return;
      }

      var size = SettingToControl(((IIntervalSetting<Size>)sender).Step);

      ModificatorControl.SetStep(0, size.Width);
      ModificatorControl.SetStep(1, size.Height);
    }

    private void OnMinMaxChanged(object sender, EventArgs e)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new EventHandler(OnMinMaxChanged), sender, e);
        return;
      }

      var interval = (IIntervalSetting<Size>)sender;

      var minSize = SettingToControl(interval.Minimum);
      var maxSize = SettingToControl(interval.Maximum);

      ModificatorControl.SetMinMax(0, minSize.Width, maxSize.Width);
      ModificatorControl.SetMinMax(1, minSize.Height, maxSize.Height);
    }

    protected override void DetachFromSetting(IIntervalSetting<Size> setting)
    {
      base.DetachFromSetting(setting);
      ModificatorControl.ValueChanged -= DefaultOnChanged;
      setting.MinMaxChanged -= OnMinMaxChanged;
      setting.StepChanged -= OnStepChanged;
    }

    public override Size Value
    {
      get { return new Size((int)ModificatorControl[0], (int)ModificatorControl[1]); }
      set
      {
        ModificatorControl[0] = value.Width;
        ModificatorControl[1] = value.Height;
      }
    }
  }
}
