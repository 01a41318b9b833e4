namespace CarControl.Framework.Triggers
{
    using System.Collections.Generic;

    /// <summary>
    /// Репозиторий фабрик активаторов состояния.
    /// </summary>
    public class ActivatorFactoriesRepository : ImmutableRepositoryBase<IActivatorFactory>
    {
        #region Constructors

        /// <summary>
        /// Инициализирует фабрики событий переданной коллекцией.
        /// </summary>
        /// <param name="items">Коллекция фабрик активаторов.</param>
        public ActivatorFactoriesRepository(IReadOnlyCollection<IActivatorFactory> items) : base(items)
        {
        }

        #endregion
    }
}
