/*
 * Contract for one file-format converter that works on vehicle list files by path. It can read a
 * file's header, count its records, find the plate and vehicle-type columns, write records out,
 * and stream rows into an IVehicleDatabaseWriter. Every file operation is asynchronous and takes a
 * CancellationToken. IsOnlyForPlugins and the extension filter properties tell callers which files
 * this converter accepts.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.Framework.VehicleDatabases
{
    public interface IVehicleDatabaseConverter
    {        
    	bool IsOnlyForPlugins
    	{
    		get;
    	}
    	
    	string SupportedFileExtensionsFilter
    	{
    		get;
    	}
    	
    	string SupportedFileExtensionsFilterName
    	{
    		get;
    	}
    	
    	IReadOnlyList<string> SupportedFileExtensions
    	{
    		get;
    	}
    	
    	Task ConvertToFileAsync(string path, IEnumerable<IConvertRecord> records, CancellationToken token);
    	
    	Task<IReadOnlyList<string>> GetHeaderAsync(string path, CancellationToken token);

    	Task<int> GetRecordsCountAsync(string path, CancellationToken token);
    	
    	Task<int> GetPlateColumnIndexAsync(string path, string plateColumnName, CancellationToken token);

    	Task<int> GetVehicleTypeColumnIndexAsync(string path, string columnName, CancellationToken token);

        /// <summary>
        /// Takes both the plate column name and the vehicle-type column name.
        /// </summary>
        Task<IReadOnlyList<string>> GetHeaderWithoutPlateColumnAsync(string path, string plateColumnName, string vehicleTypeColumnName, CancellationToken token);

        /// <summary>
        /// Returns a bool result. The configuration value has the same type that
        /// IVehicleDatabaseWriter.AddToDatabaseAsync takes for each record. Progress is reported as
        /// IImportData.
        /// </summary>
        Task<bool> ConvertFromFileAsync(string path, ImportRecordsUserListType configuration, string plateColumnName,
            string vehicleTypeColumnName, IVehicleDatabaseWriter databaseWriter, IProgress<IImportData> progress, CancellationToken token);
    }
}
