namespace Dalledor.Setup.Settings {
    /// <summary>
    /// Представляет одностороннюю привязку для настроек разных типов.
    /// </summary>
    /// <typeparam name="TSourceValue">Тип источника значения.</typeparam>
    /// <typeparam name="TTargetValue">Тип приемника значения.</typeparam>
    public sealed class PushBinding<TSourceValue, TTargetValue> 
        : BasePushBinding<TSourceValue, TTargetValue> {
        /// <summary>
        /// Converts a source value into the target type. It runs once in the constructor and again
        /// on every source change.
        /// </summary>
        private readonly PushDelegate<TSourceValue, TTargetValue> _push;

        /// <summary>
        /// Инициализирует новый экземпляр класса
        /// <see cref="PushBinding{TSourceValue, TTargetValue}"/>.
        /// </summary>
        /// <param name="sourceSetting">Источник значения.</param>
        /// <param name="targetSetting">Целевая настройка.</param>
        /// <param name="pushFunc">Делегат функции проталкивания.</param>
        public PushBinding(
            ISetting<TSourceValue> sourceSetting,
            ISetting<TTargetValue> targetSetting,
            PushDelegate<TSourceValue, TTargetValue> pushFunc)
                : base(sourceSetting, targetSetting) {
                    Verify.Argument.IsNotNull(pushFunc, "pushFunc");

                    this._push = pushFunc;
                    // Must follow the assignment of _push, since Sync calls Push, which invokes
                    // the delegate. The target is set from the converted source value.
                    this.Sync();
        }

        #region Члены BasePushBinding<TSourceValue, TTargetValue>
        protected override TTargetValue Push(TSourceValue value) {
            return this._push(value);
        }
        #endregion
    }
}
