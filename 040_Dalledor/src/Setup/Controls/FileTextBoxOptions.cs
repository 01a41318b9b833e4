namespace Dalledor.Setup.Controls
{
    using System.Windows.Forms;
    using Dalledor.Controls;
    using Settings;

    /// <summary>
    /// Контейнер расширенных параметров, применяемых к элементу управления <see cref="FileTextBox"/>.
    /// </summary>
    public sealed class FileTextBoxOptions : SettingControlOptionsEx<FileTextBox>
    {
        /// <summary>
        /// All properties start at their type defaults: null strings and AddExtension false.
        /// </summary>
        public FileTextBoxOptions(ISettingControlProvider provider)
            : base(provider)
        {
        }

        /// <summary>
        /// Получает или задает строку шаблона, определяющую варианты фильтрации, которые появляются в поле "Тип файлов" диалоговых окон файлов.
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// Получает или задаёт краткое описание элемента управления, которое отображается в диалоге выбора файла.
        /// </summary>
        public string DialogDescription { get; set; }

        /// <summary>
        /// Получает или задает значение, указывающее, следует ли автоматически добавлять расширение файла к имени файла, введенному в текстовое поле, если пользователь не указал одно из них.
        /// </summary>
        public bool AddExtension { get; set; }

        /// <summary>
        /// Получает или задает значение расширения файла по умолчанию.
        /// </summary>
        public string DefaultExtension { get; set; }

        /// <summary>
        /// Filter, AddExtension, DialogDescription and DefaultExtension are copied to the control as
        /// they stand, overwriting its current values. Null strings are passed through.
        /// </summary>
        public override void ApplyTo(FileTextBox control)
        {
            Verify.Argument.IsNotNull(control, "control");

            control.Filter = this.Filter;
            control.AddExtension = this.AddExtension;
            control.DialogDescription = this.DialogDescription;
            control.DefaultExtension = this.DefaultExtension;
        }
    }
}
