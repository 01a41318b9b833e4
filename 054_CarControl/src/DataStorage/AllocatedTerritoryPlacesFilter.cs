/*
 * Immutable set of optional criteria for selecting allocated territory places. It is built once
 * through a constructor whose parameters all default to null, so callers pass only the criteria
 * they need, by name.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Implements IFilter, so it can be passed wherever that interface is expected.
    /// </summary>
    public sealed class AllocatedTerritoryPlacesFilter : IFilter 
    {
        [CanBeNull]
        public long? Id { get; }

        [CanBeNull]
        public long? DatabaseId { get; }

        [CanBeNull]
        public string DatabaseName { get; }

        [CanBeNull]
        public long? TerritoryPlaceId { get; }

        [CanBeNull]
        public int? PlacesCount { get; }

        [CanBeNull]
        public int? PlacesOffset { get; }

        [CanBeNull]
        public long? VehicleTypeId { get; }

        /// <summary>
        /// Server and video-channel criteria are the last two constructor arguments and, like the
        /// rest, stay null unless given.
        /// </summary>
        public long? ServerId { get; }
        public int? VideoChannelId { get; }

        /// <summary>
        /// A nested criterion object of its own type, stored by reference; null leaves it unset.
        /// </summary>
        [CanBeNull]
        public SpaceRatioFilter SpaceRatioFilter { get; }


        public AllocatedTerritoryPlacesFilter(long? id = null, long? databaseId = null, string databaseName = null, 
                                              long? territoryPlaceId = null, int? placesCount = null, long? vehicleTypeId = null,
                                              SpaceRatioFilter spaceRatioFilter = null, long? serverId = null, int? videoChannelId = null)
        {
            Id = id;
            DatabaseId = databaseId;
            DatabaseName = databaseName;
            TerritoryPlaceId = territoryPlaceId;
            PlacesCount = placesCount;
            VehicleTypeId = vehicleTypeId;
            SpaceRatioFilter = spaceRatioFilter;
            ServerId = serverId;
            VideoChannelId = videoChannelId;
        }
    }
}
