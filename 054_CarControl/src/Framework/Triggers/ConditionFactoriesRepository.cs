using System.Collections.Generic;

namespace CarControl.Framework.Triggers
{
    /// <summary>
    /// Репозиторий фабрик условий.
    /// </summary>
    public class ConditionFactoriesRepository : ImmutableRepositoryBase<IConditionFactory>
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        /// <param name="items">Элементы.</param>
        public ConditionFactoriesRepository(IReadOnlyCollection<IConditionFactory> items) : base(items)
        {
        }
    }
}
