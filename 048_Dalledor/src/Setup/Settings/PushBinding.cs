namespace Dalledor.Setup.Settings {
    /// <summary>Простое связывание параметров с синхронизацией назначения, при его создании.</summary>
    /// <typeparam name="T">Универсальное значение типа, используемого в качестве источника, параметра.</typeparam>
    /// <remarks>Значения источника и назначения синхронизируются при создании связывания.</remarks>
    public class PushBinding<T> : BasePushBinding<T, T> {

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PushBinding{T}"/>, и синхронизирует источник с назначением.
        /// </summary>
        /// <param name="sourceSetting">Параметр, используемый как источник связывания.</param>
        /// <param name="targetSetting">Параметр, используемый как назначение связывания.</param>
        public PushBinding(ISetting<T> sourceSetting, ISetting<T> targetSetting) :
            base(sourceSetting, targetSetting) {
            // The target takes the source value at once, so both hold the same value before any
            // change is raised.
            Sync();
        }

        /// <summary>Не вносит изменений: копирует <paramref name="value"/> с источника.</summary>
        /// <param name="value">Значение загрузки.</param>
        /// <returns>Результат вывода.</returns>
        protected override T Push(T value) { return value; }
    }

    /// <summary>Связывание параметров с синхронизацией назначения, при его создании.</summary>
    /// <typeparam name="TSourceValue">Тип значения параметра-источника.</typeparam>
    /// <typeparam name="TTargetValue">Тип значения параметра-назначения.</typeparam>
    /// <remarks>Значения источника и назначения синхронизируются при создании связывания.</remarks>
    public sealed class PushBinding<TSourceValue, TTargetValue> : BasePushBinding<TSourceValue, TTargetValue> {

        /// <summary>
        /// Converts source values to target values. It is called for the initial sync and on every
        /// source change.
        /// </summary>
        private readonly PushDelegate<TSourceValue, TTargetValue> _push;

        /// <summary>Инициализирует новый экземпляр класса <see cref="PushBinding{TSourceValue, TTargetValue}"/>, и синхронизирует источник с назначением.</summary>
        /// <param name="sourceSetting">Параметр, используемый как источник связывания.</param>
        /// <param name="targetSetting">Параметр, используемый как назначение связывания.</param>
        /// <param name="pushFunc">Делегат PushDelegate использующийся для перемещения значений параметра источника в параметр назначения.</param>
        public PushBinding(ISetting<TSourceValue> sourceSetting, ISetting<TTargetValue> targetSetting, PushDelegate<TSourceValue, TTargetValue> pushFunc) :
            base(sourceSetting, targetSetting) {
            Verify.Argument.IsNotNull(pushFunc, nameof(pushFunc));
            // Must be assigned before the Sync below, which calls Push and through it this
            // delegate. Syncing any earlier would invoke a null delegate.
            _push = pushFunc;
            // The first sync runs here, once the converter exists. For example, with x => x * 2, a
            // source of 5 sets the target to 10.
            Sync();
        }

        /// <summary>Толкает значение с источника на цель (преобразуется, если необходимо).</summary>
        /// <param name="value">Значение загрузки.</param>
        /// <returns>Результат вывода.</returns>
        protected override TTargetValue Push(TSourceValue value) { return _push(value); }
    }
}
