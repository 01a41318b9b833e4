namespace Dalledor.Setup.Settings {
    using System;

    /// <summary>
    /// Базовый класс для одностороннй привязки разных типов.
    /// </summary>
    /// <typeparam name="TSourceValue">Тип источника значения.</typeparam>
    /// <typeparam name="TTargetValue">Тип приемника значения.</typeparam>
    public abstract class BasePushBinding<TSourceValue, TTargetValue> : ISettingBinding, IDisposable {
        private readonly object _sync = new object();
        private bool _updating;

        /// <summary>
        /// Инициализирует новый экземпляр класса
        /// <see cref="BasePushBinding{TSourceValue, TTargetValue}"/>.
        /// </summary>
        /// <param name="sourceSetting">Источник значения.</param>
        /// <param name="targetSetting">Целевая настройка.</param>
        protected BasePushBinding(ISetting<TSourceValue> sourceSetting, ISetting<TTargetValue> targetSetting) {
            Verify.Argument.IsNotNull(sourceSetting, "sourceSetting");
            Verify.Argument.IsNotNull(targetSetting, "targetSetting");
            Verify.Argument.IsFalse(sourceSetting == targetSetting, "targetSetting");
            
            this.SourceSetting = sourceSetting;
            this.TargetSetting = targetSetting;
            // Only the source is watched, so values flow from source to target and never back.
            // This matches BindingDirection.Push.
            this.SourceSetting.ValueChanged += this.OnSourceSettingValueChanged;
        }

        /// <summary>
        /// Освобождает ресурсы, занимаемые экземпляром класса
        /// <see cref="BasePushBinding{TSourceValue, TTargetValue}"/>.
        /// </summary>
        ~BasePushBinding() {
            // The finalizer passes false, so the event handler is detached only by an explicit
            // Dispose().
            this.Dispose(false);
        }

        /// <summary>
        /// Проталкивает значение в результирующий параметр.
        /// </summary>
        /// <param name="value">Проталкиваемое значение.</param>
        /// <returns>Протолкнутое значение.</returns>
        protected abstract TTargetValue Push(TSourceValue value);

        /// <summary>
        /// Синхроинзирует значение и настройку.
        /// </summary>
        protected void Sync() {
            // The base constructor never calls this. Derived constructors call it once their own
            // state is set, because Push may depend on that state.
            this.TargetSetting.Value = this.Push(this.SourceSetting.Value);
        }

        private void OnSourceSettingValueChanged(object sender, ValueChangedEventArgs<TSourceValue> e) {
            lock (this._sync) {
                // The lock is reentrant on one thread, so this flag is what drops a nested source
                // change raised while the target is being written.
                if (!this._updating) {
                    this._updating = true;
                    try {
                        this.TargetSetting.Value = this.Push(e.NewValue);
                    } finally {
                        this._updating = false;
                    }
                }
            }
        }

        #region Свойства

        /// <summary>
        /// Получает источник значения привязки.
        /// </summary>
        protected ISetting<TSourceValue> SourceSetting { get; }

        /// <summary>
        /// Получает приемник значения привязки.
        /// </summary>
        protected ISetting<TTargetValue> TargetSetting { get; }

        #endregion

        #region Члены ISettingBinding

        /// <summary>
        /// Получает источник привязки.
        /// </summary>
        public IGeneralSetting Source => this.SourceSetting;

        /// <summary>
        /// Получает приемник привязки.
        /// </summary>
        public IGeneralSetting Target => this.TargetSetting;

        /// <summary>
        /// Получает направление привязки.
        /// </summary>
        public BindingDirection Direction => BindingDirection.Push;

        #endregion

        #region Члены IDisposable

        /// <summary>
        /// Освобождает занятые ресурсы.
        /// </summary>
        /// <param name="disposing">
        /// Если значение <c>true</c>, когда освобождаются только 
        /// управляемые ресурсы.
        /// </param>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                // The source's event holds a reference to this binding, so the source keeps the
                // binding alive until the handler is removed.
                this.SourceSetting.ValueChanged -= this.OnSourceSettingValueChanged;
            }
        }

        /// <summary>
        /// Освобождает занятые ресурсы.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
