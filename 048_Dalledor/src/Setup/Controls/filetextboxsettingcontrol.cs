namespace Dalledor.Setup.Controls;

using Dalledor.Controls;
using Dalledor.Setup.Settings;

/// <summary>
/// Представляет атрибут пользовательского контроллера отображения и редактирования
/// значения настройки выбора имени файла.
/// </summary>
public sealed class FileTextBoxSettingControlAttribute : SettingControlAttribute {
    /// <summary>
    /// Создает новый экземпляр класса <see cref="FileTextBoxSettingControlAttribute"/>
    /// </summary>
    public FileTextBoxSettingControlAttribute() {
    }

    /// <inheritdoc />
    public override SettingControlOptions GetSettingControlOptions(System.Type settingType, System.Type parameterType) {
        // The basic options are applied after creation so they overwrite the FileTextBoxOptions
        // defaults.
        var options = FileTextBoxSettingControl.CreateSettingControlOptions();
        ApplyBasicOptions(options);
        return options;
    }
}


/// <summary>
/// Представляет пользовательский контроллер отображения и редактирования
/// значения настройки выбора имени файла.
/// </summary>
public sealed class FileTextBoxSettingControl : LabeledSettingControl<ISetting<string>, string, FileTextBox> {
    /// <summary>
    /// Провайдер управляющего элемента для редактирования значения настройки выбора имени файла.
    /// </summary>
    public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<FileTextBoxSettingControl>();

    public static FileTextBoxOptions CreateSettingControlOptions() {
        return new FileTextBoxOptions(Provider);
    }


    /// <summary>
    /// Создает новый экземпляр класса <see cref="FileTextBoxSettingControl"/>.
    /// </summary>
    public FileTextBoxSettingControl() {
    }

    /// <inheritdoc />
    public override string Value {
        // Reads the box directly, so this can return text that failed validation.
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
        // Extended settings are applied after the base attach, when the setting is available.
        ApplyExtendedControlSettings();

        //
        // Установка взаимодействия с элементом UI
        //
        ModificatorControl.Text = SettingToControl(setting.Value);
        // Subscribes after the initial text is set, so loading the value does not raise
        // ValueChanged.
        ModificatorControl.TextChanged += OnChanged;
    }

    /// <inheritdoc />
    protected override void DetachFromSetting(ISetting<string> setting) {
        base.DetachFromSetting(setting);
        // The handler is removed only after the base detach. OnChanged guards against a null
        // _setting in between.
        ModificatorControl.TextChanged -= OnChanged;
    }

    /// <summary>
    /// Уведомляет об изменении данных.
    /// </summary>
    private void OnChanged(object sender, System.EventArgs e) {
        // Only text that passes validation raises ValueChanged. Nothing is cached, because Value
        // reads the box directly.
        if (_setting != null && _setting.ValidateValue(ModificatorControl.Text)) {
            RaiseValueChanged();
        }
    }
}
