using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Vehicle database filters.
    /// </summary>
    public sealed class VehicleDatabaseFilter : IFilter
    {
        /// <summary>
        /// ID of the required record.
        /// </summary>
        public long? Id { get; }

        /// <summary>
        /// Required entry display order.
        /// </summary>
        public int? Order { get; }

        /// <summary>
        /// Contains with key in database source. Case insensitive. 
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Contains with key in database source. Case insensitive.  
        /// </summary>
        public string ContainsInName { get; }

        /// <summary>
        /// Required display name.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Specifies whether to search for deleted records.
        /// </summary>
        public bool? IsDeleted { get; }

        /// <summary>
        /// Gets range of deleted records.
        /// </summary>
        public Range<DateTime>? DeletedRange { get; }

        /// <summary>
        /// Required database status.
        /// </summary>
        public VehicleDatabaseStatus? Status { get; }

        /// <summary>
        /// Filter by plate.
        /// </summary>
        public VehicleDatabasePlateFilter PlateFilter { get; }

        /// <summary>
        /// Filter by pass template id. 
        /// </summary>
        public long? PassTemplateId { get; }

        /// <summary>
        /// Filter by default vehicle type.
        /// </summary>
        public VehicleTypeForRecordsFilter DefaultVehicleType { get; }

        /// <summary>
        /// Required permission.
        /// </summary>
        public Permissions? Permissions { get; }

        /// <summary>
        /// Gets the filter by instance owner identifier.
        /// </summary>
        public long? InstanceId { get; }

        /// <summary>
        /// Gets the bool value indicating whether to include records of the owner instance in the result.
        /// </summary>
        public bool IncludeInstance { get; }

        /// <summary>
        /// Gets the bool value indicating whether to contain fields with specific display names.
        /// </summary>
        public IEnumerable<string> FieldsDisplayName { get; }

        /// <summary>
        /// Gets the <see cref="VehicleDatabasePermissionFilter"/>.
        /// </summary>
        public VehicleDatabasePermissionFilter PermissionFilter { get; }

        /// <summary>
        /// Creates new instance of the <see cref="VehicleDatabaseFilter"/> class.
        /// </summary>
        /// <param name="id">ID of the required record.</param>
        /// <param name="order">Required entry display order.</param>
        /// <param name="name">Required database technical name.</param>
        /// <param name="displayName">Required display name.</param>
        /// <param name="isDeleted">Specifies whether to search for deleted records.</param>
        /// <param name="deletedRange">Gets range of deleted records.</param>
        /// <param name="status">Required database status.</param>
        /// <param name="permissions">Required permission.</param>
        /// <param name="plateFilter">Filter by plate.</param>
        /// <param name="passTemplateId">Filter with plate templates(plus empty or minus existing).</param>
        /// <param name="defaultVehicleType">Filter by default vehicle type.</param>
        /// <param name="instanceId">Gets the filter by instance owner identifier.</param>
        /// <param name="includeInstance">Gets the bool value indicating whether to include records of the owner instance in the result.</param>
        /// <param name="fieldsDisplayName">Gets the bool value indicating whether to contain fields with specific display names.</param>
        /// <param name="containsInName">Contains in technical name.</param> 
        /// <param name="permissionFilter">Filter for permission.</param>
        public VehicleDatabaseFilter(
            long? id = null,
            int? order = null,
            string name = null,
            string displayName = null,
            bool? isDeleted = null,
            Range<DateTime>? deletedRange = null,
            VehicleDatabaseStatus? status = null,
            Permissions? permissions = null,
            VehicleDatabasePlateFilter plateFilter = null,
            long? passTemplateId = null,
            VehicleTypeForRecordsFilter defaultVehicleType = null,
            long? instanceId = null,
            bool includeInstance = false,
            VehicleDatabasePermissionFilter permissionFilter = null,
            string containsInName = null,
            IEnumerable<string> fieldsDisplayName = null)
        {
            // Every criterion is optional; null, or false for IncludeInstance, means "do not
            // filter by this".
            Id = id;
            Order = order;
            // Name and ContainsInName are separate criteria: their comments say both are
            // case-insensitive matches against the source key, and ContainsInName is the one its
            // parameter comment describes as a containment match.
            Name = name;
            ContainsInName = containsInName;
            IsDeleted = isDeleted;
            // DeletedRange limits matches to records deleted within the range, while IsDeleted
            // chooses between deleted and live records.
            DeletedRange = deletedRange;
            DisplayName = displayName;
            Status = status;
            Permissions = permissions;
            PlateFilter = plateFilter;
            // PassTemplateId filters by a pass template; its parameter comment describes the
            // include-or-exclude behaviour that VehicleDatabasePlateFilter.Includes also offers.
            PassTemplateId = passTemplateId;
            DefaultVehicleType = defaultVehicleType; 
            InstanceId = instanceId;
            // IncludeInstance defaults to false, so records of the owner instance are left out
            // unless requested.
            IncludeInstance = includeInstance;
            PermissionFilter = permissionFilter;
            // FieldsDisplayName is kept as the caller's enumerable without being copied, so it may
            // be enumerated each time the filter is applied.
            FieldsDisplayName = fieldsDisplayName;
        }
    }
}
