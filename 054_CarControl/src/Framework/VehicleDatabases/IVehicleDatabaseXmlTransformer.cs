/*
 * XML variant of database transfer. Export works by database id, and import gets all of its
 * settings from an ImportVehicleDatabaseContext.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.Framework.VehicleDatabases
{
    public interface IVehicleDatabaseXmlTransformer
    {
        Task ExportToFileAsync(string path, long databaseId, CancellationToken cancellationToken, IProgress<IExportData> progress = null);

        /// <summary>
        /// Reports the result as a bool rather than returning an entity.
        /// </summary>
        Task<bool> ImportFromFileAsync(ImportVehicleDatabaseContext context, CancellationToken cancellationToken);
    }
}
