namespace Dalledor.Setup.Controls;

using System;
using System.Windows.Forms;

using Dalledor.Setup.Settings;

/// <summary>
/// Представляет атрибут пользовательского контроллера отображения и редактирования значения
/// текстовой настройки.
/// </summary>
public sealed class TextBoxSettingControlAttribute : SettingControlAttribute {
    /// <summary>
    /// Создает новый экземпляр класса <see cref="TextBoxSettingControlAttribute"/>
    /// </summary>
    public TextBoxSettingControlAttribute() {
    }

    /// <inheritdoc />
    public override SettingControlOptions GetSettingControlOptions(System.Type settingType, System.Type parameterType) {
        // The basic options are applied after creation so they overwrite the TextBoxOptions
        // defaults.
        var options = TextBoxSettingControl.CreateSettingControlOptions();
        ApplyBasicOptions(options);
        return options;
    }
}


/// <summary>
/// Представляет пользовательский контроллер отображения и редактирования значения
/// текстовой настройки.
/// </summary>
public sealed class TextBoxSettingControl : LabeledSettingControl<ISetting<string>, string, TextBox> {
    /// <summary>
    /// Провайдер управляющего элемента для редактирования значения текстовой настройки.
    /// </summary>
    public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<TextBoxSettingControl>();

    public static TextBoxOptions CreateSettingControlOptions() {
        return new TextBoxOptions(Provider);
    }


    /// <summary>
    /// Создает новый экземпляр класса <see cref="TextBoxSettingControl"/>.
    /// </summary>
    public TextBoxSettingControl() {
    }

    /// <inheritdoc />
    public override string Value {
        // Returns the last text that passed ValidateValue, which is not necessarily what the box
        // shows.
        get { return _value; }
        set {
            // Writes only to the box. _value changes later through TextChanged, and only if the
            // new text validates.
            ModificatorControl.Text = value;
        }
    }

    private string _value;

    /// <inheritdoc />
    protected override void AttachToSetting(ISetting<string> setting) {
        //
        // Привязка к данным настроки
        //
        base.AttachToSetting(setting);
        // Extended settings are applied after the base attach, when the setting is available.
        ApplyExtendedControlSettings();

        //
        // Установка взаимодействия с элементом UI
        //
        _value = ModificatorControl.Text = SettingToControl(setting.Value);
        // Subscribes after the initial text is set, so loading the value does not raise
        // ValueChanged.
        ModificatorControl.TextChanged += OnChanged;
    }

    /// <inheritdoc />
    protected override void DetachFromSetting(ISetting<string> setting) {
        // Unsubscribes before the base detach, so no text change reaches OnChanged while the
        // setting is being released.
        ModificatorControl.TextChanged -= OnChanged;
        base.DetachFromSetting(setting);
    }

    /// <summary>
    /// Уведомляет об изменении данных.
    /// </summary>
    private void OnChanged(object sender, System.EventArgs e) {
        // Text that fails validation is neither stored nor reported. The null check covers a
        // change that arrives while no setting is attached.
        if (_setting != null && _setting.ValidateValue(ModificatorControl.Text)) {
            _value = ModificatorControl.Text;
            RaiseValueChanged();
        }
    }
}
