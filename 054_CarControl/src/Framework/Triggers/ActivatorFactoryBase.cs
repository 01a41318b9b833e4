namespace CarControl.Framework.Triggers
{
    using Dalledor.Localization;

    /// <summary>
    /// Базовый класс для фабрик активаторов.
    /// </summary>
    public abstract class ActivatorFactoryBase : IActivatorFactory
    {
        public abstract System.Type ActivatorType { get; }

        /// <summary>
        /// Создает активатор.
        /// </summary>
        /// <param name="configuration">Конфигурация активатора.</param>
        /// <exception cref="System.NullReferenceException"><paramref name="configuration" /> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="configuration" /> is not a configuration supported by this factory.</exception>
        /// <returns>Активатор, удовлетворяющий <paramref name="configuration" />.</returns>
        public abstract IActivator CreateActivator(IActivatorConfiguration configuration);

        /// <summary>
        /// Создает конфигурацию активатора по умолчанию.
        /// </summary>
        /// <returns>Конфигурация активатора по умолчанию.</returns>
        public abstract IActivatorConfiguration CreateDefaultConfiguration();

        /// <summary>
        /// Создает компонент управления данным активатором.
        /// </summary>
        /// <param name="configuration">Текущая конфигурация активатора.</param>
        /// <returns>Компонент управления данным активатором.</returns>
        public abstract IConfigurableControl CreateSetupControl(IActivatorConfiguration configuration);

        /// <summary>
        /// Локлазационный скоуп данной фабрики.
        /// </summary>
        protected LocalizationScope LocalizationScope => new LocalizationScope(this.LocalizationPrefix);

        /// <summary>
        /// Префикс для базового контекста локализации всех элементов этой фабрики.
        /// </summary>
        protected string LocalizationPrefix => $"Automarshal.Triggers.{this.GetType().Name}";

        /// <summary>
        /// The scope and key are concatenated to name the "DisplayName" entry under this factory's
        /// prefix, and the result is a lazy localized source rather than a string.
        /// </summary>
        public IStringSource DisplayName => new LocalizedString(this.LocalizationScope + "DisplayName");
        
        /// <summary>
        /// Имя к которому подставляется префикс локализации активатора <c>Automarshal.Triggers.ActivatorFactory</c>.
        /// </summary>
        public virtual string Name => this.GetType().Name;

        /// <summary>
        /// Создает активатор.
        /// </summary>
        /// <exception cref="System.ArgumentException">Фабрика не поддерживает конфигурацию, возвращаемую CreateDefaultConfiguration.</exception>
        /// <returns>Активатор, удовлетворяющий конфигурации возвращаемой CreateDefaultConfiguration.</returns>
        public virtual IActivator CreateDefaultActivator()
        {
            // Any exception from CreateActivator on the default configuration propagates to the
            // caller.
            return this.CreateActivator(this.CreateDefaultConfiguration());
        }
    }
}
