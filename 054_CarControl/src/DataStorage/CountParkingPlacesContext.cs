/*
 * Bundles the inputs for counting parking places: a server, a video channel order id, a vehicle
 * type, and optionally a vehicle database name and a record id to ignore. The constructor checks
 * the two required references first, and every property is read-only, so the values are fixed once
 * the object is built.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class CountParkingPlacesContext
    {
        [NotNull]
        public IServer Server { get; }

        public int VideoChannelOrderId { get; }

        [NotNull]
        public IVehicleType VehicleType { get; }

        [CanBeNull]
        public string VehicleDatabaseName { get; }

        [CanBeNull]
        public long? IgnoredRecordId { get; }

        public CountParkingPlacesContext(
            IServer server,
            int videoChannelOrderId,
            IVehicleType vehicleType,
            string vehicleDatabaseName = null,
            long? ignoredRecordId = null)
        {
            // Both checks run before any assignment, so a null server or vehicle type is rejected
            // before the object holds any state.
            Verify.Argument.IsNotNull(server, nameof(server));
            Verify.Argument.IsNotNull(vehicleType, nameof(vehicleType));

            this.Server = server;
            this.VideoChannelOrderId = videoChannelOrderId;
            this.VehicleType = vehicleType;
            // The database name and the ignored record id default to null when they are not
            // passed.
            this.VehicleDatabaseName = vehicleDatabaseName;
            this.IgnoredRecordId = ignoredRecordId;
        }
    }
}
