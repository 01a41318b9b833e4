namespace CarControl.Framework.Triggers
{
    using Dalledor.Localization;

    /// <summary>
    /// Базовый класс фабрики действий.
    /// </summary>
    public abstract class ActionFactoryBase : IActionFactory
    {
        /// <summary>
        /// Тип создаваемого действия.
        /// </summary>
        public abstract System.Type ActionType { get; }

        /// <summary>
        /// Создает действие.
        /// </summary>
        /// <param name="configuration">Конфигурация действия.</param>
        /// <exception cref="System.NullReferenceException"><paramref name="configuration" /> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="configuration" /> is not a configuration supported by this factory.</exception>
        /// <returns>Действие, удовлетворяющее <paramref name="configuration" />.</returns>
        public abstract IAction CreateAction(IActionConfiguration configuration);

        /// <summary>
        /// Создает конфигурацию действия по умолчанию.
        /// </summary>
        /// <returns>Конфигурация действия по умолчанию.</returns>
        public abstract IActionConfiguration CreateDefaultConfiguration();

        /// <summary>
        /// Создает компонент управления данным действием.
        /// </summary>
        /// <param name="configuration">Текущая конфигурация действия.</param>
        /// <returns>Компонент управления данным действием.</returns>
        public abstract IConfigurableControl CreateSetupControl(IActionConfiguration configuration);

        /// <summary>
        /// Локлазиционный скоуп данной фабрики.
        /// </summary>
        protected LocalizationScope LocalizationScope => new(this.LocalizationPrefix);

        /// <summary>
        /// Префикс для базового контекста локализации всех элементов этой фабрики. <c>Automarshal.Triggers.ActionFactory</c>.
        /// </summary>
        protected string LocalizationPrefix => $"Automarshal.Triggers.{this.GetType().Name}";

        /// <summary>
        /// Имя к которому подставляется префикс локализации действия <c>Automarshal.Triggers.ActionFactory</c>.
        /// </summary>
        public virtual string Name => this.GetType().Name;

        /// <summary>
        /// Группа, в которой размещается данное действие.
        /// </summary>
        public virtual ActionGroup ActionGroup => ActionGroup.NoGroup;

        /// <summary>
        /// Получает заголовок объекта.
        /// </summary>
        public virtual string DisplayName => this.LocalizationScope.GetLocalizedString("DisplayName");

        /// <summary>
        /// Создает действие.
        /// </summary>
        /// <exception cref="System.ArgumentException">Фабрика не поддерживает конфигурацию, возвращаемую CreateDefaultConfiguration.</exception>
        /// <returns>Действие, удовлетворяющее конфигурации возвращаемой CreateDefaultConfiguration.</returns>
        public virtual IAction CreateDefaultAction()
        {
            // Fails in the same way as CreateAction when the default configuration is not
            // supported by this factory.
            return this.CreateAction(this.CreateDefaultConfiguration());
        }
    }
}
