/*
 * Supplies the vehicle data records and related metadata to the function overload of
 * IVehicleRegistrationLogFieldsWriter.Write.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
	public interface IVehicleRegistrationLogFieldsWriterContext
	{
		IReadOnlyList<IVehicleDataRecord> VehicleDataRecords { get; }

		RelatedMetadata RelatedMetadata { get; }
	}
}
