using System;

namespace Dalledor.Setup.Settings {
    /// <summary>
    /// ISettingBinding, которые перекладывает значения источника в назначение, используя <see cref="Push(TSourceValue)"/>.
    /// </summary>
    /// <remarks>Может быть как напрямую, так и посредством конверторов.</remarks>
    public abstract class BasePushBinding<TSourceValue, TTargetValue> : ISettingBinding, IDisposable {

        /// <summary>
        /// Lock shared by every change notification of this binding, so pushes from different
        /// threads into the target do not overlap.
        /// </summary>
        private readonly object _sync = new object();
        /// <summary>
        /// Set while a push runs. The lock is re-entrant, so if writing the target makes the source
        /// raise ValueChanged again on the same thread, the nested call sees this flag and is
        /// skipped instead of recursing.
        /// </summary>
        private bool _updating;

        /// <summary>Инициализирует экземпляр класса <see cref="BasePushBinding{TSourceValue, TTargetValue}"/>.</summary>
        /// <param name="sourceSetting">Источник связывания.</param>
        /// <param name="targetSetting">Назначение связывания.</param>
        protected BasePushBinding(ISetting<TSourceValue> sourceSetting, ISetting<TTargetValue> targetSetting) {
            Verify.Argument.IsNotNull(sourceSetting, nameof(sourceSetting));
            Verify.Argument.IsNotNull(targetSetting, nameof(targetSetting));
            // Casting to object compares references and ignores any == overload. A setting bound
            // to itself is rejected.
            Verify.Argument.IsFalse((object)sourceSetting == (object)targetSetting, nameof(targetSetting));
            SourceSetting = sourceSetting;
            TargetSetting = targetSetting;
            // This subscription keeps the binding reachable from the source until Dispose. The
            // first sync is left to derived constructors, which run it after their own fields are
            // set.
            SourceSetting.ValueChanged += new EventHandler<ValueChangedEventArgs<TSourceValue>>(OnSourceSettingValueChanged);
        }

        /// <summary>Деструктор класса <see cref="BasePushBinding{TSourceValue, TTargetValue}"/>.</summary>
        ~BasePushBinding() { Dispose(false); }

        /// <summary>Синхронизирует данные связывания.</summary>
        protected void Sync() { TargetSetting.Value = Push(SourceSetting.Value); }

        /// <summary>Перемещает или преобразовывает значение источника в значение назначения.</summary>
        /// <param name="value">Значение загрузки.</param>
        /// <returns>Результат вывода.</returns>
        protected abstract TTargetValue Push(TSourceValue value);

        /// <summary>
        /// Происходит при изменении значения источника.
        /// </summary>
        /// <param name="sender">Источник события.</param>
        /// <param name="e">Данные события.</param>
        private void OnSourceSettingValueChanged(object sender, ValueChangedEventArgs<TSourceValue> e) {
            lock (_sync) {
                if (!_updating) {
                    _updating = true;
                    // Pushes the value carried by the event rather than reading the source again.
                    try {
                        TargetSetting.Value = Push(e.NewValue);
                    } finally {
                        _updating = false;
                    }
                }
            }
        }

        /// <summary>Источник связывания.</summary>
        protected ISetting<TSourceValue> SourceSetting { get; }

        /// <summary>Назначение связывания.</summary>
        protected ISetting<TTargetValue> TargetSetting { get; }

        #region ISettingBinding members

        /// <summary>Источник связывания.</summary>
        public ISetting Source => SourceSetting;

        /// <summary>Назначение связывания.</summary>
        public ISetting Target => TargetSetting;

        /// <summary>Направление данных связывания.</summary>
        public BindingDirection Direction => BindingDirection.Push;

        #endregion

        #region IDisposable members

        /// <summary>
        /// The finalizer passes false. The source is a managed object that may already be
        /// finalized, so the handler is removed only on an explicit Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                // A new delegate with the same target and method is equal to the one added in the
                // constructor, so this removes it.
                SourceSetting.ValueChanged -= new EventHandler<ValueChangedEventArgs<TSourceValue>>(OnSourceSettingValueChanged);
            }
        }

        /// <summary>Освобождает неуправляемые и управляемые ресурсы, используемые объектом <see cref="BasePushBinding{TSourceValue, TTargetValue}"/>.</summary>
        public void Dispose() {
            Dispose(true);
            // After an explicit Dispose the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
