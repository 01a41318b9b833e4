/*
 * Fetches VehicleRecordData for a registration log record asynchronously.
 */
using System.Threading;
using System.Threading.Tasks;
using CarControl.DataStorage;

namespace CarControl.Services
{
    public interface IVehicleRecordDataProvider
    {
    	Task<VehicleRecordData> FetchDetailsAsync(VehicleRegistrationLogRecordData record, CancellationToken cancellationToken);
    }
}
