namespace CarControl.Framework.Triggers
{
    using System;

    /// <summary>
    /// Активатор, который никогда не выдает событий.
    /// </summary>
    public sealed class NeverTriggerActivator : IActivator
    {
        /// <summary>
        /// No null checks here, unlike ActivatorBase; the factory and configuration are stored as
        /// given.
        /// </summary>
        public NeverTriggerActivator(IActivatorFactory factory, IActivatorConfiguration configuration)
        {
            this.Factory = factory;
            this.Configuration = configuration;
        }

        /// <summary>
        /// Получает фабрику, создавшую этот активатор.
        /// </summary>
        public IActivatorFactory Factory { get; }

        /// <summary>
        /// Получает конфигурацию активатора.
        /// </summary>
        public IActivatorConfiguration Configuration { get; }

        /// <summary>
        /// Получает имя активатора.
        /// </summary>
        public string Name => "NeverTriggerActivator";

        /// <summary>
        /// Событие, никогда не вызываемое активатором <see cref="NeverTriggerActivator" />.
        /// </summary>
        public event EventHandler<TriggerEventArgs> TriggerEventExecuted
        {
            // Subscriptions are discarded, so handlers are never held and never called.
            add { }
            remove { }
        }
    }
}
