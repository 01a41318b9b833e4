/*
 * Edits a Color setting through a ColorButton. The attribute builds ColorButtonOptions tied to the
 * shared Provider. On attach, the control copies the setting's value into the button and then
 * listens for ColorChanged until it is detached.
 */
using System;
using System.Drawing;
using Dalledor.Controls;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls
{
    public sealed class ColorSettingControlAttribute : SettingControlAttribute
    {
        public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
        {
            // settingType and parameterType are not used, so each call returns new options for the
            // same shared Provider.
            var options = ColorSettingControl.CreateSettingControlOptions();
            ApplyBasicOptions(options);
            return options;
        }
    }

    public sealed class ColorSettingControl : LabeledSettingControl<ISetting<Color>, Color, ColorButton>
    {
        public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<ColorSettingControl>();

        public static ColorButtonOptions CreateSettingControlOptions() => new ColorButtonOptions(Provider);

        protected override void AttachToSetting(ISetting<Color> setting)
        {
            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();
            Value = SettingToControl(setting.Value);
            // This is subscribed after the initial Value write, so loading the stored color does
            // not reach DefaultOnChanged through this handler.
            ModificatorControl.ColorChanged += DefaultOnChanged;
        }

        protected override void DetachFromSetting(ISetting<Color> setting)
        {
            base.DetachFromSetting(setting);
            ModificatorControl.ColorChanged -= DefaultOnChanged;
        }

        public override Color Value
        {
            get => ModificatorControl.Color;
            set => ModificatorControl.Color = value;
        }
    }
}
