namespace Dalledor.Setup.Controls {
    /// <summary>
    /// Элемент управления, представляющий собой список числовых моификаторов со всякими плюшками.  
    /// Список можно при необходимости разделить на колонки. При этом каждый элемент
    /// будет занимать ровно одну ячейку.
    /// </summary>
    [System.ComponentModel.DesignerCategory("")]
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public sealed class MultiUpDownControl : System.Windows.Forms.UserControl {
        private const int H_SPACING = 5;
        private const int V_SPACING = 3;

        private int _maxCols;
        private System.Windows.Forms.Label[] _labels;
        private System.Windows.Forms.NumericUpDown[] _updowns;


        /// <summary>
        /// Создает новый экземпляр класса <see cref="MultiUpDownControl"/>
        /// </summary>
        public MultiUpDownControl() {
            BackColor = System.Drawing.Color.Transparent;
        }

        /// <summary>
        /// Выполняет первоночальную настройку списка.
        /// </summary>
        public void Setup(string[] fields, int maxCols, int upDownWidth) {
            Verify.Argument.IsNotNull(fields, nameof(fields));
            Controls.Clear();

            _maxCols = maxCols;
            int cols = fields.Length > maxCols ? maxCols : fields.Length;
            int rows = fields.Length / cols;
            if (fields.Length % cols != 0) {
                rows++;
            }

            _labels = new System.Windows.Forms.Label[fields.Length];
            _updowns = new System.Windows.Forms.NumericUpDown[fields.Length];

            for (int i = 0; i < fields.Length; i++) {
                _updowns[i] = new System.Windows.Forms.NumericUpDown {
                    Parent = this,
                    Width = upDownWidth
                };
                _labels[i] = new System.Windows.Forms.Label {
                    AutoSize = false,
                    TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                    Text = fields[i],
                    Parent = this
                };
                _updowns[i].ValueChanged += OnValueChanged;
            }
            Height = (24 * rows) - V_SPACING;
            DoLayout();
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
            if (_labels == null || _updowns == null) {
                return;
            }

            int cols = _labels.Length > _maxCols ? _maxCols : _labels.Length;
            int cellWidth = (Width - ((cols - 1) * H_SPACING)) / cols;
            int col = 0;
            int row = 0;

            for (int i = 0; i < _labels.Length; i++) {
                _labels[i].Bounds = new System.Drawing.Rectangle(col * cellWidth + col * H_SPACING, row * 24, cellWidth, 21);
                _updowns[i].Bounds = new System.Drawing.Rectangle((col + 1) * (cellWidth + H_SPACING) - H_SPACING - _updowns[i].Width, row * 24, _updowns[i].Width, 21);
                if (++col >= cols) {
                    col = 0;
                    row++;
                }
            }
        }

        /// <summary>
        /// Задает минимальное, максимальное значения и шаг изменения для указанного элемента.
        /// </summary>
        public void SetMinMaxStep(int index, decimal min, decimal max, decimal step) {
            if (_updowns == null) {
                return;
            }

            _updowns[index].Minimum = min;
            _updowns[index].Maximum = max;
            _updowns[index].Increment = step;
        }

        /// <summary>
        /// Задает шаг изменения для указанного элемента.
        /// </summary>
        public void SetStep(int index, decimal step) {
            if (_updowns == null) {
                return;
            }

            _updowns[index].Increment = step;
        }

        /// <summary>
        /// Задает минимальное и максимальное значения для указанного элемента.
        /// </summary>
        public void SetMinMax(int index, decimal min, decimal max) {
            if (_updowns == null) {
                return;
            }

            _updowns[index].Minimum = min;
            _updowns[index].Maximum = max;
        }

        /// <summary>
        /// Вызывается при изменении данных в списке элементов.
        /// </summary>
        private void OnValueChanged(object sender, System.EventArgs e) {
            ValueChanged?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Вовращает текст для указанного элемента списка.
        /// </summary>
        public System.Windows.Forms.Label GetLabel(int index) {
            return _labels[index];
        }

        /// <summary>
        /// Возвращает UpDown управляющий для указанного элемента списка.
        /// </summary>
        public System.Windows.Forms.NumericUpDown GetModificator(int index) {
            return _updowns[index];
        }

        /// <summary>
        /// Возвращает или задает значение указанного элемента.
        /// </summary>
        public decimal this[int index] {
            get => _updowns[index].Value;
            set => _updowns[index].Value = value;
        }

        /// <summary>
        /// Возникает при изменении данных в списке.
        /// </summary>
        public event System.EventHandler ValueChanged;
    }
}
