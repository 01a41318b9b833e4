namespace Dalledor.Setup.Controls;

using System;
using System.Reflection;

using Dalledor.Setup.Settings;

/// <summary>
/// Представляет атрибут пользовательского контроллера отображения и редактирования
/// числового значения.
/// </summary>
public sealed class UpDownSettingControlAttribute : SettingControlAttribute {
    private int _width;
    /// <summary>
    /// Records whether Width was assigned, so an explicit 0 can be told apart from unset.
    /// </summary>
    private bool _widthSet;

    /// <summary>
    /// Создает новый экземпляр класса <see cref="UpDownSettingControlAttribute"/>
    /// </summary>
    public UpDownSettingControlAttribute() {
    }

    /// <summary>
    /// Возвращает или задает количество отображаемых десятичных знаков.
    /// </summary>
    public int DecimalPlaces { get; set; }

    /// <summary>
    /// Возвращает или задает признак переключения разделителя групп.
    /// </summary>
    public bool ThousandsSeparator { get; set; }

    /// <summary>
    /// Возвращает или задает признак шестнадцатеричного отображения значения.
    /// </summary>
    public bool Hexadecimal { get; set; }

    /// <summary>
    /// Возвращает или задает ширину модификатора.
    /// </summary>
    public int Width {
        get => _width;
        set { _width = value; _widthSet = true; }
    }

    /// <inheritdoc />
    public override SettingControlOptions GetSettingControlOptions(System.Type settingType, System.Type parameterType) {
        // Closes UpDownSettingControl<> over parameterType and calls its static
        // CreateSettingControlOptions. The result must be NumericUpDownOptions or the cast throws.
        var options = (NumericUpDownOptions)typeof(UpDownSettingControl<>).MakeGenericType(parameterType).GetMethod("CreateSettingControlOptions")!.Invoke(null, null);
        ApplyBasicOptions(options);
        // Only a width set on the attribute overrides the default width in the options.
        if (_widthSet) {
            options.Width = _width;
        }
        // These three are always copied, so the defaults 0 and false replace whatever the options
        // held.
        options.DecimalPlaces = DecimalPlaces;
        options.Hexadecimal = Hexadecimal;
        options.ThousandsSeparator = ThousandsSeparator;
        return options;
    }
}
