namespace Dalledor.Setup.Settings {
    /// <summary>
    /// Прелставляет собой одностороннюю привязку к настройкам разного типа.
    /// </summary>
    /// <typeparam name="TSourceValue">Тип источника значения.</typeparam>
    /// <typeparam name="TTargetValue">Тип приемника значения.</typeparam>
    public sealed class PullBinding<TSourceValue, TTargetValue> 
        : BasePullBinding<TSourceValue, TTargetValue>  {
        /// <summary>
        /// Converts a target value into the source type. It runs once in the constructor and again
        /// on every target change.
        /// </summary>
        private readonly PullDelegate<TSourceValue, TTargetValue> _pull;

        /// <summary>
        /// Инициализирует новый экземпляр класса
        /// <see cref="PullBinding{TSourceValue, TTargetValue}"/>.
        /// </summary>
        /// <param name="sourceSetting">Источник значения.</param>
        /// <param name="targetSetting">Целевая настройка.</param>
        /// <param name="pullFunc">Делегат преобразования значения.</param>
        public PullBinding(
            ISetting<TSourceValue> sourceSetting,
            ISetting<TTargetValue> targetSetting,
            PullDelegate<TSourceValue, TTargetValue> pullFunc)
            : base(sourceSetting, targetSetting) {
                // This is checked only after the base constructor has subscribed to the target's
                // event.
                Verify.Argument.IsNotNull(pullFunc, "pullFunc");

                this._pull = pullFunc;
                // Must follow the assignment of _pull, since Sync calls Pull, which invokes the
                // delegate. The source is set from the converted target value.
                this.Sync();
        }

        /// <summary>
        /// Выполняет захват значения из приемника.
        /// </summary>
        /// <param name="value">Значение приемника.</param>
        /// <returns>
        /// Захваченное значение, предварительно преобразованное.
        /// </returns>
        protected override TSourceValue Pull(TTargetValue value) {
            return this._pull(value);
        }
    }
}
