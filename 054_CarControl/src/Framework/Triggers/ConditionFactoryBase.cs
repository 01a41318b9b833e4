namespace CarControl.Framework.Triggers
{
    using Dalledor.Localization;

    /// <summary>
    /// Базовый класс фабрики условий.
    /// </summary>
    public abstract class ConditionFactoryBase : IConditionFactory
    {
        /// <summary>
        /// Тип создаваемого условия.
        /// </summary>
        public abstract System.Type ConditionType { get; }

        /// <summary>
        /// Создает условие.
        /// </summary>
        /// <param name="configuration">Конфигурация условия.</param>
        /// <exception cref="System.NullReferenceException"><paramref name="configuration"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="configuration"/> is not a configuration supported by this factory.</exception>
        /// <returns>Условие, удовлетворяющее <paramref name="configuration"/>.</returns>
        public abstract ICondition CreateCondition(IConditionConfiguration configuration);

        /// <summary>
        /// Создает конфигурацию условия по умолчанию.
        /// </summary>
        /// <returns>Конфигурация условия по умолчанию.</returns>
        public abstract IConditionConfiguration CreateDefaultConfiguration();

        /// <summary>
        /// Создает компонент управления данным условием.
        /// </summary>
        /// <param name="configuration">Текущая конфигурация условия.</param>
        /// <returns>Компонент управления данным условием.</returns>
        public abstract IConfigurableControl CreateSetupControl(IConditionConfiguration configuration);

        /// <summary>
        /// Локлазационный скоуп данной фабрики.
        /// </summary>
        protected LocalizationScope LocalizationScope => new(this.LocalizationPrefix);

        /// <summary>
        /// Префикс для базового контекста локализации всех элементов этой фабрики. <c>Automarshal.Triggers.ConditionFactory</c>.
        /// </summary>
        protected string LocalizationPrefix => $"Automarshal.Triggers.{this.GetType().Name}";

        /// <summary>
        /// Получает заголовок объекта.
        /// </summary>
        public virtual IStringSource DisplayName => new LocalizedString(this.LocalizationScope + "DisplayName");

        /// <summary>
        /// Имя к которому подставляется префикс локализации условия <c>Automarshal.Triggers.ConditionFactory</c>.
        /// </summary>
        public virtual string Name => this.GetType().Name;

        /// <summary>
        /// Создает условие.
        /// </summary>
        /// <exception cref="System.ArgumentException">Фабрика не поддерживает конфигурацию, возвращаемую CreateDefaultConfiguration.</exception>
        /// <returns>Условие, удовлетворяющее конфигурации возвращаемой CreateDefaultConfiguration.</returns>
        public virtual ICondition CreateDefaultCondition()
        {
            // Fails in the same way as CreateCondition if the default configuration is not
            // supported.
            return this.CreateCondition(this.CreateDefaultConfiguration());
        }
    }
}
