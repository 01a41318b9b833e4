namespace Dalledor.Setup.Controls;

using Dalledor.Setup.Settings;

/// <summary>
/// Представляет базовый пользовательский контроллер отображения и редактирования
/// значения настройки.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public abstract class SettingControlAttribute : System.Attribute {
    #region Атрибуты

    /// <summary>
    /// Задает режим буферизации значения модификатора.
    /// </summary>
    public ControlBufferMode BufferMode {
        get; set;
    }

    /// <summary>
    /// Заменяет пустое значение текстом.
    /// </summary>
    public string NullValueString {
        get; set;
    }

    /// <summary>
    /// Задает, нужно ли управляющему элементу обновлять свое состояние
    /// при изменении настроек.
    /// </summary>
    public bool WatchSettingChanges {
        get; set;
    }

    /// <summary>
    /// Текст подсказки.
    /// </summary>
    public string ToolTip {
        get; set;
    }
    #endregion

    /// <summary>
    /// Возвращает опции.
    /// </summary>
    /// <param name="settingType">Тип поля или настройки.</param>
    /// <param name="parameterType">Тип параметра.</param>
    public abstract SettingControlOptions GetSettingControlOptions(System.Type settingType, System.Type parameterType);

    /// <summary>
    /// This base is abstract. A concrete attribute must override GetSettingControlOptions and
    /// decide which options type to build.
    /// </summary>
    protected SettingControlAttribute() {
    }

    /// <summary>
    /// Задает базовые опции.
    /// </summary>
    protected void ApplyBasicOptions(SettingControlOptions opt) {
        // Subclasses call this after creating their options, so the four common attribute
        // properties reach the options. Without the call, BufferMode, NullValueString,
        // WatchSettingChanges and ToolTip would keep the options' own values.
        opt.BufferMode = BufferMode;
        opt.NullValueString = NullValueString;
        opt.WatchSettingChanges = WatchSettingChanges;
        opt.ToolTip = ToolTip;
    }
}


/// <summary>
/// Представляет упрощаенный контроллер без собственных настроек.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Property | System.AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
public abstract class SettingControlSimpleAttribute : SettingControlAttribute {
    private readonly SettingControlOptions _controlOptions;

    /// <summary>
    /// Запрещенный для использования конструктор по умолчанию.
    /// </summary>
    protected SettingControlSimpleAttribute() {
        // The only usable path is the constructor that takes options. Any subclass that chains to
        // this one throws while the attribute is being created.
        throw new System.InvalidOperationException();
    }

    /// <summary>
    /// Создает новый экземпляр класса <see cref="SettingControlSimpleAttribute"/>.
    /// </summary>
    /// <param name="settingControlOptions">
    /// Опции, используемые для данного атрибута.
    /// </param>
    protected SettingControlSimpleAttribute(SettingControlOptions settingControlOptions) {
        // Null options are rejected here, so GetSettingControlOptions never returns null.
        Verify.Argument.IsNotNull(settingControlOptions, nameof(settingControlOptions));
        _controlOptions = settingControlOptions;
    }

    /// <inheritdoc />
    public override SettingControlOptions GetSettingControlOptions(System.Type settingType, System.Type parameterType) {
        // Returns the options given to the constructor on every call and ignores both type
        // arguments. The basic properties of this attribute are applied to them first.
        ApplyBasicOptions(_controlOptions);
        return _controlOptions;
    }
}
