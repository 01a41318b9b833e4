namespace Dalledor.Setup.Controls
{
    using System.Windows.Forms;
    using Settings;

    /// <summary>
    /// Контейнер расширенных параметров, применяемых к элементу управления <see cref="DateTimePicker"/>.
    /// </summary>
    public sealed class DateTimePickerOptions : SettingControlOptionsEx<DateTimePicker>
    {
        /// <summary>
        /// Defaults are a long date format and a drop-down aligned left. Width 0 leaves the
        /// picker's width alone.
        /// </summary>
        public DateTimePickerOptions(ISettingControlProvider provider)
            : base(provider)
        {
            this.Format = DateTimePickerFormat.Long;
            this.DropDownAlign = LeftRightAlignment.Left;
        }

        /// <summary>
        /// Получает или задаёт значение, определяющее реализацию
        /// элемента управления <see cref="T:System.Windows.Forms.DateTimePicker" />.
        /// </summary>
        /// <returns>
        /// <c>true</c> если используется элемент управления UpDown; <c>false</c>, если используется календарь.
        /// Значение по умолчанию — false.
        /// </returns>
        public bool ShowUpDown { get; set; }

        /// <summary>
        /// Получает или задаёт пользовательский формат даты и времени.
        /// </summary>
        /// <returns>
        /// Пользовательский формат, который используется для отображения времени и даты.
        /// </returns>
        public string CustomFormat { get; set; }

        /// <summary>
        /// Возвращает или задает формат отображения для элемента. 
        /// </summary>
        public DateTimePickerFormat Format { get; set; }

        public LeftRightAlignment DropDownAlign { get; set; }

        public int Width { get; set; }

        public override void ApplyTo(DateTimePicker control)
        {
            Verify.Argument.IsNotNull(control, "control");

            control.DropDownAlign = this.DropDownAlign;
            control.ShowUpDown = this.ShowUpDown;
            control.CustomFormat = this.CustomFormat;
            // Format is set last, and the picker uses CustomFormat only when Format is Custom.
            control.Format = this.Format;

            // A fixed width drops the right anchor so the picker no longer stretches with its
            // parent.
            if (this.Width != 0)
            {
                control.Anchor &= ~AnchorStyles.Right;
                control.Width = this.Width;
            }
        }
    }
}
