/*
 * Edits a Size interval setting through two numeric fields, width at index 0 and height at index
 * 1, labelled from the current locale. Attach copies the setting's range and step into the fields,
 * writes the value and forwards edits through DefaultOnChanged. It then follows MinMaxChanged and
 * StepChanged on the UI thread, where each handler checks the sender type and whether the inner
 * control is disposed. Detach removes those subscriptions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls
{
    public sealed class SizeSettingControl : LabeledSettingControl<IIntervalSetting<Size>, Size, MultiUpDownControl>
    {
        public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<SizeSettingControl>();

        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Framework.SettingControls");

        /// <summary>
        /// Loads this assembly's locales before the first instance resolves its labels.
        /// </summary>
        static SizeSettingControl()
        {
            Locales.LoadFromAssembly(typeof(SizeSettingControl).Assembly);
        }

        private static string GetString(string name) => Locale.Current.GetString(LocalizationScope + name);

        public static NumericUpDownOptions CreateSettingControlOptions() => new NumericUpDownOptions(Provider);

        public SizeSettingControl()
        {
            ModificatorControl.Setup(new[] { GetString("Width"), GetString("Height") }, 2, 65);
        }

        protected override void AttachToSetting(IIntervalSetting<Size> setting)
        {
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);
            var step = SettingToControl(setting.Step);
            // Range and step are set first. ValueChanged is hooked only after the Value write, so
            // loading the stored size is not reported through DefaultOnChanged.
            ModificatorControl.SetMinMaxStep(0,
                minimum.Width,
                maximum.Width,
                step.Width);
            ModificatorControl.SetMinMaxStep(1,
                minimum.Height,
                maximum.Height,
                step.Height);
            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();
            Value = SettingToControl(setting.Value);
            ModificatorControl.ValueChanged += DefaultOnChanged;
            // Only SettingControlOptionsEx<NumericUpDown> options are copied onto both fields.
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
            // Off the UI thread the call is queued with BeginInvoke and the handler returns.
            if (InvokeRequired)
            {
                BeginInvoke(OnStepChanged, sender, e);
                return;
            }
            // A sender of another type is ignored rather than cast. Nothing is updated once the
            // inner control is disposed, for example when a call queued by BeginInvoke runs after
            // the control was torn down.
            if (sender is not IIntervalSetting<Size> setting) return;
            if (ModificatorControl.IsDisposed) return;
            var step = SettingToControl(setting.Step);
            ModificatorControl.SetStep(0, step.Width);
            ModificatorControl.SetStep(1, step.Height);
        }

        private void OnMinMaxChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(OnMinMaxChanged, sender, e);
                return;
            }
            if (sender is not IIntervalSetting<Size> setting) return;
            if (ModificatorControl.IsDisposed) return;
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);
            ModificatorControl.SetMinMax(0, minimum.Width, maximum.Width);
            ModificatorControl.SetMinMax(1, minimum.Height, maximum.Height);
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
            // Decimal-to-int casts truncate toward zero, for example 40.6 becomes 40, and throw
            // OverflowException outside the int range.
            get => new Size((int)ModificatorControl[0],
                                (int)ModificatorControl[1]);
            set
            {
                ModificatorControl[0] = value.Width;
                ModificatorControl[1] = value.Height;
            }
        }
    }
}
