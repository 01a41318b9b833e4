/*
 * Edits a flags setting with one check box per flag. The attribute builds options by closing
 * FlagsControl over the setting's parameter type through reflection and calling its static
 * CreateSettingControlOptions. The control rebuilds its check boxes when attached, keeps the
 * combined value in _value, recomputes it from the boxes on every CheckedChanged and raises
 * ValueChanged, and unhooks the boxes on detach.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Setup.Settings;


namespace Dalledor.Setup.Controls
{
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class FlagsControlAttribute : SettingControlAttribute
{
    public FlagsControlAttribute()
    {
    }

    public override Settings.SettingControlOptions GetSettingControlOptions(Type settingType, Type parameterType)
    {
        // Reflection is needed because parameterType is known only at run time; the method is
        // static, so Invoke gets a null target and no arguments.
        var options = (CheckBoxOptions) typeof(FlagsControl<>).MakeGenericType(parameterType)
                                                              .GetMethod(nameof(FlagsControl<int>.CreateSettingControlOptions))!
                                                              .Invoke(null, null)!;
        ApplyBasicOptions(options);
        return options;
    }
}

[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class FlagsControl<T> : LabeledSettingControl<Settings.FlagSetting<T>, T, MultiControl<CheckBox>> where T : struct
{
    public static CheckBoxOptions CreateSettingControlOptions()
    {
        return new CheckBoxOptions(Provider);
    }


    public static readonly Settings.ISettingControlProvider Provider = new GenericSettingControlProvider<FlagsControl<T>>();

    /// <summary>
    /// The cached combined value; the getter returns it instead of reading the boxes.
    /// </summary>
    private T _value;

    private void RebuildList(Settings.FlagSetting<T> setting)
    {
        var arr = new SettingValueItem[Setting.FlagCount];
        int i = 0;
        foreach (var flag in setting.FlagList)
        {
            arr[i++] = new SettingValueItem<T>(flag);
        }
        ModificatorControl.Setup(arr, 2);
        // The initial value is applied before CheckedChanged is hooked, so filling the boxes
        // raises no ValueChanged.
        Value = SettingToControl(setting.Value);
        foreach (CheckBox chkbox in ModificatorControl)
        {
            chkbox.FlatStyle = FlatStyle.System;
            chkbox.CheckedChanged += OnCheckedChanged;
            chkbox.CheckAlign = ContentAlignment.MiddleLeft;
            chkbox.TextAlign = ContentAlignment.MiddleLeft;
            chkbox.AutoSize = false;
        }
        Height = ModificatorControl.Height;
    }
    protected override void AttachToSetting(Settings.FlagSetting<T> setting)
    {
        RebuildList(setting);
        base.AttachToSetting(setting);
        ApplyExtendedControlSettings();
        // Extended options are applied after RebuildList, so they can override the style and
        // alignment set there.
        if (setting.SettingControlOptions is Settings.SettingControlOptionsEx<CheckBox> extendedOptions)
        {
            foreach (CheckBox checkBox in ModificatorControl)
            {
                extendedOptions.ApplyTo(checkBox);
            }
        }
    }
    protected override void DetachFromSetting(Settings.FlagSetting<T> setting)
    {
        foreach (CheckBox chkbox in ModificatorControl)
        {
            chkbox.CheckedChanged -= OnCheckedChanged;
        }
        base.DetachFromSetting(setting);
    }

    private void SetFlags(T flags)
    {
        // A box is checked only when every bit of its flag is set in the value. Example: value
        // 0b0101 checks flag 0b0100 (0b0100 & 0b0101 = 0b0100) but not flag 0b0011 (the result is
        // 0b0001); a zero flag is always checked.
        var val = Convert.ToInt64(flags);
        int idx = 0;
        foreach (T flag in Setting.FlagList)
        {
            var flagVal = Convert.ToInt64(flag);
            // idx follows FlagList order, which has to match the order in which the boxes were
            // built.
            ModificatorControl.GetControl(idx++).Checked = ((flagVal & val) == flagVal);
        }
        _value = flags;
    }

    private T GetFlags()
    {
        long flags = 0;
        int idx = 0;
        foreach (T flag in Setting.FlagList)
        {
            if (ModificatorControl.GetControl(idx++).Checked)
            {
                flags |= Convert.ToInt64(flag);
            }
        }
        // ORs together the flags of the checked boxes; Enum.ToObject turns the long back into T,
        // so T has to be an enum type.
        return (T) Enum.ToObject(typeof(T), flags);
    }


    private void OnCheckedChanged(object? sender, EventArgs e)
    {
        _value = GetFlags();
        RaiseValueChanged();
    }

    public override T Value
    {
        get => _value;
        set => SetFlags(value);
    }
}
}
