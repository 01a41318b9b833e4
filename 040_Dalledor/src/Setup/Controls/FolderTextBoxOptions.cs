namespace Dalledor.Setup.Controls
{
    using System.Windows.Forms;
    using Dalledor.Controls;
    using Settings;

    /// <summary>
    /// Контейнер расширенных параметров, применяемых к элементу управления <see cref="FolderTextBox"/>.
    /// </summary>
    public sealed class FolderTextBoxOptions : SettingControlOptionsEx<FolderTextBox>
    {
        public FolderTextBoxOptions(ISettingControlProvider provider)
            : base(provider)
        {
        }

        /// <summary>
        /// Получает или задаёт описание для отображения в диалоге выбора.
        /// </summary>
        public string DialogDescription { get; set; }

        /// <summary>
        /// The description is copied as is on every call, overwriting the control's current one. A
        /// null value is passed through unchanged.
        /// </summary>
        public override void ApplyTo(FolderTextBox control)
        {
            Verify.Argument.IsNotNull(control, "control");

            control.DialogDescription = this.DialogDescription;
        }
    }
}
