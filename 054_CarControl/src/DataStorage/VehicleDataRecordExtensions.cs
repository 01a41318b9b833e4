/*
 * Picks the most recently created pass of a vehicle record; the record itself must not be null.
 */
using System.Linq;
using Dalledor;

namespace CarControl.DataStorage
{
    public static class VehicleDataRecordExtensions
    {
        public static IPass GetTopPriorityPass(this IVehicleDataRecord vehicleDataRecord)
        {
            Verify.Argument.IsNotNull(vehicleDataRecord, nameof(vehicleDataRecord));

            // Gives null when Passes is null or empty.
            return vehicleDataRecord.Passes
                ?.OrderByDescending(x => x.CreatedOn)
                ?.FirstOrDefault();
        }
    }
}
