/*
 * Edits a Rectangle interval setting through four numeric fields: X, Y, width and height at
 * indexes 0 to 3, the last two labelled from the current locale. Attach copies range and step into
 * each field, writes the value and forwards edits through DefaultOnChanged. It then follows
 * MinMaxChanged and StepChanged on the UI thread, and detach reverses the subscriptions. Ints
 * widen to decimal exactly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls
{
    public sealed class RectangleSettingControlAttribute : SettingControlAttribute
    {
        public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
        {
            var options = RectangleSettingControl.CreateSettingControlOptions();
            ApplyBasicOptions(options);
            return options;
        }
    }

    public sealed class RectangleSettingControl : LabeledSettingControl<IIntervalSetting<Rectangle>, Rectangle, MultiUpDownControl>
    {
        public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<RectangleSettingControl>();

        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Framework.SettingControls");

        /// <summary>
        /// Runs once before the first instance or static use, so this assembly's locales are loaded
        /// before the constructor resolves its labels.
        /// </summary>
        static RectangleSettingControl()
        {
            Locales.LoadFromAssembly(typeof(RectangleSettingControl).Assembly);
        }

        /// <summary>
        /// Builds the lookup key from the shared scope and the name, then asks the locale that is
        /// current at call time.
        /// </summary>
        private static string GetString(string name) => Locale.Current.GetString(LocalizationScope + name);

        public static NumericUpDownOptions CreateSettingControlOptions() => new NumericUpDownOptions(Provider);

        public RectangleSettingControl()
        {
            // Only the four-field controls set Height, here to 45. The labels are fixed at
            // construction and do not follow a later locale change.
            ModificatorControl.Setup(new[] { "X:", "Y:", GetString("Width"), GetString("Height") }, 2, 65);
            Height = 45;
        }

        protected override void AttachToSetting(IIntervalSetting<Rectangle> setting)
        {
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);
            var step = SettingToControl(setting.Step);
            // Limits are set before base.AttachToSetting and the Value write. ValueChanged is
            // hooked only after that write, so the initial rectangle is not reported through
            // DefaultOnChanged.
            ModificatorControl.SetMinMaxStep(0,
                minimum.X,
                maximum.X,
                step.X);
            ModificatorControl.SetMinMaxStep(1,
                minimum.Y,
                maximum.Y,
                step.Y);
            ModificatorControl.SetMinMaxStep(2,
                minimum.Width,
                maximum.Width,
                step.Width);
            ModificatorControl.SetMinMaxStep(3,
                minimum.Height,
                maximum.Height,
                step.Height);
            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();
            Value = SettingToControl(setting.Value);
            ModificatorControl.ValueChanged += DefaultOnChanged;
            // Only SettingControlOptionsEx<NumericUpDown> options are copied to each of the four
            // fields. Other option types leave the fields as ApplyExtendedControlSettings set
            // them.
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
            // Off the UI thread the call is queued with BeginInvoke and the handler returns. The
            // queued call runs with InvokeRequired false.
            if (InvokeRequired)
            {
                BeginInvoke(OnStepChanged, sender, e);
                return;
            }
            var step = SettingToControl(((IIntervalSetting<Rectangle>)sender).Step);
            ModificatorControl.SetStep(0, step.X);
            ModificatorControl.SetStep(1, step.Y);
            ModificatorControl.SetStep(2, step.Width);
            ModificatorControl.SetStep(3, step.Height);
        }

        private void OnMinMaxChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(OnMinMaxChanged, sender, e);
                return;
            }
            // The sender is cast directly, so a sender that is not an IIntervalSetting<Rectangle>
            // throws InvalidCastException.
            var setting = (IIntervalSetting<Rectangle>)sender;
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);
            ModificatorControl.SetMinMax(0, minimum.X, maximum.X);
            ModificatorControl.SetMinMax(1, minimum.Y, maximum.Y);
            ModificatorControl.SetMinMax(2, minimum.Width, maximum.Width);
            ModificatorControl.SetMinMax(3, minimum.Height, maximum.Height);
        }

        protected override void DetachFromSetting(IIntervalSetting<Rectangle> setting)
        {
            // Removes exactly the subscriptions that AttachToSetting added.
            base.DetachFromSetting(setting);
            ModificatorControl.ValueChanged -= DefaultOnChanged;
            setting.MinMaxChanged -= OnMinMaxChanged;
            setting.StepChanged -= OnStepChanged;
        }

        public override Rectangle Value
        {
            // Decimal-to-int casts truncate toward zero, for example 7.9 becomes 7, and throw
            // OverflowException outside the int range.
            get => new Rectangle((int)ModificatorControl[0],
                                 (int)ModificatorControl[1],
                                 (int)ModificatorControl[2],
                                 (int)ModificatorControl[3]);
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
