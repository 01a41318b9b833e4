/*
 * Immutable description of a group of places for one vehicle type: the place count, the offset,
 * and an optional description and comment. Nothing is validated, so zero or negative counts are
 * stored as given.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class TerritoryPlaceData
    {
        public long VehicleTypeId { get; }

        public int PlacesCount { get; }

        public int PlacesOffset { get; }

        [CanBeNull]
        public string Description { get; }

        [CanBeNull]
        public string Comment { get; }


        public TerritoryPlaceData(long vehicleTypeId, int placesCount, int placesOffset, string description = null, string comment = null)
        {
            VehicleTypeId = vehicleTypeId;
            PlacesCount = placesCount;
            PlacesOffset = placesOffset;
            Description = description;
            Comment = comment;
        }
    }
}
