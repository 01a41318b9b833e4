/*
 * Fetches details for a registration log record asynchronously, as one result or as a pair.
 */
using System.Threading;
using System.Threading.Tasks;
using CarControl.DataStorage;
using Dalledor;

namespace CarControl.Services
{
    public interface IVehicleRecordDetailsProvider
    {
        Task<VehicleRecordDetails> FetchDetailsAsync(IVehicleRegistrationLogRecord record, CancellationToken cancellationToken);

        /// <summary>
        /// Returns two detail objects together in a Tuple.
        /// </summary>
        Task<System.Tuple<VehicleRecordDetails, VehicleRecordDetails>> FetchDetailsForDoublePlate(IVehicleRegistrationLogRecord record,
            CancellationToken cancellationToken);
    }
}
