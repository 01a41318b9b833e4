/*
 * Lists the edit form factories and holds a default and an active choice.
 */
using System.Collections.Generic;

namespace CarControl.UI
{
    public interface IEditRecordFormSelector
    {
        IReadOnlyList<IEditRecordFormFactory> AvailableFactories { get; }

        IEditRecordFormFactory DefaultFactory { get; }

        /// <summary>
        /// ActiveFactory can be set; DefaultFactory cannot.
        /// </summary>
        IEditRecordFormFactory ActiveFactory { get; set; }
    }
}
