using System.Collections.Generic;
using System.Linq;
using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Data log filter.
    /// </summary>
    public sealed class VehicleRegistrationLogFilter: IFilter
    {
        /// <summary>
        /// Log Id.
        /// </summary>
        [CanBeNull]
        public long? Id { get; }

        /// <summary>
        /// records to be ignored.
        /// </summary>
        [CanBeNull]
        public IReadOnlyList<long> IgnoredRecords { get; }

        /// <summary>
        /// Period from-to, in which log records are filtered.
        /// </summary>
        [CanBeNull]
        public Range<System.DateTime>? DateTimeRange { get; }

        /// <summary>
        /// Video channels.
        /// </summary>
        [CanBeNull]
        public IReadOnlyList<IVideoChannelRecord> VideoChannels { get; }

        /// <summary>
        /// Video channels ids with video channel order id.
        /// </summary>
        [CanBeNull]
        public IReadOnlyList<System.Tuple<long, int>> VideoChannelsByOrders { get; }

        /// <summary>
        /// Video channel order id related by video channel.
        /// </summary>
        [CanBeNull]
        public int? VideoChannelOrderId { get; }

        /// <summary>
        /// Server Guid.
        /// </summary>
        [CanBeNull]
        public System.Guid? ServerGuid { get; }

        /// <summary>
        /// Server Id.
        /// </summary>
        [CanBeNull]
        public long? ServerId { get; }

        /// <summary>
        /// The plate.
        /// </summary>
        [CanBeNull]
        public string Plate { get; }

        /// <summary>
        /// Search query.
        /// </summary>
        [CanBeNull]
        public string SearchQuery { get; }

        /// <summary>
        /// Search for a whole word in the search query.
        /// </summary>
        public bool MatchWholeSearchQuery { get; }

        /// <summary>
        /// Match the whole word in plates.
        /// </summary>
        public bool MatchWholePlate { get; }

        /// <summary>
        /// With hard match. Filter plate with hard search.
        /// </summary>
        public bool IsHardMatchRequre { get; }

        /// <summary>
        /// Log status.
        /// </summary>
        [CanBeNull]
        public RecognitionStatus? Status { get; }

        /// <summary>
        /// Data log is moving.
        /// </summary>
        [CanBeNull]
        public StoredMovementDirection? Direction { get; }

        /// <summary>
        /// Data log is passage.
        /// </summary>
        [CanBeNull]
        public ChannelDirection? Passage { get; }

        /// <summary>
        /// Data log is exclude passage.
        /// </summary>
        [CanBeNull]
        public ChannelDirection? ExcludePassage { get; }

        /// <summary>
        /// User created the data log.
        /// </summary>
        [CanBeNull]
        public IUser CreateBy { get; }

        /// <summary>
        /// Plates style.
        /// </summary>
        [CanBeNull]
        public IVehiclePlateStencil PlateStencil { get; }

        /// <summary>
        /// Filter by databases with this log.
        /// </summary>
        [CanBeNull]
        public VehicleRegistrationLogWithVehicleDatabaseFilter VehicleDatabasesFilter { get; }

        /// <summary>
        /// Filter by databases without this log.
        /// </summary>
        [CanBeNull]
        public ExcludedVehicleRegistrationLogFilter ExcludedVehicleDatabasesFilter { get; }

        /// <summary>
        /// Entry has related Id.
        /// </summary>
        [CanBeNull]
        public bool? HasRelatedId { get; }

        /// <summary>
        /// Direction of movement of the car: in or out.
        /// </summary>
        [CanBeNull]
        public string VehicleDirectionName { get; }

        /// <summary>
        /// Entry has been deleted.
        /// </summary>
        [CanBeNull]
        public bool? IsDeleted { get; }

        /// <summary>
        /// Vehicle type ID.
        /// </summary>
        [CanBeNull]
        public long? VehicleTypeId { get; }

        /// <summary>
        /// Search parameter for entering and leaving points of the zone.
        /// </summary>
        [CanBeNull]
        public NullableFilter<long> TerritoryId { get; }

        /// <summary>
        /// Search by territory entry points.
        /// </summary>
        public bool IsSearchByTerritoryEntryPoints { get; }

        /// <summary>
        /// Related spaces ratio filter.
        /// </summary>
        [CanBeNull]
        public SpaceRatioFilter SpaceRatioFilter { get; }

        /// <summary>
        /// Retains link to the original entry if it has been replaced.
        /// </summary>
        public bool IncludeLogRecordInVehicleReferences { get; }

        /// <summary>
        /// Filter by likeness on plate and time of record in optional field.
        /// </summary>
        [CanBeNull]
        public QueryAsSubstringOfFieldFilter QueryAsSubstringOfFieldFilter { get; }

        /// <summary>
        /// Data log filter.
        /// </summary>
        /// <param name="id">Log Id.</param>
        /// <param name="ignoredRecords">records to be ignored.</param>
        /// <param name="dateTimeRange">Period from-to, in which log records are filtered.</param>
        /// <param name="videoChannels">Video channels.</param>
        /// <param name="videoChannelsByOrders">Video channels ids with video channel order id.</param>
        /// <param name="videoChannelOrderId">Video channel order id related by video channel.</param>
        /// <param name="serverGuid">Server Guid.</param>
        /// <param name="serverId">Server Id.</param>
        /// <param name="plate">The plate.</param>
        /// <param name="searchQuery">Search query.</param>
        /// <param name="matchWholeSearchQuery">Search for a whole word in the search query.</param>
        /// <param name="matchWholePlate">Match the whole word in plates.</param>
        /// <param name="isHardMatchRequre">With hard match. Filter plate with hard search.</param>
        /// <param name="status">Log status.</param>
        /// <param name="direction">Data log is moving.</param>
        /// <param name="passage">Data log is passage.</param>
        /// <param name="excludePassage">Data log is exclude passage.</param>
        /// <param name="createBy">User created the data log.</param>
        /// <param name="plateStencil">Plates style.</param>
        /// <param name="vehicleDatabasesFilter">Filter by databases with this log.</param>
        /// <param name="excludedVehicleDatabasesFilter">Filter by databases without this log.</param>
        /// <param name="hasRelatedId">Entry has related Id.</param>
        /// <param name="vehicleDirectionName">Direction of movement of the car: in or out.</param>
        /// <param name="isDeleted">Entry has been deleted.</param>
        /// <param name="vehicleTypeId">Vehicle type ID.</param>
        /// <param name="territoryId">Search parameter for entering and leaving points of the zone.</param>
        /// <param name="isSearchByTerritoryEntryPoints">Search by territory entry points.</param>
        /// <param name="spaceRatioFilter">Related spaces ratio filter.</param>
        /// <param name="includeLogRecordInVehicleReferences">Retains link to the original entry if it has been replaced.</param>
        /// <param name="queryAsSubstringOfFieldFilter">Filter by likeness on plate and time of record in optional field.</param>
        public VehicleRegistrationLogFilter(
            long? id = null,
            IReadOnlyList<long> ignoredRecords = null,
            Range<System.DateTime>? dateTimeRange = null,
            IReadOnlyList<IVideoChannelRecord> videoChannels = null,
            IReadOnlyList<System.Tuple<long, int>> videoChannelsByOrders = null,
            int? videoChannelOrderId = null,
            long? serverId = null,
            System.Guid? serverGuid = null,
            string plate = null,
            string searchQuery = null,
            bool matchWholeSearchQuery = false,
            bool matchWholePlate = false,
            bool isHardMatchRequre = false,
            RecognitionStatus? status = null,
            StoredMovementDirection? direction = null,
            ChannelDirection? passage = null,
            ChannelDirection? excludePassage = null,
            IUser createBy = null,
            IVehiclePlateStencil plateStencil = null,
            VehicleRegistrationLogWithVehicleDatabaseFilter vehicleDatabasesFilter = null,
            ExcludedVehicleRegistrationLogFilter excludedVehicleDatabasesFilter = null,
            bool? hasRelatedId = null,
            string vehicleDirectionName = null,
            bool? isDeleted = null,
            long? vehicleTypeId = null,
            NullableFilter<long> territoryId = null,
            SpaceRatioFilter spaceRatioFilter = null,
            bool isSearchByTerritoryEntryPoints = false,
            bool includeLogRecordInVehicleReferences = false,
            QueryAsSubstringOfFieldFilter queryAsSubstringOfFieldFilter = null)
        {
            // Every criterion is optional; null, or false for the flags, means "do not filter by
            // this".
            Id = id;
            // IgnoredRecords lists record ids removed from the result even when they match the
            // other criteria.
            IgnoredRecords = ignoredRecords;
            DateTimeRange = dateTimeRange;
            VideoChannels = videoChannels;
            // VideoChannelsByOrders pairs a video channel id with its channel order id, as Item1
            // and Item2.
            VideoChannelsByOrders = videoChannelsByOrders;
            VideoChannelOrderId = videoChannelOrderId;
            ServerGuid = serverGuid;
            // The constructor takes serverId before serverGuid, the reverse of how the properties
            // are declared; positional callers such as Clone must follow the parameter order.
            ServerId = serverId;
            Plate = plate;
            SearchQuery = searchQuery;
            MatchWholeSearchQuery = matchWholeSearchQuery;
            // MatchWholePlate applies to Plate and MatchWholeSearchQuery to SearchQuery; the two
            // flags are independent.
            MatchWholePlate = matchWholePlate;
            // IsHardMatchRequre asks for a stricter plate match than MatchWholePlate alone.
            IsHardMatchRequre = isHardMatchRequre;
            Status = status;
            Direction = direction;
            Passage = passage;
            // Passage and ExcludePassage can both be set, selecting one passage direction while
            // excluding another.
            ExcludePassage = excludePassage;
            CreateBy = createBy;
            PlateStencil = plateStencil;
            VehicleDatabasesFilter = vehicleDatabasesFilter;
            ExcludedVehicleDatabasesFilter = excludedVehicleDatabasesFilter;
            HasRelatedId = hasRelatedId;
            VehicleDirectionName = vehicleDirectionName;
            IsDeleted = isDeleted;
            VehicleTypeId = vehicleTypeId;
            // TerritoryId is a NullableFilter, so it can select records with no territory as well
            // as a specific one; null leaves territory unfiltered.
            TerritoryId = territoryId;
            SpaceRatioFilter = spaceRatioFilter;
            IsSearchByTerritoryEntryPoints = isSearchByTerritoryEntryPoints;
            // IncludeLogRecordInVehicleReferences defaults to false, and only Clone offers a short
            // way to change it.
            IncludeLogRecordInVehicleReferences = includeLogRecordInVehicleReferences;
            QueryAsSubstringOfFieldFilter = queryAsSubstringOfFieldFilter;
        }

        /// <summary>
        /// Creates a copy of the filter with the necessary new field IncludeLogRecordInVehicleReferences.
        /// </summary>
        /// <returns>Creates copy of the filter with the necessary new field IncludeLogRecordInVehicleReferences.</returns>
        public VehicleRegistrationLogFilter Clone(bool includeLogRecordInVehicleReferences = false)
        {
            // The arguments are positional and must stay in constructor order: ServerId comes
            // before ServerGuid here. Only IncludeLogRecordInVehicleReferences takes the new
            // argument; every other value, lists and filter objects included, is shared with this
            // instance, not copied.
            return new VehicleRegistrationLogFilter(
                Id,
                IgnoredRecords,
                DateTimeRange,
                VideoChannels,
                VideoChannelsByOrders,
                VideoChannelOrderId,
                ServerId,
                ServerGuid,
                Plate,
                SearchQuery,
                MatchWholeSearchQuery,
                MatchWholePlate,
                IsHardMatchRequre,
                Status,
                Direction,
                Passage,
                ExcludePassage,
                CreateBy,
                PlateStencil,
                VehicleDatabasesFilter,
                ExcludedVehicleDatabasesFilter,
                HasRelatedId,
                VehicleDirectionName,
                IsDeleted,
                VehicleTypeId,
                TerritoryId,
                SpaceRatioFilter,
                IsSearchByTerritoryEntryPoints,
                includeLogRecordInVehicleReferences,
                QueryAsSubstringOfFieldFilter);
        }
    }
}
