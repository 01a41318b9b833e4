namespace Dalledor.Setup.Settings {
    using System;

    /// <summary>
    /// Базовый класс для односторонней привязки разных типов.
    /// </summary>
    /// <typeparam name="TSourceValue">Тип источника значения.</typeparam>
    /// <typeparam name="TTargetValue">Тип приемника значения.</typeparam>
    public abstract class BasePullBinding<TSourceValue, TTargetValue> : ISettingBinding, IDisposable {
        /// <summary>
        /// Serialises handlers across threads. The lock is reentrant on one thread, so _updating is
        /// what skips a nested target change raised while the source is being written.
        /// </summary>
        private readonly object _sync = new object();
        private bool _updating;

        /// <summary>
        /// Инициализирует новый экземпляр класса
        /// <see cref="BasePullBinding{TSourceValue, TTargetValue}"/>.
        /// </summary>
        /// <param name="sourceSetting">Источник значения.</param>
        /// <param name="targetSetting">Приемник значения.</param>
        protected BasePullBinding(ISetting<TSourceValue> sourceSetting, ISetting<TTargetValue> targetSetting) {
            Verify.Argument.IsNotNull(sourceSetting, "sourceSetting");
            Verify.Argument.IsNotNull(targetSetting, "targetSetting");
            // Source and target must be distinct instances. Passing the same setting twice is
            // rejected here.
            Verify.Argument.IsFalse(sourceSetting == targetSetting, "targetSetting");

            this.SourceSetting = sourceSetting;
            this.TargetSetting = targetSetting;
            // Only the target is watched, so values flow from target to source and never back.
            // This matches BindingDirection.Pull.
            this.TargetSetting.ValueChanged += this.OnTargetSettingValueChanged;
        }

        /// <summary>
        /// Освобождает ресурсы, занимаемые экземпляром класса 
        /// <see cref="BasePullBinding{TSourceValue, TTargetValue}"/>.
        /// </summary>
        ~BasePullBinding() {
            // The finalizer passes false, so the event handler is detached only by an explicit
            // Dispose().
            this.Dispose(false);
        }

        /// <summary>
        /// Выполняет захват значения из приемника.
        /// </summary>
        /// <param name="value">Значение приемника.</param>
        /// <returns>Значение приемника.</returns>
        protected abstract TSourceValue Pull(TTargetValue value);

        /// <summary>
        /// Синхронизирует значение и настройку.
        /// </summary>
        protected void Sync() {
            // The base constructor never calls this. Derived constructors call it once their own
            // state is set, because Pull may depend on that state.
            this.SourceSetting.Value = this.Pull(this.TargetSetting.Value);
        }

        private void OnTargetSettingValueChanged(object sender, ValueChangedEventArgs<TTargetValue> e) {
            lock (this._sync) {
                // A change that arrives during an update on the same thread is dropped, not
                // queued.
                if (!this._updating) {
                    this._updating = true;
                    try {
                        this.SourceSetting.Value = this.Pull(e.NewValue);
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
        public BindingDirection Direction => BindingDirection.Pull;

        #endregion

        #region Члены IDisposable

        /// <summary>
        /// Освобождает занятые в основном управляемые ресурсы.
        /// </summary>
        /// <param name="disposing">
        /// Если значение <c>true</c>, очищает только управляемые ресурсы.
        /// </param>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                // The target's event holds a reference to this binding, so the target keeps the
                // binding alive until the handler is removed.
                this.TargetSetting.ValueChanged -= this.OnTargetSettingValueChanged;
            }
        }

        /// <summary>
        /// Освобождает занятые в основном управляемые ресурсы.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
