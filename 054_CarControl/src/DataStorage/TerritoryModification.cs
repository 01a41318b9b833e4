/*
 * Collects requested changes to a territory, with every property starting null. It covers the
 * territory's text fields and, for places, entry points and allocated places, both the items to
 * add and the changes keyed by id. Places and entry points also carry lists of ids to remove.
 */
using System.Collections.Generic;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class TerritoryModification
    {
        [CanBeNull]
        public string NewName { get; set; } = null;

        [CanBeNull]
        public string NewDescription { get; set; } = null;

        [CanBeNull]
        public string NewComment { get; set; } = null;

        [CanBeNull]
        public IReadOnlyList<TerritoryPlaceData> NewPlaces { get; set; } = null;

        [CanBeNull]
        public IReadOnlyDictionary<long, TerritoryPlaceModification> PlacesModification { get; set; } = null;

        [CanBeNull]
        public IReadOnlyList<long> RemovedPlaces { get; set; } = null;

        [CanBeNull]
        public IReadOnlyList<TerritoryEntryPointData> NewEntryPoints { get; set; } = null;

        [CanBeNull]
        public IReadOnlyDictionary<long, TerritoryEntryPointModification> EntryPointsModification { get; set; } = null;

        [CanBeNull]
        public IReadOnlyList<long> RemovedEntryPoints { get; set; } = null;

        // AllocatedTerritoryPlaces
        public IReadOnlyList<AllocatedTerritoryPlaceData> NewAllocatedPlaces { get; set; } = null;

        /// <summary>
        /// Allocated places have additions and keyed changes but no removal list.
        /// </summary>
        public IReadOnlyDictionary<long, AllecatedTerritoryPlaceModification> AllocatedPlacesModification { get; set; } = null;
    }
}
