/*
 * Edits a numeric interval setting of a convertible type T through a combined track bar and
 * up-down control. The attribute closes the generic control over the parameter type by reflection
 * and copies Width, Hexadecimal and ThousandsSeparator onto the options; ApplyTo later copies them
 * onto the control. Values cross between T and decimal through Convert, and a failed conversion
 * falls back to a fixed default instead of throwing. Attaching loads the limits, step and value,
 * then subscribes to the control and to the setting's limit and step events.
 */
using System;
using System.Windows.Forms;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls
{
    public sealed class TrackBarAndUpDownSettingControlAttribute : SettingControlAttribute
    {
        private Int32 _width;
        /// <summary>
        /// This records whether Width was assigned on the attribute, so an unset attribute leaves
        /// the options' own width alone.
        /// </summary>
        private Boolean _widthSet;

        public Boolean ThousandsSeparator { get; set; }
        public Boolean Hexadecimal { get; set; }

        public Int32 Width
        {
            get { return _width; }
            set
            {
                _width = value;
                _widthSet = true;
            }
        }

        public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
        {
            var options = (TrackBarAndUpDownOptions)typeof(TrackBarAndUpDownSettingControl<>).MakeGenericType(parameterType).GetMethod("CreateSettingControlOptions").Invoke(null, null);
            ApplyBasicOptions(options);

            if (_widthSet)
                options.Width = _width;

            options.Hexadecimal = Hexadecimal;
            options.ThousandsSeparator = ThousandsSeparator;

            return options;
        }
    }

    public sealed class TrackBarAndUpDownOptions : SettingControlOptionsEx<TrackBarUpDownControl>
    {
        private Int32 _width;
        private Boolean _widthSet;

        public TrackBarAndUpDownOptions(ISettingControlProvider provider)
            : base(provider)
        {
            // ApplyTo copies the width only after Width has been assigned, so this starting value
            // is just what the getter reports until then.
            _width = 94;
        }

        public Boolean ThousandsSeparator { get; set; }
        public Boolean Hexadecimal { get; set; }

        public Int32 Width
        {
            get { return _width; }
            set
            {
                _width = value;
                _widthSet = true;
            }
        }

        public override void ApplyTo(TrackBarUpDownControl control)
        {
            Verify.Argument.IsNotNull(control, "control");

            if (_widthSet)
                control.Width = _width;

            control.ThousandsSeparator = ThousandsSeparator;
            control.Hexadecimal = Hexadecimal;
        }
    }

    /// <summary>
    /// Setting controls as <see cref="TrackBarUpDownControl"/> - union of <see cref="TrackBar"/> and <see cref="NumericUpDown"/>. <br/>
    /// Type: <see cref="IIntervalSetting{T}"/>. <br/>
    /// Control: <see cref="TrackBarUpDownControl"/>.
    /// </summary>
    public sealed class TrackBarAndUpDownSettingControl<T> : LabeledSettingControl<IIntervalSetting<T>, T, TrackBarUpDownControl>
    {
        public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<TrackBarAndUpDownSettingControl<T>>();

        public static TrackBarAndUpDownOptions CreateSettingControlOptions()
        {
            return new TrackBarAndUpDownOptions(Provider);
        }

        public override T Value
        {
            // The control's decimal is converted back to T; for example, for T of Int32, 12m
            // becomes 12.
            get { return (T)Convert.ChangeType(ModificatorControl.Value, typeof(T)); }
            // A value that Convert.ToDecimal cannot handle is shown as 0.
            set { ModificatorControl.Value = SafeConvert(value, 0); }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // This walks up the parent chain, and on finding a TabPage at any level it sets the
            // inner control's back color once and stops.
            var parent = Parent;
            while (parent != null)
            {
                if (parent is TabPage)
                {
                    // забиваем на граничные случаи в следующие действия :
                    ModificatorControl.BackColor = TrackBarOnTabFix.Color;
                    break;
                }
                parent = parent.Parent;
            }
        }

        protected override void AttachToSetting(IIntervalSetting<T> setting)
        {
            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();

            // If a limit fails to convert, it becomes the widest decimal bound; a failed step
            // falls back to 1 and a failed value to 0. All four are written before ValueChanged is
            // hooked, so loading them raises no change.
            ModificatorControl.Maximum = SafeConvert(setting.Maximum, Decimal.MaxValue);
            ModificatorControl.Minimum = SafeConvert(setting.Minimum, Decimal.MinValue);
            ModificatorControl.Step = SafeConvert(setting.Step, 1);
            ModificatorControl.Value = SafeConvert(setting.Value, 0);
            ModificatorControl.ValueChanged += OnChanged;

            setting.MinMaxChanged += OnMinMaxChanged;
            setting.StepChanged += OnStepChanged;
        }

        protected override void DetachFromSetting(IIntervalSetting<T> setting)
        {
            base.DetachFromSetting(setting);

            ModificatorControl.ValueChanged -= OnChanged;
            setting.MinMaxChanged -= OnMinMaxChanged;
            setting.StepChanged -= OnStepChanged;
        }

        private void OnStepChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnStepChanged), sender, e);
                return;
            }

            // The step is converted to decimal as in AttachToSetting; a step that fails to convert
            // becomes 1.
            ModificatorControl.Step = SafeConvert(((IIntervalSetting<T>)sender).Step, 1);
        }

        /// <summary>
        /// Any exception from Convert.ToDecimal returns def instead. For example, a Double of 1e30
        /// is beyond the decimal range and throws OverflowException.
        /// </summary>
        private static Decimal SafeConvert(T value, Decimal def)
        {
            try { return Convert.ToDecimal(value); }
            catch { return def; }
        }

        private void OnMinMaxChanged(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnMinMaxChanged), sender, e);
                return;
            }

            var setting = (IIntervalSetting<T>)sender;
            // Only the limits are refreshed here; the value and the step stay as they are.
            ModificatorControl.Maximum = SafeConvert(setting.Maximum, Decimal.MaxValue);
            ModificatorControl.Minimum = SafeConvert(setting.Minimum, Decimal.MinValue);
        }

        private void OnChanged(object sender, EventArgs e)
        {
            // Control changes are passed on only while a setting is attached, which is tested
            // through _setting.
            if (_setting != null)
                RaiseValueChanged();
        }
    }
}
