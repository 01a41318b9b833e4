/*
 * Parking place that belongs to a territory and has entry points. It adds counts of used, free and
 * offset places.
 */
using System.Collections.Generic;
using Dalledor;

namespace CarControl.Territories
{
    public interface IParkingZone : IParkingPlace
    {
        [NotNull]
        ITerritoryBrief Territory { get; }

        [NotNull]
        IReadOnlyList<IEntryPoint> EntryPoints { get; }

        /// <summary>
        /// Counts are plain integers.
        /// </summary>
        int UsedPlaces { get; }

        int FreePlaces { get; }

        int OffsetPlaces { get; }
    }
}
