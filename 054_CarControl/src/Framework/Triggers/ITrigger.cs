/*
 * A trigger joins one activator, ordered lists of conditions and actions, metadata and a string
 * id. Its OrderId is settable, and it has enable and working flags. It also has a last-activation
 * time, with change events for the working flag and the activation time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CarControl.DataStorage;
using Dalledor;

namespace CarControl.Framework.Triggers
{

    public interface ITrigger : IIdentifiable<string>, IDisposable, INamed
    {
        // Порядковый номер триггера определяет позицию данного триггера в списке триггеров
        int OrderId { get; set; }

        [NotNull]
        TriggerMetadata Metadata { get; }

        [NotNull]
        IActivator Activator { get; }

        [NotNull]
        IReadOnlyList<ICondition> Conditions { get; }

        [NotNull]
        IReadOnlyList<IAction> Actions { get; }

        bool IsEnabled { get; set; }

        event EventHandler<EventArgs> IsWorkingChanged;
        bool IsWorking { get; }

        event EventHandler<EventArgs> LastDateTimeActivatedChanged;
        DateTime LastDateTimeActivated { get; }

        /// <summary>
        /// TryExecute returns Task&lt;bool&gt;, which reports an outcome, while ExecuteActions runs
        /// the actions alone with the same context.
        /// </summary>
        Task<bool> TryExecute(ITriggerContext context);

        Task ExecuteActions(ITriggerContext context);
    }
}
