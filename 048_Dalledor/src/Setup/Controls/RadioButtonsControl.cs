/*
 * Edits a restricted setting by offering each valid value as a radio button. As with the flags
 * control, the attribute builds options through reflection on the closed generic type. On attach,
 * and again whenever the setting reports new valid values, the buttons are rebuilt and the current
 * value is checked. _selected holds the item of the checked button and is what Value returns;
 * CheckedChanged updates it and raises ValueChanged while a setting is attached.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Setup.Settings;


namespace Dalledor.Setup.Controls
{
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class RadioButtonsControlAttribute : SettingControlAttribute
{
    public RadioButtonsControlAttribute()
    {
    }

    public override Settings.SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
    {
        var options = (RadioButtonOptions) typeof(RadioButtonsControl<>).MakeGenericType(parameterType)
                                                                        .GetMethod(
                                                                             nameof(RadioButtonsControl<int>.CreateSettingControlOptions)
                                                                         )!
                                                                        .Invoke(null, null)!;
        ApplyBasicOptions(options);
        return options;
    }
}

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class RadioButtonsControl<T> : LabeledSettingControl<Settings.IRestrictedSetting<T>, T, MultiControl<RadioButton>>
{
    /// <summary>
    /// The item behind the checked button, or null when no valid value matched, in which case the
    /// Value getter returns default.
    /// </summary>
    private SettingValueItem<T>? _selected;
    public static RadioButtonOptions CreateSettingControlOptions()
    {
        return new RadioButtonOptions(Provider);
    }

    public static readonly Settings.ISettingControlProvider Provider = new GenericSettingControlProvider<RadioButtonsControl<T>>();

    public RadioButtonsControl()
    {
    }

    private void RebuildList(Settings.IRestrictedSetting<T> setting)
    {
        var arr = new SettingValueItem[Setting.ValidValuesCount];
        int i = 0;
        foreach (T val in setting.ValidValues)
        {
            arr[i++] = new SettingValueItem<T>(val);
        }
        ModificatorControl.Setup(arr, 2);
        // CheckedChanged handlers are attached only after this, so the setter itself records the
        // initial check in _selected.
        _selected = null;
        Value = SettingToControl(setting.Value);
        foreach (RadioButton btn in ModificatorControl)
        {
            btn.FlatStyle = FlatStyle.System;
            btn.CheckedChanged += OnCheckedChanged;
            btn.CheckAlign = ContentAlignment.MiddleLeft;
            btn.TextAlign = ContentAlignment.MiddleLeft;
            btn.AutoSize = false;
        }
        Height = ModificatorControl.Height; // Radiobutton AutoScale not correct calculated.
    }

    protected override void AttachToSetting(Settings.IRestrictedSetting<T> setting)
    {
        RebuildList(setting);
        base.AttachToSetting(setting);
        ApplyExtendedControlSettings();
        // Applied after RebuildList, so these options override the style and alignment set there.
        var extendedOptions = (Settings.SettingControlOptionsEx<RadioButton>?) setting.SettingControlOptions;
        if (extendedOptions != null)
        {
            foreach (RadioButton button in ModificatorControl)
            {
                extendedOptions.ApplyTo(button);
            }
        }
        // Hooked here, so later changes to the valid values rebuild the buttons through
        // OnValidListUpdated.
        setting.ValidValuesUpdated += OnValidListUpdated;
    }

    protected override void DetachFromSetting(Settings.IRestrictedSetting<T> setting)
    {
        foreach (RadioButton button in ModificatorControl)
        {
            button.CheckedChanged -= OnCheckedChanged;
        }
        setting.ValidValuesUpdated -= OnValidListUpdated;
        base.DetachFromSetting(setting);
    }
    /// <summary>
    /// A button being unchecked also reaches this handler; it leaves _selected alone but still
    /// raises ValueChanged.
    /// </summary>
    private void OnCheckedChanged(object? sender, EventArgs e)
    {
        var btn = (RadioButton?) sender;
        if (btn!.Checked)
        {
            _selected = (SettingValueItem<T>?) btn.Tag;
        }
        if (_setting != null)
        {
            RaiseValueChanged();
        }
    }

    private void OnValidListUpdated(object? sender, EventArgs e)
    {
        var setting = sender as Settings.IRestrictedSetting<T>;
        if (setting == null)
        {
            return;
        }
        RebuildList(setting);
    }

    public override T Value
    {
        get
        {
            if (_selected != null)
            {
                return _selected.Value;
            }
            return default!;
        }
        set
        {
            // Matching handles null: an item holding null matches only a null value, and any other
            // item is compared with Equals. The first match is checked and recorded, and the loop
            // ends. Example: with valid values "a" and "b", setting "c" checks nothing and leaves
            // _selected as it was, which is null right after RebuildList.
            foreach (RadioButton btn in ModificatorControl)
            {
                var item = (SettingValueItem<T>) btn.Tag!;
                if (item.Value == null)
                {
                    if (value == null)
                    {
                        _selected = item;
                        btn.Checked = true;
                        return;
                    }
                    continue;
                }
                if (item.Value.Equals(value))
                {
                    _selected = item;
                    btn.Checked = true;
                    return;
                }
            }
        }
    }

}
}
