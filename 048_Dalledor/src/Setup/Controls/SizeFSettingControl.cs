/*
 * Edits a SizeF interval setting through two numeric fields, width at index 0 and height at index
 * 1, both labelled from the current locale. Attach pushes the setting's minimum, maximum and step
 * into the fields, writes the value and forwards edits through DefaultOnChanged. It then follows
 * MinMaxChanged and StepChanged on the UI thread, and detach removes each of those subscriptions.
 * Components cross between float and decimal.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls
{
    public sealed class SizeFSettingControlAttribute : SettingControlAttribute
    {
        /// <summary>
        /// The setting and parameter types are ignored. Each call returns new options bound to
        /// SizeFSettingControl.Provider, with the basic options applied.
        /// </summary>
        public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
        {
            var options = SizeFSettingControl.CreateSettingControlOptions();
            ApplyBasicOptions(options);
            return options;
        }
    }

    public sealed class SizeFSettingControl : LabeledSettingControl<IIntervalSetting<SizeF>, SizeF, MultiUpDownControl>
    {
        public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<SizeFSettingControl>();

        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Framework.SettingControls");

        /// <summary>
        /// Loads this assembly's locales before any instance resolves its labels.
        /// </summary>
        static SizeFSettingControl()
        {
            Locales.LoadFromAssembly(typeof(SizeFSettingControl).Assembly);
        }

        private static string GetString(string name) => Locale.Current.GetString(LocalizationScope + name);

        public static NumericUpDownOptions CreateSettingControlOptions() => new NumericUpDownOptions(Provider);

        public SizeFSettingControl()
        {
            // Both labels come from the locale current at construction. Unlike the rectangle
            // controls, this constructor does not change Height.
            ModificatorControl.Setup(new[] { GetString("Width"), GetString("Height") }, 2, 65);
        }

        protected override void AttachToSetting(IIntervalSetting<SizeF> setting)
        {
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);
            var step = SettingToControl(setting.Step);
            // Width limits go to field 0 and height limits to field 1. They are set ahead of the
            // Value write, so the value is checked against this setting's range.
            ModificatorControl.SetMinMaxStep(0,
                (decimal)minimum.Width,
                (decimal)maximum.Width,
                (decimal)step.Width);
            ModificatorControl.SetMinMaxStep(1,
                (decimal)minimum.Height,
                (decimal)maximum.Height,
                (decimal)step.Height);
            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();
            Value = SettingToControl(setting.Value);
            ModificatorControl.ValueChanged += DefaultOnChanged;
            // Only SettingControlOptionsEx<NumericUpDown> options are copied to both fields; other
            // option types are skipped.
            if (setting.SettingControlOptions is SettingControlOptionsEx<NumericUpDown> baseControlOptions)
            {
                baseControlOptions.ApplyTo(ModificatorControl.GetModificator(0));
                baseControlOptions.ApplyTo(ModificatorControl.GetModificator(1));
            }
            setting.MinMaxChanged += OnMinMaxChanged;
            setting.StepChanged += OnStepChanged;
        }

        private void OnStepChanged(object sender, EventArgs e)
        {
            // A cross-thread event is queued with BeginInvoke and handled again on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(OnStepChanged, sender, e);
                return;
            }
            var step = SettingToControl(((IIntervalSetting<SizeF>)sender).Step);
            ModificatorControl.SetStep(0, (decimal)step.Width);
            ModificatorControl.SetStep(1, (decimal)step.Height);
        }

        private void OnMinMaxChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(OnMinMaxChanged, sender, e);
                return;
            }
            // The sender is cast directly and both bounds are re-read, so one event refreshes both
            // fields.
            var setting = (IIntervalSetting<SizeF>)sender;
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);
            ModificatorControl.SetMinMax(0, (decimal)minimum.Width, (decimal)maximum.Width);
            ModificatorControl.SetMinMax(1, (decimal)minimum.Height, (decimal)maximum.Height);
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
            get => new SizeF((float)ModificatorControl[0],
                                (float)ModificatorControl[1]);
            set
            {
                // A NaN or infinite width or height makes the decimal cast throw
                // OverflowException. Reading back to float can round the value.
                ModificatorControl[0] = (decimal)value.Width;
                ModificatorControl[1] = (decimal)value.Height;
            }
        }
    }
}
