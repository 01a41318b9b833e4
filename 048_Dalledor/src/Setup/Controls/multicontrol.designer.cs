namespace Dalledor.Setup.Controls {
    /// <summary>
    /// Элемент управления, представляющий собой список других элементов управления.  
    /// Список можно при необходимости разделить на колонки. При этом каждый элемент
    /// будет занимать ровно одну ячейку.
    /// </summary>
    [System.ComponentModel.DesignerCategory("")]
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public sealed class MultiControl<TControl> : System.Windows.Forms.UserControl, System.Collections.Generic.IEnumerable<TControl>
        where TControl : System.Windows.Forms.Control, new() {
        private const int H_SPACING = 5;
        private const int V_SPACING = 3;

        private int _maxCols;
        private TControl[] _controls;


        /// <summary>
        /// Создает новый экземпляр класса <see cref="MultiControl{TControl}"/>
        /// </summary>
        public MultiControl() {
            BackColor = System.Drawing.Color.Transparent;
        }

        /// <summary>
        /// Выполняет первоночальную настройку списка.
        /// </summary>
        /// <param name="fields">
        /// Названия полей списка.
        /// </param>
        /// <param name="maxCols">
        /// Максимальное количество столбцов в списке. При превышении количества столбцов
        /// имеющейся ширины, список "ужимается.
        /// </param>
        public void Setup(SettingValueItem[] fields, int maxCols) {
            Verify.Argument.IsNotNull(fields, nameof(fields));
            Controls.Clear();

            _maxCols = maxCols;
            int cols = fields.Length > maxCols ? maxCols : fields.Length;
            int rows = fields.Length / cols;
            if (fields.Length % cols != 0) {
                rows++;
            }

            _controls = new TControl[fields.Length];

            for (int i = 0; i < fields.Length; i++) {
                _controls[i] = new TControl {
                    Text = fields[i].StringValue,
                    Tag = fields[i],
                    Parent = this
                };
            }
            Height = (24 * rows) - V_SPACING;
            DoLayout();
        }

        /// <summary>
        /// Количество элементов в списке.
        /// </summary>
        public int Count => _controls?.Length ?? 0;

        /// <summary>
        /// Возвращает элемент списка по индексу.
        /// </summary>
        public TControl GetControl(int index) {
            return _controls[index];
        }

        /// <inheritdoc />
        protected override void OnResize(System.EventArgs e) {
            base.OnResize(e);
            DoLayout();
        }

        /// <summary>
        /// Размещает элементы UI в своих ячейках.
        /// </summary>
        private void DoLayout() {
            if (_controls != null) {
                int cols = _controls.Length > _maxCols ? _maxCols : _controls.Length;
                int cellWidth = (Width - ((cols - 1) * H_SPACING)) / cols;
                int col = 0;
                int row = 0;

                foreach (var control in _controls) {
                    control.Bounds = new System.Drawing.Rectangle(col * cellWidth + col * H_SPACING, row * 24, cellWidth, 21);
                    if (++col >= cols) {
                        col = 0;
                        row++;
                    }
                }
            }
        }

        /// <inheritdoc />
        public System.Collections.Generic.IEnumerator<TControl> GetEnumerator() {
            return ((System.Collections.Generic.IEnumerable<TControl>)_controls).GetEnumerator();
        }

        /// <inheritdoc cref="System.Collections.IEnumerable.GetEnumerator"/>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return _controls.GetEnumerator();
        }
    }
}
