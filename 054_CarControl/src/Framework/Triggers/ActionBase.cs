namespace CarControl.Framework.Triggers
{
    using System.Threading.Tasks;
    using Argument = Dalledor.Verify.Argument;

    /// <summary>
    /// Базовый класс для всех действий, реализующих <see cref="IAction"/>.
    /// </summary>
    public abstract class ActionBase : IAction
    {
        /// <summary>
        /// Инициализирует объект <see cref="ActionBase"/>.
        /// </summary>
        /// <param name="factory">Фабрика, создавшая это действие.</param>
        /// <param name="configuration">Конфигурация объекта.</param>
        /// <exception cref="System.NullReferenceException"><paramref name="factory"/> is <c>null</c>.</exception>
        /// <exception cref="System.NullReferenceException"><paramref name="configuration"/> is <c>null</c>.</exception>
        protected ActionBase(IActionFactory factory, IActionConfiguration configuration)
        {
            // Both checks run before any assignment, so a derived action never sees a null factory
            // or configuration.
            Argument.IsNotNull(factory, nameof(factory));
            Argument.IsNotNull(configuration, nameof(configuration));

            this.Factory = factory;
            this.Configuration = configuration;
        }

        /// <summary>
        /// Выполняет действие.
        /// </summary>
        /// <param name="context">Контекст выполнения действия.</param>
        public abstract void Execute(IActionContext context);

        /// <summary>
        /// Получает объект, представляющий завершенное состояние асинхронной операции.
        /// </summary>
        /// <returns>Завершенная задача <see cref="Task"/>.</returns>
        private static Task GetCompletedTask()
        {
            // Built once for the static field and shared by all actions, so overrides can return
            // it from async methods without allocating.
            var completionSource = new TaskCompletionSource<object>();
            completionSource.TrySetResult(null);
            return completionSource.Task;
        }
        
        /// <summary>
        /// Завершенная задача <see cref="Task"/>.
        /// </summary>
        protected static readonly Task CompletedTask = GetCompletedTask();

        /// <summary>
        /// Конфигурация объекта.
        /// </summary>
        public virtual IActionConfiguration Configuration { get; }

        /// <summary>
        /// Фабрика, создавшая это действие.
        /// </summary>
        public virtual IActionFactory Factory { get; }

        /// <summary>
        /// Получает имя объекта.
        /// </summary>
        public virtual string Name => GetType().Name;

        /// <summary>
        /// Получает предпочтительный режим выполнения действия.
        /// </summary>
        /// <remarks>
        /// Данный метод является системным и возможно будет удален в будущем.
        /// </remarks>
        public virtual ExecuteMode PreferredExecuteMode => ExecuteMode.PreferAsync;

        /// <summary>
        /// Асинхронно выполняет действие.
        /// </summary>
        /// <param name="context">Контекст выполнения действия.</param>
        /// <remarks>
        /// Данный метод является системным и возможно будет удален в будущем.
        /// В реализации этого метода необходимо использовать метод <see cref="Execute(IActionContext)"/>
        ///  или реализовыввать логику выполения аналогичную ему для избежания исключений в момент запуска.
        /// </remarks>
        public virtual Task ExecuteAsync(IActionContext context) => Task.Run(() => this.Execute(context));
    }
}
