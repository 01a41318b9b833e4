/*
 * Counts parking places or parking space, either from a count context or from a registration log
 * record, with one more variant counting places by space ratio. Every operation has a blocking
 * form and an async form taking a cancellation token. Space counting returns its own result type,
 * CountParkingSpaceResult, while every place count shares CountParkingPlacesResult.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
    public interface IParkingService
    {
        CountParkingPlacesResult CountParkingPlaces(CountParkingPlacesContext context);

        Task<CountParkingPlacesResult> CountParkingPlacesAsync(CountParkingPlacesContext context,
            CancellationToken cancellationToken);

        CountParkingPlacesResult CountParkingPlaces(IVehicleRegistrationLogRecord record);

        Task<CountParkingPlacesResult> CountParkingPlacesAsync(IVehicleRegistrationLogRecord record,
            CancellationToken cancellationToken );

        CountParkingSpaceResult CountParkingSpace(IVehicleRegistrationLogRecord record);

        Task<CountParkingSpaceResult> CountParkingSpaceAsync(IVehicleRegistrationLogRecord record,
            CancellationToken cancellationToken);

        CountParkingPlacesResult CountParkingPlacesBySpaceRatio(IVehicleRegistrationLogRecord record);

        Task<CountParkingPlacesResult> CountParkingPlacesBySpaceRatioAsync(IVehicleRegistrationLogRecord record,
            CancellationToken cancellationToken);
    }
}
