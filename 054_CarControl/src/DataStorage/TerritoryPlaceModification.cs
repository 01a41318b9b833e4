/*
 * Holds requested changes to one territory place, including moving it to another territory; each
 * property is null until set.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class TerritoryPlaceModification
    {
        [CanBeNull]
        public long? NewVehicleTypeId { get; set; } = null;

        [CanBeNull]
        public long? NewTerritoryId { get; set; } = null;

        [CanBeNull]
        public int? NewPlacesCount { get; set; } = null;

        [CanBeNull]
        public int? NewPlacesOffset { get; set; } = null;

        [CanBeNull]
        public string NewDescription { get; set; } = null;

        [CanBeNull]
        public string NewComment { get; set; } = null;
    }
}
