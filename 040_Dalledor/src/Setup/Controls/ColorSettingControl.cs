/*
 * Binds a Color setting to a ColorButton shown beside a label. The attribute builds options from
 * the control's static provider and then applies the basic options. Attaching copies the setting's
 * value into the button and then subscribes to ColorChanged, and detaching unsubscribes, so button
 * edits reach DefaultOnChanged only while a setting is attached.
 */
using System;
using System.Drawing;
using Dalledor.Controls;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls
{
    public sealed class ColorSettingControlAttribute : SettingControlAttribute
    {
        public ColorSettingControlAttribute()
        {
        }

        public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
        {
            var options = ColorSettingControl.CreateSettingControlOptions();
            ApplyBasicOptions(options);

            return options;
        }
    }

    /// <summary>
    /// Setting control for <see cref="Color"/>. <br/>
    /// Type: <see cref="ISetting{T}"/>. <br/>
    /// Control: <see cref="ColorButton"/>.
    /// </summary>
    public sealed class ColorSettingControl : LabeledSettingControl<ISetting<Color>, Color, ColorButton>
    {
        public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<ColorSettingControl>();

        public static ColorButtonOptions CreateSettingControlOptions()
        {
            return new ColorButtonOptions(Provider);
        }

        protected override void AttachToSetting(ISetting<Color> setting)
        {
            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();

            // The value is written before ColorChanged is hooked, so loading the initial color
            // raises no change through DefaultOnChanged.
            Value = SettingToControl(setting.Value);
            ModificatorControl.ColorChanged += DefaultOnChanged;
        }

        protected override void DetachFromSetting(ISetting<Color> setting)
        {
            base.DetachFromSetting(setting);

            ModificatorControl.ColorChanged -= DefaultOnChanged;
        }

        public override Color Value
        {
            get { return ModificatorControl.Color; }
            set { ModificatorControl.Color = value; }
        }
    }
}
