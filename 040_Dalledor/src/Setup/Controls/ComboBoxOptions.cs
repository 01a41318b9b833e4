namespace Dalledor.Setup.Controls
{
    using System.Windows.Forms;
    using Settings;

    /// <summary>
    /// Контейнер расширенных параметров, применяемых к элементу управления <see cref="ComboBox"/>.
    /// </summary>
    public sealed class ComboBoxOptions : SettingControlOptionsEx<ComboBox>
    {
        /// <summary>
        /// Starts at 8, the same default as ComboBox.
        /// </summary>
        private int _maxDropDownItems;

        public ComboBoxOptions(ISettingControlProvider provider)
            : base(provider)
        {
            this._maxDropDownItems = 8;
            this.DrawMode = DrawMode.Normal;
            this.ItemHeight = 15;
        }

        /// <summary>
        /// Получает или задает максимальное количество элементов, отображаемых в раскрывающемся списке <see cref="T:System.Windows.Forms.ComboBox"/>.
        /// </summary>
        /// <returns>
        /// Количество отображаемых элементов. Значение по умолчанию — 8.
        /// </returns>
        public int MaxDropDownItems
        {
            get
            {
                return this._maxDropDownItems;
            }
            set
            {
                // Limited to 1 through 100, the range ComboBox.MaxDropDownItems itself accepts, so
                // a bad value fails here rather than in ApplyTo.
                Verify.Argument.IsInRange(1, value, 100, "value");
                this._maxDropDownItems = value;
            }
        }

        /// <summary>
        /// Получает или задает способ рисования полей поля со списком содержащихся элементов.
        /// </summary>
        /// <returns>
        /// Одно из значений <see cref="T:System.Windows.Forms.DrawMode"/>.
        /// </returns>
        public DrawMode DrawMode { get; set; }

        /// <summary>
        /// Получает или задает метод, который обрабатывает событие DrawItem.
        /// </summary>
        /// <returns>
        /// Метод, обрабатывающий рисование элемента управления.
        /// </returns>
        public DrawItemEventHandler DrawItemEventHandler { get; set; }

        /// <summary>
        /// Получает или задает метод, обрабатывающий событие <see cref="E:System.Windows.Forms.ComboBox.MeasureItem"/>.
        /// </summary>
        /// <returns>
        /// Метод, обрабатывающий рисование элемента управления.
        /// </returns>
        public MeasureItemEventHandler MeasureItemEventHandler { get; set; }

        /// <summary>
        /// Получает или задает высоту элемента.
        /// </summary>
        /// <returns>
        /// Высота одного элемента в поле со списком.
        /// </returns>
        public int ItemHeight { get; set; }

        /// <summary>
        /// Получает или задает ширину поля со списком.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Handlers are added on every call, so applying the same options twice to one combo box
        /// subscribes them twice.
        /// </summary>
        public override void ApplyTo(ComboBox control)
        {
            Verify.Argument.IsNotNull(control, "control");

            control.MaxDropDownItems = this.MaxDropDownItems;
            // DrawMode is set before handlers are attached. Normal attaches none, OwnerDrawFixed
            // attaches only DrawItem, and OwnerDrawVariable also attaches MeasureItem.
            control.DrawMode = this.DrawMode;
            control.ItemHeight = this.ItemHeight;
            switch (this.DrawMode)
            {
                case DrawMode.OwnerDrawFixed:
                    control.DrawItem += this.DrawItemEventHandler;
                    break;
                case DrawMode.OwnerDrawVariable:
                    control.DrawItem += this.DrawItemEventHandler;
                    control.MeasureItem += this.MeasureItemEventHandler;
                    break;
            }

            // Width 0 keeps the anchored width. Any other value fixes the width and drops the
            // right anchor.
            if (this.Width != 0)
            {
                control.Anchor &= ~AnchorStyles.Right;
                control.Width = this.Width;
            }
        }
    }
}
