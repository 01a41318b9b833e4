/*
 * Selects driver references by optional ids, a default flag, or a set of driver ids. Each
 * criterion is nullable and null by default.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public class VehicleDriverReferenceFilter : IFilter
    {
        public long? Id { get; }

        public long? RecordId { get; }

        public long? DriverId { get; }

        /// <summary>
        /// The flag can be null, true or false, so a filter can leave the default state unset.
        /// </summary>
        public bool? IsDefault { get; }

        /// <summary>
        /// The sequence is stored as passed and is not enumerated here, so a lazy sequence runs
        /// only when it is read.
        /// </summary>
        public IEnumerable<long> DriverIds { get; }

        public VehicleDriverReferenceFilter(
            long? id = null,
            long? recordId = null,
            long? driverId = null,
            bool? isDefault = null,
            IEnumerable<long> driverIds = null)
        {
            this.Id = id;
            this.RecordId = recordId;
            this.DriverId = driverId;
            this.IsDefault = isDefault;
            this.DriverIds = driverIds;
        }
    }
}
