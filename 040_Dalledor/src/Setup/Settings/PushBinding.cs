namespace Dalledor.Setup.Settings {
    /// <summary>
    /// Представляет собой одностороннюю привязку 
    /// для настроек одного и того же типа.
    /// </summary>
    /// <typeparam name="T">Тип значения.</typeparam>
    public class PushBinding<T> : BasePushBinding<T, T> {
        /// <summary>
        /// Инициализирует новый экземпляр класса
        /// <see cref="PushBinding{T}"/>.
        /// </summary>
        /// <param name="targetSetting">Целевая настройка.</param>
        /// <param name="sourceSetting">Источник значения.</param>
        public PushBinding(ISetting<T> sourceSetting, ISetting<T> targetSetting)
            : base(sourceSetting, targetSetting) {
                  // Copies the source's current value into the target at construction, so both
                  // agree before any change event. Push here is the identity.
                  this.Sync();
        }

        /// <summary>
        /// Проталкивает значение в результирующий параметр.
        /// </summary>
        /// <param name="value">Проталкиваемое значение.</param>
        /// <returns>Протолкнутое значение.</returns>
        protected override T Push(T value) {
            return value;
        }
    }
}
