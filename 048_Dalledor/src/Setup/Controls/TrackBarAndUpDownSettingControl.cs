/*
 * Edits an interval setting with a combined track bar and numeric box. The attribute closes the
 * generic control over the parameter type by reflection, then copies its width, hexadecimal and
 * thousands-separator choices into the options, and ApplyTo later puts them on the inner control.
 * On attach the control copies the setting's range, step and value into the inner control as
 * decimals, then subscribes to the inner value changes and to the setting's range and step
 * changes; detach removes those handlers. Values pass between T and decimal through Convert, with
 * a fallback when a conversion fails.
 */
using System;
using System.Windows.Forms;

namespace Dalledor.Setup.Controls
{
    public sealed class TrackBarAndUpDownSettingControlAttribute : SettingControlAttribute
    {
        private int _width;
        /// <summary>
        /// Separates an assigned Width from the default 0, so only an assigned width reaches the
        /// options.
        /// </summary>
        private bool _widthSet;

        public bool ThousandsSeparator { get; set; }
        public bool Hexadecimal { get; set; }

        public int Width
        {
            get => _width;
            set
            {
                _width = value;
                _widthSet = true;
            }
        }

        public override Settings.SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
        {
            var options = (TrackBarAndUpDownOptions) typeof(TrackBarAndUpDownSettingControl<>).MakeGenericType(parameterType)
                                                               .GetMethod(nameof(TrackBarAndUpDownSettingControl<int>.CreateSettingControlOptions))!
                                                               .Invoke(null, null)!;
            ApplyBasicOptions(options);
            if (_widthSet)
            {
                options.Width = _width;
            }
            options.Hexadecimal = Hexadecimal;
            options.ThousandsSeparator = ThousandsSeparator;
            return options;
        }
    }
    public sealed class TrackBarAndUpDownOptions : Settings.SettingControlOptionsEx<TrackBarUpDownControl>
    {
        public TrackBarAndUpDownOptions(Settings.ISettingControlProvider provider) : base(provider)
        {
            // 94 is what Width reports by default, but ApplyTo resizes the control only after
            // Width has been assigned.
            _width = 94;
        }

        public bool ThousandsSeparator { get; set; }
        public bool Hexadecimal { get; set; }
        public int Width
        {
            get => _width;
            set
            {
                _width = value;
                _widthSet = true;
            }
        }

        private int _width;
        private bool _widthSet;

        public override void ApplyTo(TrackBarUpDownControl control)
        {
            Verify.Argument.IsNotNull(control, nameof(control));

            if (_widthSet)
            {
                control.Width = _width;
            }
            // Both flags are always copied, so a false value also turns them off on the control.
            control.ThousandsSeparator = ThousandsSeparator;
            control.Hexadecimal = Hexadecimal;
        }
    }


    public sealed class TrackBarAndUpDownSettingControl<T> : LabeledSettingControl<Settings.IIntervalSetting<T>, T, TrackBarUpDownControl>
    {
        public static readonly Settings.ISettingControlProvider Provider = new GenericSettingControlProvider<TrackBarAndUpDownSettingControl<T>>();

        public override T Value
        {
            // Convert.ChangeType turns the inner decimal back into T; for example, 12m becomes 12
            // for an int setting.
            get => (T) Convert.ChangeType(ModificatorControl.Value, typeof(T));
            set => ModificatorControl.Value = SafeConvert(value, decimal.Zero);
        }

        public static TrackBarAndUpDownOptions CreateSettingControlOptions()
        {
            return new TrackBarAndUpDownOptions(Provider);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Walks every ancestor, so a TabPage at any depth sets the back color, and it is set
            // once.
            for (Control? p = Parent; p != null; p = p.Parent)
            {
                if (p is TabPage)
                {
                    ModificatorControl.BackColor = TrackBarOnTabFix.Color;
                    break;
                }
            }
        }

        protected override void AttachToSetting(Settings.IIntervalSetting<T> setting)
        {
            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();
            // Failed conversions fall back to the widest decimal range, decimal.MaxValue and
            // decimal.MinValue, and to a step of one.
            ModificatorControl.Maximum = SafeConvert(setting.Maximum, new decimal(-1, -1, -1, false, 0));
            ModificatorControl.Minimum = SafeConvert(setting.Minimum, new decimal(-1, -1, -1, true, 0));
            ModificatorControl.Step = SafeConvert(setting.Step, decimal.One);
            // Value is set after Minimum and Maximum because NumericUpDown rejects a value outside
            // its current range; ValueChanged is hooked only afterwards, so setup raises no
            // ValueChanged.
            ModificatorControl.Value = SafeConvert(setting.Value, decimal.Zero);
            ModificatorControl.ValueChanged += OnChanged;
            setting.MinMaxChanged += OnMinMaxChanged;
            setting.StepChanged += OnStepChanged;
        }

        protected override void DetachFromSetting(Settings.IIntervalSetting<T> setting)
        {
            base.DetachFromSetting(setting);
            ModificatorControl.ValueChanged -= OnChanged;
            setting.MinMaxChanged -= OnMinMaxChanged;
            setting.StepChanged -= OnStepChanged;
        }

        private void OnStepChanged(object? sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                // Setting events may arrive off the UI thread; BeginInvoke posts the call to the
                // control's thread, where it runs later instead of before this returns.
                BeginInvoke(OnStepChanged, sender, e);
                return;
            }

            ModificatorControl.Step = SafeConvert(((Settings.IIntervalSetting<T>) sender!).Step, decimal.One);
        }


        /// <summary>
        /// Any exception from Convert.ToDecimal returns def, for example the overflow from a double
        /// NaN or infinity; a null reference-type value converts to zero, not to def.
        /// </summary>
        private static decimal SafeConvert(T value, decimal def)
        {
            try
            {
                return Convert.ToDecimal(value);
            }
            catch
            {
                return def;
            }
        }

        private void OnMinMaxChanged(object? sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(OnMinMaxChanged, sender, e);
                return;
            }

            var interval = (Settings.IIntervalSetting<T>) sender!;
            ModificatorControl.Maximum = SafeConvert(interval.Maximum, new decimal(-1, -1, -1, false, 0));
            ModificatorControl.Minimum = SafeConvert(interval.Minimum, new decimal(-1, -1, -1, true, 0));
        }

        private void OnChanged(object? sender, EventArgs e)
        {
            // ValueChanged is passed on only while a setting is attached.
            if (_setting != null)
            {
                RaiseValueChanged();
            }
        }
    }
}
