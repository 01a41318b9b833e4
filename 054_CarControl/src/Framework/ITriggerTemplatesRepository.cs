/*
 * Holds trigger templates as a non-null list. FindByName may return null when no template matches.
 */
using System.Collections.Generic;
using Dalledor;

namespace CarControl.Framework
{
    /// <summary>
    /// Репозитоий содержащий коллекцию шаблонов триггеров
    /// </summary>
    public interface ITriggerTemplatesRepository
    {
        [NotNull]
        IReadOnlyList<TriggerTemplate> TriggerTemplates { get; }

        [IsMayNotHaveValue]
        TriggerTemplate FindByName(string name);
    }
}
