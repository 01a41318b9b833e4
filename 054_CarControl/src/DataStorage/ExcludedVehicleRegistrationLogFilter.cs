/*
 * Describes a registration log filter: a flag for unmatched vehicles and an optional list of
 * vehicle database instance ids to exclude.
 */
using Dalledor;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public sealed class ExcludedVehicleRegistrationLogFilter
    {
        public bool IncludeUnmatchedVehicles { get; }

        [CanBeNull]
        public IReadOnlyList<long> ExcludedVehicleDatabaseInstanceIds { get; }

        public ExcludedVehicleRegistrationLogFilter(bool includeUnmatchedVehicles, IReadOnlyList<long> excludedVehicleDatabaseInstanceIds = null)
        {
            this.IncludeUnmatchedVehicles = includeUnmatchedVehicles;
            // The list reference is stored as given, and null is accepted when no ids are
            // supplied.
            this.ExcludedVehicleDatabaseInstanceIds = excludedVehicleDatabaseInstanceIds;
        }
    }
}
