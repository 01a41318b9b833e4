/*
 * Edits a RectangleF interval setting through four numeric fields: X, Y, width and height at
 * indexes 0 to 3, with the width and height labels taken from the current locale. Attach sets each
 * field's range and step from the setting, writes the value and forwards edits through
 * DefaultOnChanged. It then tracks MinMaxChanged and StepChanged, marshalling them onto the UI
 * thread. Detach removes those same subscriptions. Each component crosses between float and
 * decimal.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls
{
    public sealed class RectangleFSettingControlAttribute : SettingControlAttribute
    {
        public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
        {
            var options = RectangleFSettingControl.CreateSettingControlOptions();
            ApplyBasicOptions(options);
            return options;
        }
    }

    public sealed class RectangleFSettingControl : LabeledSettingControl<IIntervalSetting<RectangleF>, RectangleF, MultiUpDownControl>
    {
        public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<RectangleFSettingControl>();

        /// <summary>
        /// This is the scope under which the Width and Height labels are looked up; GetString
        /// combines it with the key name.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Framework.SettingControls");

        /// <summary>
        /// Loads the locales held in this assembly. The static constructor runs before the first
        /// instance is built, so the labels can be resolved in the constructor.
        /// </summary>
        static RectangleFSettingControl()
        {
            Locales.LoadFromAssembly(typeof(RectangleFSettingControl).Assembly);
        }

        private static string GetString(string name) => Locale.Current.GetString(LocalizationScope + name);

        public static NumericUpDownOptions CreateSettingControlOptions() => new NumericUpDownOptions(Provider);

        public RectangleFSettingControl()
        {
            // Labels are resolved once here, so a control shows the locale that was current when
            // it was created. Only the four-field controls set Height, here to 45.
            ModificatorControl.Setup(new[] { "X:", "Y:", GetString("Width"), GetString("Height") }, 2, 65);
            Height = 45;
        }

        protected override void AttachToSetting(IIntervalSetting<RectangleF> setting)
        {
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);
            var step = SettingToControl(setting.Step);
            // Each rectangle part maps to one field index. Limits are set before the value, so the
            // value is written against this setting's own range.
            ModificatorControl.SetMinMaxStep(0,
                (decimal)minimum.X,
                (decimal)maximum.X,
                (decimal)step.X);
            ModificatorControl.SetMinMaxStep(1,
                (decimal)minimum.Y,
                (decimal)maximum.Y,
                (decimal)step.Y);
            ModificatorControl.SetMinMaxStep(2,
                (decimal)minimum.Width,
                (decimal)maximum.Width,
                (decimal)step.Width);
            ModificatorControl.SetMinMaxStep(3,
                (decimal)minimum.Height,
                (decimal)maximum.Height,
                (decimal)step.Height);
            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();
            Value = SettingToControl(setting.Value);
            ModificatorControl.ValueChanged += DefaultOnChanged;
            // Only SettingControlOptionsEx<NumericUpDown> options are copied to all four fields,
            // after ApplyExtendedControlSettings; other option types are skipped.
            if (setting.SettingControlOptions is SettingControlOptionsEx<NumericUpDown> baseControlOptions)
            {
                baseControlOptions.ApplyTo(ModificatorControl.GetModificator(0));
                baseControlOptions.ApplyTo(ModificatorControl.GetModificator(1));
                baseControlOptions.ApplyTo(ModificatorControl.GetModificator(2));
                baseControlOptions.ApplyTo(ModificatorControl.GetModificator(3));
            }
            setting.MinMaxChanged += OnMinMaxChanged;
            setting.StepChanged += OnStepChanged;
        }

        private void OnStepChanged(object sender, EventArgs e)
        {
            // Events raised off the UI thread are queued with BeginInvoke, and this handler
            // re-enters there with InvokeRequired false.
            if (InvokeRequired)
            {
                BeginInvoke(OnStepChanged, sender, e);
                return;
            }
            var step = SettingToControl(((IIntervalSetting<RectangleF>)sender).Step);
            ModificatorControl.SetStep(0, (decimal)step.X);
            ModificatorControl.SetStep(1, (decimal)step.Y);
            ModificatorControl.SetStep(2, (decimal)step.Width);
            ModificatorControl.SetStep(3, (decimal)step.Height);
        }

        private void OnMinMaxChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(OnMinMaxChanged, sender, e);
                return;
            }
            // Both limits are re-read from the sender, so one event refreshes all four fields even
            // if only one bound changed.
            var setting = (IIntervalSetting<RectangleF>)sender;
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);
            ModificatorControl.SetMinMax(0, (decimal)minimum.X, (decimal)maximum.X);
            ModificatorControl.SetMinMax(1, (decimal)minimum.Y, (decimal)maximum.Y);
            ModificatorControl.SetMinMax(2, (decimal)minimum.Width, (decimal)maximum.Width);
            ModificatorControl.SetMinMax(3, (decimal)minimum.Height, (decimal)maximum.Height);
        }

        protected override void DetachFromSetting(IIntervalSetting<RectangleF> setting)
        {
            // Undoes each subscription from AttachToSetting; leaving one in place would keep the
            // setting calling into a detached control.
            base.DetachFromSetting(setting);
            ModificatorControl.ValueChanged -= DefaultOnChanged;
            setting.MinMaxChanged -= OnMinMaxChanged;
            setting.StepChanged -= OnStepChanged;
        }

        public override RectangleF Value
        {
            // Converting decimals back to float can round a component written with more precision
            // than float holds.
            get => new RectangleF(
                (float)ModificatorControl[0],
                (float)ModificatorControl[1],
                (float)ModificatorControl[2],
                (float)ModificatorControl[3]);
            set
            {
                // A NaN or infinite component makes its decimal cast throw OverflowException, and
                // any fields already written in this setter stay changed.
                ModificatorControl[0] = (decimal)value.X;
                ModificatorControl[1] = (decimal)value.Y;
                ModificatorControl[2] = (decimal)value.Width;
                ModificatorControl[3] = (decimal)value.Height;
            }
        }
    }
}
