namespace Dalledor.Setup.Controls
{
    using System.Windows.Forms;
    using Settings;

    /// <summary>
    /// Контейнер расширенных параметров, применяемых к элементу управления <see cref="TextBox"/>.
    /// </summary>
    public sealed class TextBoxOptions : SettingControlOptionsEx<TextBox>
    {
        public TextBoxOptions(ISettingControlProvider provider)
            : base(provider)
        {
        }

        /// <summary>
        /// No options are defined, so only the argument is checked and the text box is left
        /// unchanged.
        /// </summary>
        public override void ApplyTo(TextBox control)
        {
            Verify.Argument.IsNotNull(control, "control");
        }
    }
}
