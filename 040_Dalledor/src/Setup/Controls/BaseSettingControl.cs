namespace Dalledor.Setup.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;
    using Diagnostics.Logs;
    using Settings;

    /// <summary>
    /// Базовый элемент управления настроек приложения.
    /// Обеспечивает отображение назначенного <see cref="NamedParameter"/>.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
    public abstract class BaseSettingControl : UserControl
    {
        protected static readonly ILog Log = LogManager.GetLog(typeof(BaseSettingControl));

        /// <summary>
        /// Nesting depth of BeginUpdate calls; notifications are raised only at zero. Calls must be
        /// paired, because an extra EndUpdate leaves the counter negative and silences the control.
        /// </summary>
        private int _writeSetting;

        /// <summary>
        /// Size is set before the limits, so MinimumSize and MaximumSize may still change it.
        /// </summary>
        protected BaseSettingControl(int customHeight)
        {
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = Color.Transparent;
            this.Size = new Size(363, customHeight);
            this.MaximumSize = Internals.MaximumControlSize;
            this.MinimumSize = Internals.MinimumControlSize;
        }

        protected BaseSettingControl()
            : this(21)
        {
        }

        /// <summary>
        /// Событие, оповещающее об изменении значения параметра.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Default label column width for controls that have a label.
        /// </summary>
        public virtual int PreferredLabelAreaWidth => 110;

        public abstract INamedParameter NamedParameter { get; set; }

        /// <summary>
        /// Режим буферизации изменений.
        /// </summary>
        public bool BufferedMode { get; set; }

        /// <summary>
        /// Does nothing while updates are suspended or no parameter is attached. Outside buffered
        /// mode the value is written to the setting before ValueChanged fires, so handlers see it
        /// saved.
        /// </summary>
        protected void RaiseValueChanged()
        {
            if ((this._writeSetting == 0) && (this.NamedParameter != null))
            {
                if (!this.BufferedMode)
                {
                    this.ApplyValue();
                }
                this.ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected void DefaultOnChanged(object sender, EventArgs e)
        {
            this.RaiseValueChanged();
        }

        /// <summary>
        /// Запрещает обновлять отображение значения и оповещать об изменениях.
        /// </summary>
        protected void BeginUpdate()
        {
            this._writeSetting++;
        }

        /// <summary>
        /// Разрешает обновлять отображение значения и оповещать об изменениях.
        /// </summary>
        protected void EndUpdate()
        {
            this._writeSetting--;
        }

        /// <summary>
        /// Делает контролы неактивными.
        /// </summary>
        protected void DisableControls()
        {
            // Only direct children are affected.
            foreach (var control in this.Controls)
            {
                ((Control)control).Enabled = false;
            }
        }

        /// <summary>
        /// Делает контролы активными.
        /// </summary>
        protected void EnableControls()
        {
            foreach (var control in this.Controls)
            {
                ((Control)control).Enabled = true;
            }
        }

        /// <summary>
        /// Устанавливает ширину Label, если такой имеется.
        /// </summary>
        /// <param name="width">Ширина Label.</param>
        public virtual void SetLabelAreaWidth(int width)
        {
        }

        /// <summary>
        /// Устанавливает значение по умолчанию.
        /// </summary>
        public virtual void SetDefaultValue()
        {
        }

        /// <summary>
        /// Обновляет значение, отображённое контролом.
        /// Используется для отображения изменений подключённого параметра.
        /// </summary>
        public virtual void RefreshValue()
        {
        }

        /// <summary>
        /// Сохраняет в настройках заданное в контроле значение.
        /// </summary>
        public virtual void ApplyValue()
        {
        }

        /// <summary>
        /// Загружает сохранённое значение.
        /// </summary>
        public virtual void LoadSavedValue()
        {
        }

        /// <summary>
        /// Сохраняет текущее отображаемое в контроле значение.
        /// </summary>
        public virtual void SaveCurrentValue()
        {
        }

        /// <summary>
        /// Creates a new control on each call and ignores the options argument.
        /// </summary>
        protected sealed class GenericSettingControlProvider<T> : ISettingControlProvider
            where T : BaseSettingControl, new()
        {
            BaseSettingControl ISettingControlProvider.CreateSettingControl(INamedParameter parameter, SettingControlOptions options)
            {
                var t = new T { NamedParameter = parameter };
                return t;
            }
        }
    }
}
