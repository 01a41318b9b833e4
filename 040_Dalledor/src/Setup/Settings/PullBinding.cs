namespace Dalledor.Setup.Settings {
    /// <summary>
    /// Представляет собой одностороннюю привязку к настроке.
    /// </summary>
    /// <typeparam name="T">Тип значения.</typeparam>
    public class PullBinding<T> : BasePullBinding<T, T> {
        /// <summary>
        /// Инициализирует новый экземпляр класса
        /// <see cref="PullBinding{T}"/>.
        /// </summary>
        /// <param name="targetSetting">Целевая настройка.</param>
        /// <param name="sourceSetting">Источник значения.</param>
        public PullBinding(ISetting<T> sourceSetting, ISetting<T> targetSetting)
            : base(sourceSetting, targetSetting) {
                // Copies the target's current value into the source at construction, so both agree
                // before any change event. Pull here is the identity, so no conversion happens.
                this.Sync();
        }

        /// <summary>
        /// Выполняет захват значения из приемника.
        /// </summary>
        /// <param name="value">Захватываемое значение.</param>
        /// <returns>Захваченное значение.</returns>
        protected override T Pull(T value) {
            return value;
        }
    }
}
