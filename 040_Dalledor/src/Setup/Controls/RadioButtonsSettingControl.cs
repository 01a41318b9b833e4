/*
 * Shows a restricted setting as a group of radio buttons, one for each valid value; each button's
 * Tag holds its SettingValueItem. The attribute gets its options by reflection on the control
 * closed over the parameter type. Attaching builds the buttons, selects the one matching the
 * setting value and applies any extended options to each button. It also listens for
 * ValidValuesUpdated, which rebuilds the whole list. _selected tracks the checked item and is what
 * Value returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Setup.Settings;

namespace Dalledor.Setup.Controls
{
    public sealed class RadioButtonsControlAttribute : SettingControlAttribute
    {
        public RadioButtonsControlAttribute()
        {
        }

        public override SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
        {
            var options = (RadioButtonOptions)typeof(RadioButtonsControl<>).MakeGenericType(parameterType).GetMethod("CreateSettingControlOptions").Invoke(null, null);
            ApplyBasicOptions(options);

            return options;
        }
    }

    /// <summary>
    /// Setting control as list of <see cref="RadioButton"/>'s.<br/>
    /// Type: <see cref="IRestrictedSetting{T}"/>. <br/>
    /// Control: <see cref="RadioButton"/>.
    /// </summary>
    public sealed class RadioButtonsControl<T> : LabeledSettingControl<IRestrictedSetting<T>, T, MultiControl<RadioButton>>
    {
        public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<RadioButtonsControl<T>>();

        public static RadioButtonOptions CreateSettingControlOptions()
        {
            return new RadioButtonOptions(Provider);
        }

        private SettingValueItem<T> _selected;

        public RadioButtonsControl()
        {
        }

        private void RebuildList(IRestrictedSetting<T> setting)
        {
            // The array is sized by ValidValuesCount but filled from ValidValues, so both must
            // report the same number of entries.
            var values = new SettingValueItem[Setting.ValidValuesCount];
            var index = 0;
            foreach (var obj in setting.ValidValues)
                values[index++] = new SettingValueItem<T>(obj);

            ModificatorControl.Setup(values, 2);
            // Clearing _selected first means that when no new button matches the setting value,
            // Value reads default(T) instead of an item from the old list.
            _selected = null;
            Value = SettingToControl(setting.Value);

            foreach (var radioButton in ModificatorControl)
            {
                radioButton.FlatStyle = FlatStyle.System;
                radioButton.CheckedChanged += OnCheckedChanged;
                radioButton.CheckAlign = ContentAlignment.MiddleLeft;
                radioButton.TextAlign = ContentAlignment.MiddleLeft;
                radioButton.AutoSize = false;
            }

            Height = ModificatorControl.Height;
        }

        protected override void AttachToSetting(IRestrictedSetting<T> setting)
        {
            RebuildList(setting);
            base.AttachToSetting(setting);
            ApplyExtendedControlSettings();

            var options = (SettingControlOptionsEx<RadioButton>)setting.SettingControlOptions;
            if (options != null)
            {
                foreach (var modificator in ModificatorControl)
                    options.ApplyTo(modificator);
            }

            setting.ValidValuesUpdated += OnValidListUpdated;
        }

        protected override void DetachFromSetting(IRestrictedSetting<T> setting)
        {
            foreach (var radioButton in ModificatorControl)
                radioButton.CheckedChanged -= OnCheckedChanged;
            
            setting.ValidValuesUpdated -= OnValidListUpdated;

            base.DetachFromSetting(setting);
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            var radioButton = (RadioButton)sender;
            // CheckedChanged fires for the button being unchecked as well as the one being
            // checked. Only the checked one updates _selected, but both raise a value change while
            // a setting is attached.
            if (radioButton.Checked)
                _selected = (SettingValueItem<T>)radioButton.Tag;

            if (_setting != null)
                RaiseValueChanged();
        }

        private void OnValidListUpdated(object sender, EventArgs e)
        {
            RebuildList((IRestrictedSetting<T>)sender);
        }

        public override T Value
        {
            get
            {
                if (_selected != null)
                    return _selected.Value;

                return default(T);
            }
            // This scans the buttons in order and checks the first whose item equals value. If
            // nothing matches, no button changes and _selected keeps its previous item.
            set
            {
                foreach (var radioButton in ModificatorControl)
                {
                    var item = (SettingValueItem<T>)radioButton.Tag;
                    // A null item is tested apart from the rest because calling Equals on it would
                    // throw. It matches only a null value; a non-null value skips past it.
                    if (item.Value == null)
                    {
                        if (value != null)
                            continue;

                        _selected = item;
                        radioButton.Checked = true;
                        break;
                    }

                    if (item.Value.Equals(value))
                    {
                        _selected = item;
                        radioButton.Checked = true;
                        break;
                    }
                }
            }
        }
    }
}
