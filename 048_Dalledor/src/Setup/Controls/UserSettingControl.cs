namespace Dalledor.Setup.Controls;

using Dalledor.Setup.Settings;

/// <summary>
/// Представляет пользовательский контроллер отображения и редактирования
/// значения настройки.
/// </summary>
public class UserSettingControl<TControl> : BaseSettingControl
    where TControl : System.Windows.Forms.Control, new() {
    /// <summary>
    /// Провайдер пользовательского управляющего элемента.
    /// </summary>
    public static readonly ISettingControlProvider Provider = new UserSettingControlProvider();

    /// <summary>
    /// Every options object made here points to the one shared static provider.
    /// </summary>
    public static SettingControlOptions CreateSettingControlOptions() {
        return new SettingControlOptions(Provider);
    }


    /// <summary>
    /// Создает новый экземпляр класса <see cref="UserSettingControl{TControl}"/>.
    /// </summary>
    public UserSettingControl() {
        // The child starts at the origin. OnResize later moves it to the centre.
        Control = new TControl {
            Location = new System.Drawing.Point(0, 0)
        };
        // The host takes the child's default size, so the child fits before any resize happens.
        Size = Control.Size;
        Controls.Add(Control);
    }

    /// <summary>
    /// Модификатор, представляющий значение настройки.
    /// </summary>
    public TControl Control { get; }

    /// <inheritdoc />
    protected override void OnResize(System.EventArgs e) {
        base.OnResize(e);
        // Centres the child. Example: a host 200 wide with a child 100 wide gives x = 50. A host
        // narrower than the child gives a negative offset, which clips both sides equally.
        int x = (Width - Control.Width) / 2;
        int y = (Height - Control.Height) / 2;
        Control.Location = new System.Drawing.Point(x, y);
    }

    /// <inheritdoc />
    public override INamedParameter NamedParameter { get; set; }

    /// <summary>
    /// Провайдер управляющего элемента для заданного класса.
    /// </summary>
    private sealed class UserSettingControlProvider : ISettingControlProvider {
        /// <inheritdoc />
        BaseSettingControl ISettingControlProvider.CreateSettingControl(INamedParameter parameter, SettingControlOptions options) {
            // The provider ignores the options and sets only the parameter.
            return new UserSettingControl<TControl> {
                NamedParameter = parameter
            };
        }
    }
}
