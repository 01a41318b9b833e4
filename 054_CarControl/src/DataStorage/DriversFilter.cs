/*
 * Describes optional criteria for searching drivers: identity, text fields, status, creator and
 * creation time, plus lists of driver ids and vehicle database ids to exclude. Every criterion
 * except SearchQuery has a public setter, so it can be adjusted after construction.
 */
using System;
using System.Collections.Generic;
using Dalledor;

namespace CarControl.DataStorage
{
    public class DriversFilter : IFilter
    {
        public long? Id { get; set; } = null;
        public long? DatabaseId { get; set; } = null;
        public string FullName { get; set; } = null;
        public string DocumentNumber { get; set; } = null;
        public string PhoneNumber { get; set; } = null;
        public VehicleDriverStatus? Status { get; set; } = null;
        public long? CreatedById { get; set; } = null;
        public DateTime? CreatedOn { get; set; } = null;
        /// <summary>
        /// Null means no exclusion list was given; the list reference is stored as passed, not
        /// copied.
        /// </summary>
        public IReadOnlyList<long> ExcludedIds { get; set; } = null;
        /// <summary>
        /// The element type is long?, so a null entry can appear among the excluded database ids.
        /// </summary>
        public IReadOnlyList<long?> ExcludedVehicleDatabaseIds { get; set; } = null;


        // Вспомогательное свойство
        public string SearchQuery { get; }

        /// <summary>
        /// SearchQuery can be set only here, since it has no setter.
        /// </summary>
        public DriversFilter(long? id = null, long? databaseId = null, string fullName = null, string documentNumber = null,
        string phoneNumber = null, VehicleDriverStatus? status = null, long? createdById = null,
        DateTime? createdOn = null, string searchQuery = null, 
        IReadOnlyList<long> excludedIds = null, IReadOnlyList<long?> excludedVehicleDatabaseIds = null)
        {
            Id = id;
            DatabaseId = databaseId;
            FullName = fullName;
            DocumentNumber = documentNumber;
            PhoneNumber = phoneNumber;
            Status = status;
            CreatedById = createdById;
            CreatedOn = createdOn;
            SearchQuery = searchQuery;
            ExcludedIds = excludedIds;
            ExcludedVehicleDatabaseIds = excludedVehicleDatabaseIds;
        }
    }
}
