namespace Dalledor.Setup.Controls;

using System;
using System.Net;
using System.Windows.Forms;
using System.Runtime.Versioning;

using Dalledor.Controls;
using Dalledor.Setup.Settings;

/// <summary>
/// Представляет атрибут пользовательского контроллера отображения и редактирования
/// значения настройки IP-адреса.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class IPAddressSettingControlAttribute : SettingControlAttribute {
    /// <summary>
    /// Создает новый экземпляр класса <see cref="IPAddressSettingControlAttribute"/>
    /// </summary>
    public IPAddressSettingControlAttribute() {
    }

    /// <inheritdoc />
    public override SettingControlOptions GetSettingControlOptions(System.Type settingType, System.Type parameterType) {
        // The basic options are applied after creation so they overwrite the
        // IPAddressControlOptions defaults.
        var options = IPAddressSettingControl.CreateSettingControlOptions();
        ApplyBasicOptions(options);
        return options;
    }
}


/// <summary>
/// Представляет пользовательский контроллер отображения и редактирования
/// значения настройки IP-адреса.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class IPAddressSettingControl : LabeledSettingControl<ISetting<IPAddress>, IPAddress, IPAddressControl> {
    /// <summary>
    /// Провайдер управляющего элемента для редактирования значения настройки IP-адреса.
    /// </summary>
    public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<IPAddressSettingControl>();

    public static IPAddressControlOptions CreateSettingControlOptions() {
        return new IPAddressControlOptions(Provider);
    }


    /// <summary>
    /// Создает новый экземпляр класса <see cref="IPAddressSettingControl"/>.
    /// </summary>
    public IPAddressSettingControl() {
        // Anchored left, top and bottom: the width stays at 125 while the height follows the host.
        ModificatorControl.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Bottom;
        ModificatorControl.Width = 125;
        ModificatorControl.BorderStyle = BorderStyle.FixedSingle; 
    }

    /// <inheritdoc />
    public override IPAddress Value {
        // Reads straight from the address control, with no conversion.
        get { return ModificatorControl.Value; }
        set {
            ModificatorControl.Value = value;
        }
    }

    /// <inheritdoc />
    protected override void AttachToSetting(ISetting<IPAddress> setting) {
        //
        // Привязка к данным настроки
        //
        base.AttachToSetting(setting);
        // Extended settings are applied after the base attach, when the setting is available.
        ApplyExtendedControlSettings();

        //
        // Установка взаимодействия с элементом UI
        //
        ModificatorControl.Value = SettingToControl(setting.Value);
        // Subscribes after the initial value is set, so loading the value does not raise
        // ValueChanged.
        ModificatorControl.FieldChangedEvent += OnChanged;
    }

    /// <inheritdoc />
    protected override void DetachFromSetting(ISetting<IPAddress> setting) {
        base.DetachFromSetting(setting);
        ModificatorControl.FieldChangedEvent -= OnChanged;
    }

    /// <summary>
    /// Уведомляет об изменении данных.
    /// </summary>
    private void OnChanged(int field, string text) {
        // Any edit of any address field raises the change. The field index and text are ignored,
        // and no validation happens here.
        RaiseValueChanged();
    }
}
