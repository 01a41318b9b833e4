namespace CarControl.Framework.Triggers
{
    using System.Threading.Tasks;
    using Argument = Dalledor.Verify.Argument;

    /// <summary>
    /// Базовый класс для всех условий, реализующих <see cref="ICondition" />.
    /// </summary>
    public abstract class ConditionBase : ICondition
    {
        /// <summary>
        /// Инициализирует объект <see cref="ConditionBase"/>.
        /// </summary>
        /// <param name="factory">Фабрика, создавшая это условие.</param>
        /// <param name="configuration">Конфигурация объекта.</param>
        /// <exception cref="System.NullReferenceException"><paramref name="factory"/> is <c>null</c>.</exception>
        /// <exception cref="System.NullReferenceException"><paramref name="configuration"/> is <c>null</c>.</exception>
        protected ConditionBase(IConditionFactory factory, IConditionConfiguration configuration)
        {
            // Both checks run before assignment, so Factory and Configuration are never null in a
            // derived condition.
            Argument.IsNotNull(factory, nameof(factory));
            Argument.IsNotNull(configuration, nameof(configuration));

            // The virtual properties are auto-properties set only here; an override that hides
            // them must supply its own values.
            this.Factory = factory;
            this.Configuration = configuration;
        }

        /// <summary>
        /// Проверяет, удовлетворяется ли условие.
        /// </summary>
        /// <param name="context">Контекст выполнения проверки. Содержит метаданные, описывающие срабатывание и должен предоставлять службы, необходимые для выполнения проверки.</param>
        /// <returns>Результат успешно выполненной проверки.</returns>
        public abstract bool Check(ITriggerContext context);

        /// <summary>
        /// Конфигурация объекта.
        /// </summary>
        public virtual IConditionConfiguration Configuration { get; }

        /// <summary>
        /// Фабрика, создавшая это условие.
        /// </summary>
        public virtual IConditionFactory Factory { get; }

        /// <summary>
        /// Асинхронно проверяет, удовлетворяется ли условие.
        /// </summary>
        /// <remarks>
        /// Данный метод является системным и возможно будет удален в будущем.
        /// В реализации этого метода необходимо использовать метод <see cref="Check(ITriggerContext)" />
        /// или реализовыввать логику выполения аналогичную ему для избежания исключений в момент запуска.
        /// </remarks>
        /// <param name="context">Контекст выполнения проверки. Содержит метаданные, описывающие срабатывание и должен предоставлять службы, необходимые для выполнения проверки.</param>
        /// <returns>Результат успешно выполненной проверки.</returns>
        public virtual Task<bool> CheckAsync(ITriggerContext context) => Task.FromResult(this.Check(context));

        /// <summary>
        /// Получает или устанавливает предпочтительный режим выполнения условия.
        /// </summary>
        /// <remarks>
        /// Данный метод является системным и возможно будет удален в будущем.
        /// </remarks>
        public virtual ExecuteMode PreferredExecuteMode => ExecuteMode.PreferSync;

        /// <summary>
        /// Получает имя объекта.
        /// </summary>
        public virtual string Name => this.GetType().Name;
    }
}
