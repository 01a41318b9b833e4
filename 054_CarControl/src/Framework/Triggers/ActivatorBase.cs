namespace CarControl.Framework.Triggers
{
    using System;
    using Argument = Dalledor.Verify.Argument;

    /// <summary>
    /// Базовый класс для всех активаторов, реализующих <see cref="IActivator" />.
    /// </summary>
    public abstract class ActivatorBase : IActivator
    {
        /// <summary>
        /// Инициализирует объект <see cref="ActivatorBase"/>.
        /// </summary>
        /// <param name="factory">Фабрика, создавшая этот активатор.</param>
        /// <param name="configuration">Конфигурация объекта.</param>
        /// <exception cref="System.NullReferenceException"><paramref name="factory"/> is <c>null</c>.</exception>
        /// <exception cref="System.NullReferenceException"><paramref name="configuration"/> is <c>null</c>.</exception>
        protected ActivatorBase(IActivatorFactory factory, IActivatorConfiguration configuration)
        {
            // Both checks run before assignment, so derived activators can rely on non-null
            // Factory and Configuration.
            Argument.IsNotNull(factory, nameof(factory));
            Argument.IsNotNull(configuration, nameof(configuration));

            this.Factory = factory;
            this.Configuration = configuration;
        }

        /// <summary>
        /// Вызывает метод <see cref="System.EventHandler" /> для события <see cref="TriggerEventExecuted" />.
        /// </summary>
        protected virtual void OnSystemEventExecuted(TriggerEventArgs e)
        {
            // The handler list is copied before the null check, so a subscriber leaving at the
            // same moment does not cause a NullReferenceException; handlers run on the raising
            // thread.
            this.TriggerEventExecuted?.Invoke(this, e);
        }

        /// <summary>
        /// Конфигурация объекта.
        /// </summary>
        public virtual IActivatorConfiguration Configuration { get; }

        /// <summary>
        /// Фабрика, создавшая этот активатор.
        /// </summary>
        public virtual IActivatorFactory Factory { get; }

        /// <summary>
        /// Событие, вызываемое при срабатывании события активатора.
        /// </summary>
        public event System.EventHandler<TriggerEventArgs> TriggerEventExecuted;

        /// <summary>
        /// Получает имя объекта.
        /// </summary>
        public virtual string Name => this.GetType().Name;
    }
}
