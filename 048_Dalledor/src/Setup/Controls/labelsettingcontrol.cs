namespace Dalledor.Setup.Controls;

using System;
using System.Drawing;
using System.Runtime.Versioning;
using System.Windows.Forms;

using Dalledor.Setup.Settings;

/// <summary>
/// Представляет атрибут пользовательского контроллера отображения значения параметра.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class LabelSettingControlAttribute : SettingControlAttribute {
    /// <summary>
    /// Создает новый экземпляр класса <see cref="LabelSettingControlAttribute"/>
    /// </summary>
    public LabelSettingControlAttribute() {
    }

    /// <inheritdoc />
    public override SettingControlOptions GetSettingControlOptions(System.Type settingType, System.Type parameterType) {
        // Closes LabelSettingControl<> over parameterType and calls its static
        // CreateSettingControlOptions. parameterType must be a valid type argument, and the result
        // must be LabelOptions or the cast throws.
        var options = (LabelOptions)typeof(LabelSettingControl<>).MakeGenericType(parameterType).GetMethod("CreateSettingControlOptions")!.Invoke(null, null);
        ApplyBasicOptions(options);
        return options;
    }
}


/// <summary>
/// Представляет пользовательский контроллер отображения значения параметра.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class LabelSettingControl<T> : LabeledSettingControl<ISetting<T>, T, Label> {
    /// <summary>
    /// Провайдер управляющего элемента для отображения значения параметра.
    /// </summary>
    public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<LabelSettingControl<T>>();

    public static LabelOptions CreateSettingControlOptions() {
        return new LabelOptions(Provider);
    }


    /// <summary>
    /// Создает новый экземпляр класса <see cref="LabelSettingControl{T}"/>.
    /// </summary>
    public LabelSettingControl() {
        // AutoSize is off so the label keeps the bounds it is given and its text is vertically
        // centred.
        ModificatorControl.AutoSize = false;
        ModificatorControl.TextAlign = ContentAlignment.MiddleLeft;
    }

    /// <inheritdoc />
    public override T Value {
        // Reads the setting, not the label, because the label is display only and never raises
        // changes.
        get => Setting.Value;
        // A null value shows NullValueString from the setting's options. Anything else shows its
        // ToString().
        set => ModificatorControl.Text = value == null ? Setting.SettingControlOptions.NullValueString : value.ToString();
    }

    /// <inheritdoc />
    protected override void AttachToSetting(ISetting<T> setting) {
        //
        // Привязка к данным настроки
        //
        base.AttachToSetting(setting);
        ApplyExtendedControlSettings();
        // Goes through the Value setter so null handling applies to the initial display as well.
        Value = setting.Value;
    }
}

/// <summary>
/// Представляет пользовательский контроллер отображения значения параметра.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class LabelSettingControl : LabeledSettingControl<ISetting<string>, string, Label> {
    /// <summary>
    /// Провайдер управляющего элемента для отображения значения параметра.
    /// </summary>
    public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<LabelSettingControl>();

    public static LabelOptions CreateSettingControlOptions() {
        return new LabelOptions(Provider);
    }


    /// <summary>
    /// Создает новый экземпляр класса <see cref="LabelSettingControl"/>.
    /// </summary>
    public LabelSettingControl() {
        // AutoSize is off so the label keeps the bounds it is given and its text is vertically
        // centred.
        ModificatorControl.AutoSize = false;
        ModificatorControl.TextAlign = ContentAlignment.MiddleLeft;
    }

    /// <inheritdoc />
    public override string Value {
        get { return ModificatorControl.Text; }
        set {
            ModificatorControl.Text = value;
        }
    }

    /// <inheritdoc />
    protected override void AttachToSetting(ISetting<string> setting) {
        //
        // Привязка к данным настроки
        //
        base.AttachToSetting(setting);
        ApplyExtendedControlSettings();
        // Shows setting.ToString(), not setting.Value. NullValueString is not applied here, and no
        // change handler is attached.
        ModificatorControl.Text = setting.ToString();
    }
}
