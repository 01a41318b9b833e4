/*
 * Database-level import and export for vehicle lists, generic over the type T that an import
 * returns. Export works by database id, and import builds a named database with a color, vehicle
 * type and pass template. Files and databases can be removed by path or by name.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CarControl.DataStorage;

namespace CarControl.Framework.VehicleDatabases
{
    public interface IVehicleDatabaseTransformer<T> where T : class
    {
        /// <summary>
        /// Here the token comes before progress, while IVehicleDatabaseXmlTransformer puts progress
        /// last and makes it optional.
        /// </summary>
        Task ExportToFileAsync(string path, long databaseId, CancellationToken token, IProgress<IExportData> progress);

        void RemoveFile(string path);
        
        Task<IReadOnlyList<string>> GetHeaderAsync(string path, CancellationToken token);

        /// <summary>
        /// importRecordsType and importType are the two enums declared beside this interface.
        /// </summary>
        Task<T> ImportFromFileAsync(string path, ImportRecordsUserListType importRecordsType, ImportUserListType importType,
            string databaseName, int color, string plateColumnName, IVehicleType type, IPassTemplate passTemplate, CancellationToken token, IProgress<IImportData> progress);

        Task RemoveDatabaseAsync(string databaseName, CancellationToken token);
    }
}
