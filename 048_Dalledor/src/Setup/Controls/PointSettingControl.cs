/*
 * Edits a Point interval setting through two numeric fields, X at index 0 and Y at index 1. Attach
 * pushes the setting's minimum, maximum and step into both fields, shows the value and forwards
 * edits through DefaultOnChanged. It then follows MinMaxChanged and StepChanged on the UI thread,
 * and detach undoes each of those subscriptions. Int components widen to decimal without loss.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls
{
    public sealed class PointSettingControlAttribute : SettingControlAttribute
    {
        public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
        {
            var options = PointSettingControl.CreateSettingControlOptions();
            ApplyBasicOptions(options);
            return options;
        }
    }
    public sealed class PointSettingControl : LabeledSettingControl<IIntervalSetting<Point>, Point, MultiUpDownControl>
    {
        public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<PointSettingControl>();

        public static NumericUpDownOptions CreateSettingControlOptions() => new NumericUpDownOptions(Provider);

        public PointSettingControl()
        {
            ModificatorControl.Setup(new[] { "X:", "Y:" }, 2, 65);
        }

        protected override void AttachToSetting(IIntervalSetting<Point> setting)
        {
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);
            var step = SettingToControl(setting.Step);
            // Range and step are applied before the value is written. ValueChanged is hooked only
            // after that write, so loading the initial point does not report a change through this
            // subscription.
            ModificatorControl.SetMinMaxStep(0,
                minimum.X,
                maximum.X,
                step.X);
            ModificatorControl.SetMinMaxStep(1,
                minimum.Y,
                maximum.Y,
                step.Y);
            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();
            Value = SettingToControl(setting.Value);
            ModificatorControl.ValueChanged += DefaultOnChanged;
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
            if (InvokeRequired)
            {
                // Off the UI thread the call is queued with BeginInvoke and returns. The queued
                // call re-enters with InvokeRequired false.
                BeginInvoke(OnStepChanged, sender, e);
                return;
            }
            var step = SettingToControl(((IIntervalSetting<Point>)sender).Step);
            ModificatorControl.SetStep(0, step.X);
            ModificatorControl.SetStep(1, step.Y);
        }

        private void OnMinMaxChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(OnMinMaxChanged, sender, e);
                return;
            }
            // The sender is cast directly, so this handler expects only IIntervalSetting<Point>
            // senders; another type throws InvalidCastException.
            var setting = (IIntervalSetting<Point>)sender;
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);
            ModificatorControl.SetMinMax(0, minimum.X, maximum.X);
            ModificatorControl.SetMinMax(1, minimum.Y, maximum.Y);
        }

        protected override void DetachFromSetting(IIntervalSetting<Point> setting)
        {
            // Every subscription added in AttachToSetting is removed here, so a detached setting
            // no longer holds handlers that update this control.
            base.DetachFromSetting(setting);
            ModificatorControl.ValueChanged -= DefaultOnChanged;
            setting.MinMaxChanged -= OnMinMaxChanged;
            setting.StepChanged -= OnStepChanged;
        }

        public override Point Value
        {
            // The decimal-to-int casts drop any fraction toward zero, for example a field holding
            // 12.7 reads as 12. They throw OverflowException beyond the int range.
            get => new Point((int)ModificatorControl[0],
                                (int)ModificatorControl[1]);
            set
            {
                ModificatorControl[0] = value.X;
                ModificatorControl[1] = value.Y;
            }
        }
    }
}
