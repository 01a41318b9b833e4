/*
 * Pairs a long vehicle reference and a data directory reference with a list of directory records.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
	public interface IVehicleDatabaseReferenceValues
{
long VehicleReference { get; }
IDataDirectoryReference DataDirectoryReference { get; }
IReadOnlyList<IDataDirectoryRecord> DataDirectoryRecords { get; }
	}
}
