/*
 * Immutable optional criteria for selecting territory places. All of them are set through one
 * constructor whose parameters default to null, so callers name only the criteria they need.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class TerritoryPlaceFilter : IFilter
    {
        [CanBeNull]
        public long? Id { get; }

        [CanBeNull]
        public long? VehicleTypeId { get; }

        [CanBeNull]
        public long? TerritoryId { get; }

        [CanBeNull]
        public int? PlacesCount { get; }

        [CanBeNull]
        public int? PlacesOffset { get; }

        /// <summary>
        /// Text criteria are stored as given, including empty strings.
        /// </summary>
        [CanBeNull]
        public string Description { get; }

        [CanBeNull]
        public string Comment { get; }

        [CanBeNull]
        public long? ServerId { get; }

        [CanBeNull]
        public int? OrderId { get; }


        /// <summary>
        /// A nested criterion object, stored by reference; null leaves it unset.
        /// </summary>
        [CanBeNull]
        public SpaceRatioFilter SpaceRatioFilter { get; }

        /// <summary>
        /// Each argument maps one-to-one to the property of the same name.
        /// </summary>
        public TerritoryPlaceFilter(long? id = null, long? vehicleTypeId = null, long? territoryId = null,
                                   int? placesCount = null, int? placesOffset = null,
                                   string description = null, string comment = null,
                                   long? serverId = null, int? orderId = null,
                                   SpaceRatioFilter spaceRatioFilter = null)
        {
            Id = id;
            VehicleTypeId = vehicleTypeId;
            TerritoryId = territoryId;
            PlacesCount = placesCount;
            PlacesOffset = placesOffset;
            Description = description;
            Comment = comment;
            ServerId = serverId;
            OrderId = orderId;
            SpaceRatioFilter = spaceRatioFilter;
        }
    }
}
