namespace Dalledor.Setup.Controls;

using System;
using System.Drawing;
using System.Runtime.Versioning;
using System.Windows.Forms;

using Dalledor.Setup.Settings;

/// <summary>
/// Представляет атрибут пользовательского контроллера отображения и редактирования
/// логической настройки.
/// </summary>
public sealed class CheckBoxSettingControlAttribute : SettingControlAttribute {
    /// <summary>
    /// Copied into CheckBoxOptions by GetSettingControlOptions.
    /// </summary>
    public Appearance Appearance {
        get; set;
    }

    /// <summary>
    /// Создает новый экземпляр класса <see cref="CheckBoxSettingControlAttribute"/>
    /// </summary>
    public CheckBoxSettingControlAttribute() {
        // Normal is the default when the attribute does not set Appearance.
        Appearance = Appearance.Normal;
    }

    /// <inheritdoc />
    public override SettingControlOptions GetSettingControlOptions(System.Type settingType, System.Type parameterType) {
        var options = CheckBoxSettingControl.CreateSettingControlOptions();
        ApplyBasicOptions(options);
        // Set after the basic options, with the attribute's value, so Appearance always comes from
        // this attribute.
        options.Appearance = Appearance;
        return options;
    }
}


/// <summary>
/// Представляет пользовательский контроллер отображения и редактирования
/// логического значения настройки.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class CheckBoxSettingControl : AdjustableSettingControl<ISetting<bool>, bool, CheckBox> {
    /// <summary>
    /// Провайдер управляющего элемента для редактирования логического значения настройки.
    /// </summary>
    public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<CheckBoxSettingControl>();

    public static CheckBoxOptions CreateSettingControlOptions() {
        return new CheckBoxOptions(Provider);
    }


    /// <summary>
    /// Создает новый экземпляр класса <see cref="CheckBoxSettingControl"/>.
    /// </summary>
    public CheckBoxSettingControl() : base(new Rectangle(3, -5, 360, 31)) {
        // AutoSize is off so the check box keeps its assigned size instead of resizing to its
        // text.
        ModificatorControl.AutoSize = false;
        ModificatorControl.FlatStyle = FlatStyle.System;
        ModificatorControl.UseVisualStyleBackColor = true;
        ModificatorControl.TextImageRelation = TextImageRelation.ImageBeforeText;
        ModificatorControl.ImageAlign = ContentAlignment.MiddleLeft;
        ModificatorControl.TextAlign = ContentAlignment.MiddleLeft; 
    }

    /// <inheritdoc />
    protected override void AttachToSetting(ISetting<bool> setting) {
        //
        // Привязка к данным настроки
        //
        base.AttachToSetting(setting);
        ApplyExtendedControlSettings();

        //
        // Установка взаимодействия с элементами UI
        //
        ModificatorControl.Text = setting.DisplayName;
        ModificatorControl.Checked = SettingToControl(setting.Value);
        // Checked and Image are set before subscribing below, so loading the value does not raise
        // ValueChanged.
        ModificatorControl.Image = setting.SettingControlOptions.Image;

        //
        // Подписка на событие
        //
        ModificatorControl.CheckedChanged += DefaultOnChanged;
    }

    /// <inheritdoc />
    protected override void DetachFromSetting(ISetting<bool> setting) {
        base.DetachFromSetting(setting);
        // The handler is removed after the base detach.
        ModificatorControl.CheckedChanged -= DefaultOnChanged;
    }

    /// <inheritdoc />
    public override bool Value {
        // Reads the check box directly, so it always reflects what the user sees.
        get { return ModificatorControl.Checked; }
        set {
            ModificatorControl.Checked = value;
        }
    }
}
