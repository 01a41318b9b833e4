/*
 * Name of a territory, never null.
 */
using Dalledor;

namespace CarControl.Territories
{
    public interface ITerritoryBrief
    {
    	[NotNull]
        string Name { get; }
    }
}
