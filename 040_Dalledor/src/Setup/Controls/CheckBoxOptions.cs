namespace Dalledor.Setup.Controls
{
    using System.Windows.Forms;
    using Settings;

    /// <summary>
    /// Контейнер расширенных параметров, применяемых к элементу управления <see cref="CheckBox"/>.
    /// </summary>
    public sealed class CheckBoxOptions : SettingControlOptionsEx<CheckBox>
    {
        /// <summary>
        /// Appearance starts as Normal, the zero value of the enum.
        /// </summary>
        public CheckBoxOptions(ISettingControlProvider provider)
            : base(provider)
        {
        }

        /// <summary>
        /// Получает или задает значение, определяющее внешний вид флажка.
        /// </summary>
        /// <returns>
        /// Одно из значений <see cref="T:System.Windows.Forms.Appearance"/>.
        /// Значение по умолчанию: <see cref="F:System.Windows.Forms.Appearance.Normal"/>.
        /// </returns>
        /// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
        /// Присвоенное значение задано вне допустимого диапазона значений перечисления <see cref="T:System.Windows.Forms.Appearance"/>.
        /// </exception>
        public Appearance Appearance { get; set; }

        public override void ApplyTo(CheckBox control)
        {
            Verify.Argument.IsNotNull(control, "control");

            // The property here does no checking. An out-of-range Appearance is therefore rejected
            // by the CheckBox when applied, not when assigned.
            control.Appearance = this.Appearance;
        }
    }
}
