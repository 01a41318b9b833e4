/*
 * Edits a SizeF interval setting through two numeric boxes with localized Width and Height
 * captions. The static constructor sets the localization scope, creates the shared provider and
 * loads the assembly's locales, so captions resolve when an instance is built. Attaching casts the
 * setting's float limits and step to decimal and sets them per box before the current value is
 * loaded and handlers are hooked. Later MinMaxChanged and StepChanged events refresh those limits,
 * and detaching unhooks all three handlers.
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
  public sealed class SizeFSettingControlAttribute : SettingControlAttribute
  {
    public SizeFSettingControlAttribute()
    {
    }
    public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
    {
      var opt = SizeFSettingControl.CreateSettingControlOptions();
      ApplyBasicOptions(opt);
      return opt;
    }
  }

  public sealed class SizeFSettingControl : LabeledSettingControl<IIntervalSetting<SizeF>, SizeF, MultiUpDownControl>
  {
    public static readonly ISettingControlProvider Provider;
    private static LocalizationScope LocalizationScope { get; set; }
    /// <summary>
    /// Combines the class's LocalizationScope with name to form the key and reads that string from
    /// the current locale.
    /// </summary>
    private static string GetString(string name)
    {
      return Locale.Current.GetString(LocalizationScope + name, null);
    }
    /// <summary>
    /// Completes before the constructor's GetString calls, so the scope and the loaded locales are
    /// available for the first instance.
    /// </summary>
    static SizeFSettingControl()
    {
      LocalizationScope = new LocalizationScope("Dalledor.Framework.SettingControls");
      Provider = new GenericSettingControlProvider<SizeFSettingControl>();
      Locales.LoadFromAssembly(typeof(SizeFSettingControl).Assembly);
    }

    public static NumericUpDownOptions CreateSettingControlOptions()
    {
      return new NumericUpDownOptions(Provider);
    }

    public SizeFSettingControl()
    {
      ModificatorControl.Setup(new string[]{GetString("Width"), GetString("Height")}, 2, 65);
    }

    protected override void AttachToSetting(IIntervalSetting<SizeF> setting)
    {
      var minSize = SettingToControl(setting.Minimum);
      var maxSize = SettingToControl(setting.Maximum);
      var stepSize = SettingToControl(setting.Step);
    
      // Box 0 holds Width and box 1 holds Height. The float to decimal casts throw
      // OverflowException on NaN, infinity or out-of-range values.
      ModificatorControl.SetMinMaxStep(0, (decimal)minSize.Width, (decimal)maxSize.Width, (decimal)stepSize.Width);
      ModificatorControl.SetMinMaxStep(1, (decimal)minSize.Height, (decimal)maxSize.Height, (decimal)stepSize.Height);

      base.AttachToSetting(setting);

      ApplyExtendedControlSettings();

      // The limits are set before the current value is written, and ValueChanged is subscribed
      // only afterwards, so this initial load bypasses DefaultOnChanged.
      Value = SettingToControl(setting.Value);

      ModificatorControl.ValueChanged += DefaultOnChanged;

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
      // Setting events may be raised off the UI thread. The handler re-posts itself through
      // BeginInvoke and returns, so the step changes only on the control's thread.
      if (InvokeRequired)
      {
        BeginInvoke(new EventHandler(OnStepChanged), sender, e);
        return;
      }

      var size = SettingToControl(((IIntervalSetting<SizeF>)sender).Step);

      ModificatorControl.SetStep(0, (decimal)size.Width);
      ModificatorControl.SetStep(1, (decimal)size.Height);
    }

    private void OnMinMaxChanged(object sender, EventArgs e)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new EventHandler(OnMinMaxChanged), sender, e);
        return;
      }

      var interval = (IIntervalSetting<SizeF>)sender;

      var minSize = SettingToControl(interval.Minimum);
      var maxSize = SettingToControl(interval.Maximum);

      ModificatorControl.SetMinMax(0, (decimal)minSize.Width, (decimal)maxSize.Width);
      ModificatorControl.SetMinMax(1, (decimal)minSize.Height, (decimal)maxSize.Height);
    }

    protected override void DetachFromSetting(IIntervalSetting<SizeF> setting)
    {
      base.DetachFromSetting(setting);

      ModificatorControl.ValueChanged -= DefaultOnChanged;

      setting.MinMaxChanged -= OnMinMaxChanged;
      setting.StepChanged -= OnStepChanged;
    }

    public override SizeF Value
    {
      // Each box is read, converted through decimal to float, and combined into a SizeF. Decimal
      // to float conversion keeps only about seven significant digits.
      get { return new SizeF((float)(decimal)ModificatorControl[0], (float)(decimal)ModificatorControl[1]); }
      set
      {
        ModificatorControl[0] = (decimal)value.Width;
        ModificatorControl[1] = (decimal)value.Height;
      }
    }
  }
}
