/*
 * Write target for converters. Records are added one at a time, and SaveDataRecordsAsync then
 * persists them. IsBufferEmpty shows whether anything is still waiting to be saved.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CarControl.DataStorage;

namespace CarControl.Framework.VehicleDatabases
{
    public interface IVehicleDatabaseWriter
    {
        bool IsBufferEmpty { get; }

        bool AddToDatabaseAsync(IConvertRecord record, ImportRecordsUserListType configuration);

        /// <summary>
        /// progress defaults to null when omitted.
        /// </summary>
        Task SaveDataRecordsAsync(CancellationToken token, IProgress<ProgressReport> progress = null);
    }
}
