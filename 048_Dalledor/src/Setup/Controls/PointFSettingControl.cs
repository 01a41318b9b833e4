/*
 * Edits a PointF interval setting through two numeric fields, X at index 0 and Y at index 1. On
 * attach, the setting's minimum, maximum and step go into both fields, the value is shown, and
 * edits are forwarded through DefaultOnChanged. Later MinMaxChanged and StepChanged events refresh
 * the limits and are marshalled onto the UI thread. Detach removes the same three subscriptions
 * that attach adds. Components cross between float and decimal in both directions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls
{
    public sealed class PointFSettingControlAttribute : SettingControlAttribute
    {
        public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
        {
            var options = PointFSettingControl.CreateSettingControlOptions();
            ApplyBasicOptions(options);
            return options;
        }
    }
    public sealed class PointFSettingControl : LabeledSettingControl<IIntervalSetting<PointF>, PointF, MultiUpDownControl>
    {
        public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<PointFSettingControl>();

        public static NumericUpDownOptions CreateSettingControlOptions() => new NumericUpDownOptions(Provider);

        public PointFSettingControl()
        {
            ModificatorControl.Setup(new[] { "X:", "Y:" }, 2, 65);
        }

        protected override void AttachToSetting(IIntervalSetting<PointF> setting)
        {
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);
            var step = SettingToControl(setting.Step);
            // Limits are set before base.AttachToSetting and the Value write, so the value below
            // is written against the setting's own range rather than whatever range the fields
            // held before.
            ModificatorControl.SetMinMaxStep(0,
                (decimal)minimum.X,
                (decimal)maximum.X,
                (decimal)step.X);
            ModificatorControl.SetMinMaxStep(1,
                (decimal)minimum.Y,
                (decimal)maximum.Y,
                (decimal)step.Y);
            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();
            Value = SettingToControl(setting.Value);
            ModificatorControl.ValueChanged += DefaultOnChanged;
            // Only options of type SettingControlOptionsEx<NumericUpDown> are copied onto each
            // inner field, after ApplyExtendedControlSettings. Any other options type is skipped
            // here.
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
            // When the setting raises the event off the UI thread, the call is queued with
            // BeginInvoke. The handler then runs again on the UI thread, where InvokeRequired is
            // false.
            if (InvokeRequired)
            {
                BeginInvoke(OnStepChanged, sender, e);
                return;
            }
            var step = SettingToControl(((IIntervalSetting<PointF>)sender).Step);
            ModificatorControl.SetStep(0, (decimal)step.X);
            ModificatorControl.SetStep(1, (decimal)step.Y);
        }

        private void OnMinMaxChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(OnMinMaxChanged, sender, e);
                return;
            }
            var setting = (IIntervalSetting<PointF>)sender;
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);
            ModificatorControl.SetMinMax(0, (decimal)minimum.X, (decimal)maximum.X);
            ModificatorControl.SetMinMax(1, (decimal)minimum.Y, (decimal)maximum.Y);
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
            // Reading back converts each decimal field to float, which can round a value that has
            // more digits than float holds.
            get => new PointF((float)ModificatorControl[0],
                                (float)ModificatorControl[1]);
            set
            {
                // A NaN or infinite component makes the decimal cast throw OverflowException.
                ModificatorControl[0] = (decimal)value.X;
                ModificatorControl[1] = (decimal)value.Y;
            }
        }
    }
}
