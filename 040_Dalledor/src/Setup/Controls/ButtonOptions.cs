namespace Dalledor.Setup.Controls
{
    using System.Windows.Forms;
    using Settings;

    /// <summary>
    /// Контейнер расширенных параметров, применяемых к элементу управления <see cref="Button"/>.
    /// </summary>
    public sealed class ButtonOptions : SettingControlOptionsEx<Button>
    {
        public ButtonOptions(ISettingControlProvider provider)
            : base(provider)
        {
        }

        /// <summary>
        /// No options are defined, so only the argument is checked and the button is left
        /// unchanged.
        /// </summary>
        public override void ApplyTo(Button control)
        {
            Verify.Argument.IsNotNull(control, "control");
        }
    }
}
