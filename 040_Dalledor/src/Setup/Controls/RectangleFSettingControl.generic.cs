/*
 * Supplies the options for RectangleF settings: it asks RectangleFSettingControl for
 * NumericUpDownOptions and applies the attribute's basic options before returning them.
 */
namespace Dalledor.Setup.Controls
{
  using System;
  using System.Windows.Forms;
  using Dalledor.Setup.Settings;

  /// <summary>
  /// Configures setting control
  /// </summary>
  public sealed class RectangleFSettingControlAttribute : SettingControlAttribute
  {
    public RectangleFSettingControlAttribute()
    {
    }
    public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
    {
      var opt = RectangleFSettingControl.CreateSettingControlOptions();
      ApplyBasicOptions(opt);
      return opt;
    }
  }
}
