/*
 * Lists the search form factories and holds a default and an active choice.
 */
using System.Collections.Generic;

namespace CarControl.UI
{
    public interface ISearchFormSelector
    {
        IReadOnlyList<ISearchFormFactory> AvailableFactories { get; }

        ISearchFormFactory DefaultFactory { get; }

        ISearchFormFactory ActiveFactory { get; set; }
    }
}
