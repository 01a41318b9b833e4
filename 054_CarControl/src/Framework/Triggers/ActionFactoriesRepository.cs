namespace CarControl.Framework.Triggers
{
    using System.Collections.Generic;

    /// <summary>
    /// Хранилище фабрик действий.
    /// </summary>
    public class ActionFactoriesRepository : ImmutableRepositoryBase<IActionFactory>
    {
        /// <summary>
        /// Инициализирует <see cref="ActionFactoriesRepository"/> переданным списком фабрик.
        /// </summary>
        /// <param name="factories">Список фабрик доступных для действий.</param>
        public ActionFactoriesRepository(IReadOnlyCollection<IActionFactory> factories) : base(factories)
        {
        }
    }
}
