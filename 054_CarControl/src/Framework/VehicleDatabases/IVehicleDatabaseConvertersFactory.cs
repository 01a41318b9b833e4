/*
 * Picks converters by file extension and exposes the combined file filters. It also picks named
 * columns, such as the plate or driver column, out of a header's column list.
 */
using System.Collections.Generic;

namespace CarControl.Framework.VehicleDatabases
{
    public interface IVehicleDatabaseConvertersFactory
    {
    	string SupportedFileExtensionsFilter
    	{
    		get;
    	}

        string SupportedPluginsFileExtensionsFilter { get; }

        string[] SupportedFileExtensions { get; }

    	string GetPlateColumnName(IEnumerable<string> columns);
    	string GetDebtColumnName(IEnumerable<string> columns);
		string GetEpisodeColumnName(IEnumerable<string> columns);
		string GetDriverColumnName(IEnumerable<string> columns);

		/// <summary>
		/// The fileExtension key should match an entry in SupportedFileExtensions.
		/// </summary>
		IVehicleDatabaseConverter GetConverter(string fileExtension);
    }
}
