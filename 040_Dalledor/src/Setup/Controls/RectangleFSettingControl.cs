/*
 * Edits a RectangleF interval setting through four numeric fields for X, Y, width and height.
 * Attaching copies each field's minimum, maximum and step from the matching member of the
 * setting's Minimum, Maximum and Step rectangles. It then loads the value and subscribes to value,
 * limit and step events; detaching removes those subscriptions. The limit and step handlers hop to
 * the UI thread when raised elsewhere, then re-read the setting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls
{
    /// <summary>
    /// Setting control for <see cref="RectangleF"/>. <br/>
    /// Type: <see cref="IIntervalSetting{T}"/>. <br/>
    /// Control: <see cref="NumericUpDown"/>.
    /// </summary>
    public sealed class RectangleFSettingControl : LabeledSettingControl<IIntervalSetting<RectangleF>, RectangleF, MultiUpDownControl>
    {
        static RectangleFSettingControl()
        {
            // The static constructor runs before any instance constructor, so the assembly's
            // locale data is loaded before GetString is first used for the field labels.
            Locales.LoadFromAssembly(typeof(RectangleFSettingControl).Assembly);
        }

        #region Static

        static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Framework.SettingControls");

        static string GetString(string name)
        {
            // The scope and the name are combined into one key, which is read from the current
            // locale with null as the second argument.
            return Locale.Current.GetString(LocalizationScope + name, null);
        }
        
        public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<RectangleFSettingControl>();

        public static NumericUpDownOptions CreateSettingControlOptions()
        {
            return new NumericUpDownOptions(Provider);
        }
        #endregion

        public RectangleFSettingControl()
        {
            // The X and Y labels are fixed text; only the Width and Height labels come from the
            // locale.
            ModificatorControl.Setup(new[] { "X:", "Y:", GetString("Width"), GetString("Height") }, 2, 65);
            Height = 45;
        }

        protected override void AttachToSetting(IIntervalSetting<RectangleF> setting)
        {
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);
            var step = SettingToControl(setting.Step);

            // Each field takes its limits from the same member of the three rectangles. For
            // example, Minimum (0,0,10,10) and Maximum (100,100,50,50) give the width field a
            // range of 10 to 50.
            ModificatorControl.SetMinMaxStep(0, (Decimal)minimum.X, (Decimal)maximum.X, (Decimal)step.X);
            ModificatorControl.SetMinMaxStep(1, (Decimal)minimum.Y, (Decimal)maximum.Y, (Decimal)step.Y);
            ModificatorControl.SetMinMaxStep(2, (Decimal)minimum.Width, (Decimal)maximum.Width, (Decimal)step.Width);
            ModificatorControl.SetMinMaxStep(3, (Decimal)minimum.Height, (Decimal)maximum.Height, (Decimal)step.Height);

            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();

            // The value is written before ValueChanged is hooked, so loading it raises no change
            // through DefaultOnChanged.
            Value = SettingToControl(setting.Value);

            ModificatorControl.ValueChanged += DefaultOnChanged;

            var options = setting.SettingControlOptions as SettingControlOptionsEx<NumericUpDown>;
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
            // When raised off the UI thread, the handler posts itself again through BeginInvoke
            // with the same arguments and returns, so the fields are only touched on the control's
            // own thread.
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnStepChanged), sender, e);
                return;
            }

            var step = SettingToControl(((IIntervalSetting<RectangleF>)sender).Step);
            ModificatorControl.SetStep(0, (Decimal)step.X);
            ModificatorControl.SetStep(1, (Decimal)step.Y);
            ModificatorControl.SetStep(2, (Decimal)step.Width);
            ModificatorControl.SetStep(3, (Decimal)step.Height);
        }

        private void OnMinMaxChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnMinMaxChanged), sender, e);
                return;
            }

            var setting = (IIntervalSetting<RectangleF>)sender;
            var minimum = SettingToControl(setting.Minimum);
            var maximum = SettingToControl(setting.Maximum);

            ModificatorControl.SetMinMax(0, (Decimal)minimum.X, (Decimal)maximum.X);
            ModificatorControl.SetMinMax(1, (Decimal)minimum.Y, (Decimal)maximum.Y);
            ModificatorControl.SetMinMax(2, (Decimal)minimum.Width, (Decimal)maximum.Width);
            ModificatorControl.SetMinMax(3, (Decimal)minimum.Height, (Decimal)maximum.Height);
        }

        protected override void DetachFromSetting(IIntervalSetting<RectangleF> setting)
        {
            base.DetachFromSetting(setting);

            ModificatorControl.ValueChanged -= DefaultOnChanged;

            setting.MinMaxChanged -= OnMinMaxChanged;
            setting.StepChanged -= OnStepChanged;
        }

        public override RectangleF Value
        {
            // Each field's decimal is narrowed to Single when read back, and each component is
            // widened to Decimal when written.
            get { return new RectangleF((Single)ModificatorControl[0], (Single)ModificatorControl[1], (Single)ModificatorControl[2], (Single)ModificatorControl[3]); }
            set
            {
                ModificatorControl[0] = (Decimal)value.X;
                ModificatorControl[1] = (Decimal)value.Y;
                ModificatorControl[2] = (Decimal)value.Width;
                ModificatorControl[3] = (Decimal)value.Height;
            }
        }
    }
}
