/*
 * Edits an integer Rectangle interval setting through four numeric boxes for X, Y, Width and
 * Height. The Width and Height captions are localized. The static constructor prepares the
 * localization scope, the shared provider and the assembly's locales before any instance reads
 * those captions. Attaching pushes the per-field minimum, maximum and step into the boxes, loads
 * the current value and hooks the change events. The MinMaxChanged and StepChanged handlers later
 * refresh the limits in the same field order, and detaching unhooks all three handlers.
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
  public sealed class RectangleSettingControlAttribute : SettingControlAttribute
  {
    public RectangleSettingControlAttribute()
    {
    }
    public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
    {
      var opt = RectangleSettingControl.CreateSettingControlOptions();
      ApplyBasicOptions(opt);
      return opt;
    }
  }

  public sealed class RectangleSettingControl : LabeledSettingControl<IIntervalSetting<Rectangle>, Rectangle, MultiUpDownControl>
  {
    public static readonly ISettingControlProvider Provider;
    private static LocalizationScope LocalizationScope { get; set; }
    /// <summary>
    /// Builds the lookup key by combining the class's LocalizationScope with name, then reads the
    /// string from the current locale.
    /// </summary>
    private static string GetString(string name)
    {
      return Locale.Current.GetString(LocalizationScope + name, null);
    }
    /// <summary>
    /// Runs before the first instance is built, so the scope is set and the assembly's locales are
    /// loaded by the time the constructor calls GetString.
    /// </summary>
    static RectangleSettingControl()
    {
      LocalizationScope = new LocalizationScope("Dalledor.Framework.SettingControls");
      Provider = new GenericSettingControlProvider<RectangleSettingControl>();
      Locales.LoadFromAssembly(typeof(RectangleSettingControl).Assembly);
    }

    public static NumericUpDownOptions CreateSettingControlOptions()
    {
      return new NumericUpDownOptions(Provider);
    }

    public RectangleSettingControl()
    {
      // The X and Y captions are fixed text, while the Width and Height captions come from the
      // current locale.
      ModificatorControl.Setup(new string[] {"X:", "Y:", GetString("Width"), GetString("Height")}, 2, 65);
      Height = 45;
    }

    protected override void AttachToSetting(IIntervalSetting<Rectangle> setting)
    {
      var minSize = SettingToControl(setting.Minimum);
      var maxSize = SettingToControl(setting.Maximum);
      var stepSize = SettingToControl(setting.Step);

      // Boxes map 0 to X, 1 to Y, 2 to Width and 3 to Height, and every handler and Value use this
      // same order. A minimum of (0,0,1,1) and a maximum of (100,100,50,50) give box 2 the limits
      // 1 and 50.
      ModificatorControl.SetMinMaxStep(0, minSize.X, maxSize.X, stepSize.X);
      ModificatorControl.SetMinMaxStep(1, minSize.Y, maxSize.Y, stepSize.Y);
      ModificatorControl.SetMinMaxStep(2, minSize.Width, maxSize.Width, stepSize.Width);
      ModificatorControl.SetMinMaxStep(3, minSize.Height, maxSize.Height, stepSize.Height);

      base.AttachToSetting(setting);

      ApplyExtendedControlSettings();

      // The limits are already set when the current value is written, and ValueChanged is hooked
      // only after this, so the initial load is not passed to DefaultOnChanged.
      Value = SettingToControl(setting.Value);

      ModificatorControl.ValueChanged += DefaultOnChanged;

      var options = (SettingControlOptionsEx<NumericUpDown>)setting.SettingControlOptions;
      if (options != null)
      {
        options.ApplyTo(ModificatorControl.GetModificator(0));
        options.ApplyTo(ModificatorControl.GetModificator(1));
        options.ApplyTo(ModificatorControl.GetModificator(2));
        options.ApplyTo(ModificatorControl.GetModificator(3));
      }

      setting.MinMaxChanged += OnMinMaxChanged;
      setting.StepChanged += OnStepChanged;
    }

    private void OnStepChanged(object sender, EventArgs e)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new EventHandler(OnStepChanged), sender, e);
        return;
      }

      var size = SettingToControl(((IIntervalSetting<Rectangle>)sender).Step);

      ModificatorControl.SetStep(0, size.X);
      ModificatorControl.SetStep(1, size.Y);
      ModificatorControl.SetStep(2, size.Width);
      ModificatorControl.SetStep(3, size.Height);
    }

    private void OnMinMaxChanged(object sender, EventArgs e)
    {
      // Setting events may arrive from another thread. The handler re-posts itself through
      // BeginInvoke and returns, so the four boxes are changed only on the control's thread.
      if (InvokeRequired)
      {
        BeginInvoke(new EventHandler(OnMinMaxChanged), sender, e);
        return;
      }

      var interval = (IIntervalSetting<Rectangle>) sender;

      var minRect = SettingToControl(interval.Minimum);
      var maxRect = SettingToControl(interval.Maximum);

      ModificatorControl.SetMinMax(0, minRect.X, maxRect.X);
      ModificatorControl.SetMinMax(1, minRect.Y, maxRect.Y);
      ModificatorControl.SetMinMax(2, minRect.Width, maxRect.Width);
      ModificatorControl.SetMinMax(3, minRect.Height, maxRect.Height);
    }

    protected override void DetachFromSetting(IIntervalSetting<Rectangle> setting)
    {
      base.DetachFromSetting(setting);

      ModificatorControl.ValueChanged -= DefaultOnChanged;

      setting.MinMaxChanged -= OnMinMaxChanged;
      setting.StepChanged -= OnStepChanged;
    }

    public override Rectangle Value
    {
      get { return new Rectangle((int)ModificatorControl[0], (int)ModificatorControl[1], (int)ModificatorControl[2], (int)ModificatorControl[3]); }
      set
      {
        ModificatorControl[0] = value.X;
        ModificatorControl[1] = value.Y;
        ModificatorControl[2] = value.Width;
        ModificatorControl[3] = value.Height;
      }
    }
  }
}
