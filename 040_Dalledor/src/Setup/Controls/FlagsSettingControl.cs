/*
 * Shows a flags enum setting as a grid of check boxes, one for each entry of the setting's
 * FlagList. The attribute gets its options by reflection on FlagsControl closed over the run-time
 * parameter type. Attaching rebuilds the boxes and checks them from the setting value. Each toggle
 * rebuilds the combined value by OR-ing the checked flags and raises a value change. SetFlags and
 * GetFlags walk FlagList in the order the boxes were built, so list position and box index line
 * up.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls
{
    public sealed class FlagsControlAttribute : SettingControlAttribute
    {
        public FlagsControlAttribute()
        {
        }

        public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
        {
            // This calls the static CreateSettingControlOptions of the closed generic type, and
            // the cast relies on it returning CheckBoxOptions, as the shown method does.
            var options = (CheckBoxOptions)typeof(FlagsControl<>).MakeGenericType(parameterType).GetMethod("CreateSettingControlOptions").Invoke(null, null);
            ApplyBasicOptions(options);

            return options;
        }
    }

    /// <summary>
    /// Setting control as list of <see cref="CheckBox"/>'s.<br/>
    /// Type: <see cref="FlagSetting{T}"/>. <br/>
    /// Control: <see cref="CheckBox"/>.
    /// </summary>
    public sealed class FlagsControl<T> : LabeledSettingControl<FlagSetting<T>, T, MultiControl<CheckBox>> where T : struct
    {
        public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<FlagsControl<T>>();

        public static CheckBoxOptions CreateSettingControlOptions()
        {
            return new CheckBoxOptions(Provider);
        }
        
        private T _value;

        private void RebuildList(FlagSetting<T> setting)
        {
            // The array is sized by FlagCount but filled from FlagList, so the two must report the
            // same number of entries.
            var values = new SettingValueItem[Setting.FlagCount];
            var index = 0;
            foreach (var obj in setting.FlagList)
                values[index++] = new SettingValueItem<T>(obj);

            ModificatorControl.Setup(values, 2);
            // The initial value is applied before the CheckedChanged handlers are attached, so
            // checking the first boxes raises no value change.
            Value = SettingToControl(setting.Value);

            foreach (var checkBox in ModificatorControl)
            {
                checkBox.FlatStyle = FlatStyle.System;
                checkBox.CheckedChanged += OnCheckedChanged;
                checkBox.CheckAlign = ContentAlignment.MiddleLeft;
                checkBox.TextAlign = ContentAlignment.MiddleLeft;
                checkBox.AutoSize = false;
            }
            Height = ModificatorControl.Height;
        }

        protected override void AttachToSetting(FlagSetting<T> setting)
        {
            RebuildList(setting);
            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();

            var options = setting.SettingControlOptions as SettingControlOptionsEx<CheckBox>;
            if (options != null)
            {
                foreach (var modificator in ModificatorControl)
                    options.ApplyTo(modificator);
            }
        }

        protected override void DetachFromSetting(FlagSetting<T> setting)
        {
            foreach (var checkBox in ModificatorControl)
                checkBox.CheckedChanged -= OnCheckedChanged;

            base.DetachFromSetting(setting);
        }

        private void SetFlags(T flags)
        {
            var flag = Convert.ToInt64(flags);
            var index = 0;
            foreach (var obj in Setting.FlagList)
            {
                var num = Convert.ToInt64(obj);
                // A box is checked only when every bit of its flag is present. With flags 0b0110,
                // entry 0b0010 is checked, but entry 0b0011 is not, because 0b0011 & 0b0110 =
                // 0b0010. An entry of 0 is checked for any flags.
                ModificatorControl.GetControl(index++).Checked = (num & flag) == num;
            }
            _value = flags;
        }

        private T GetFlags()
        {
            Int64 num = 0;
            var index = 0;
            foreach (var obj in Setting.FlagList)
            {
                if (ModificatorControl.GetControl(index++).Checked)
                    num |= Convert.ToInt64(obj);
            }

            // Unchecked boxes add nothing, so with no box checked the result is the enum value for
            // 0.
            return (T)Enum.ToObject(typeof(T), num);
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            _value = GetFlags();
            RaiseValueChanged();
        }

        public override T Value
        {
            get { return _value; }
            set { SetFlags(value); }
        }
    }
}
