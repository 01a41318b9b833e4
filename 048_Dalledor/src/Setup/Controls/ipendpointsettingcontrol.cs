namespace Dalledor.Setup.Controls;

using System;
using System.Net;
using System.Runtime.Versioning;
using System.Windows.Forms;

using Dalledor.Controls;
using Dalledor.Setup.Settings;

/// <summary>
/// Представляет атрибут пользовательского контроллера отображения и редактирования
/// значения настройки сетевой порта.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class IPEndPointSettingControlAttribute : SettingControlAttribute {
    /// <summary>
    /// Создает новый экземпляр класса <see cref="IPEndPointSettingControlAttribute"/>
    /// </summary>
    public IPEndPointSettingControlAttribute() {
    }

    /// <inheritdoc />
    public override SettingControlOptions GetSettingControlOptions(System.Type settingType, System.Type parameterType) {
        // The basic options are applied after creation so they overwrite the defaults.
        var options = IPEndPointSettingControl.CreateSettingControlOptions();
        ApplyBasicOptions(options);
        return options;
    }
}


/// <summary>
/// Представляет пользовательский контроллер отображения и редактирования
/// значения настройки сетевой порта.
/// </summary>
[System.Runtime.Versioning.SupportedOSPlatform("windows")]
public sealed class IPEndPointSettingControl : LabeledSettingControl<ISetting<IPEndPoint>, IPEndPoint, IPEndPointControl> {
    /// <summary>
    /// Провайдер управляющего элемента для редактирования значения настройки сетевой порта.
    /// </summary>
    public static readonly ISettingControlProvider Provider = new GenericSettingControlProvider<IPEndPointSettingControl>();

    /// <summary>
    /// Создает опции управляющего элемента для настройки сетевой порта.
    /// </summary>
    public static SettingControlOptions CreateSettingControlOptions() {
        // Plain SettingControlOptions: the endpoint editor takes no extra options.
        return new SettingControlOptions(Provider);
    }


    /// <summary>
    /// Создает новый экземпляр класса <see cref="IPEndPointSettingControl"/>.
    /// </summary>
    public IPEndPointSettingControl() {
    }

    /// <inheritdoc />
    public override IPEndPoint Value {
        // Each read builds a new IPEndPoint from the current address and port.
        get { return ModificatorControl.Value; }
        set {
            // IPEndPointControl.Value rejects null, so a null endpoint throws here.
            ModificatorControl.Value = value;
        }
    }

    /// <inheritdoc />
    protected override void AttachToSetting(ISetting<IPEndPoint> setting) {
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
        // Subscribes after the initial value is set. From then on, a change to either the address
        // or the port raises ValueChanged.
        ModificatorControl.ValueChanged += DefaultOnChanged;
    }

    /// <inheritdoc />
    protected override void DetachFromSetting(ISetting<IPEndPoint> setting) {
        base.DetachFromSetting(setting);
        // The handler is removed after the base detach.
        ModificatorControl.ValueChanged -= DefaultOnChanged;
    }
}
