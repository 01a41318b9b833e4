/*
 * Parking place with a name, place count and vehicle type, none of which may be null. The vehicle
 * database may be null.
 */
using CarControl.DataStorage;
using Dalledor;

namespace CarControl.Territories
{
    public interface IParkingPlace
    {
		[NotNull]
        string Name { get; }

        int PlacesCount { get; }
        
        [NotNull]
        IVehicleType VehicleType { get; }
        
        /// <summary>
        /// May be null.
        /// </summary>
        [CanBeNull]
        IVehicleDatabase VehicleDatabase { get; }
    }
}
