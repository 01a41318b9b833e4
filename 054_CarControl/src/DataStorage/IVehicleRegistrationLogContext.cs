/*
 * Bundles the input to the registration log service's AddRecord: record data, validated decision,
 * similar-find results and collected field values.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
	public interface IVehicleRegistrationLogContext
	{
		VehicleRegistrationLogRecordData RecordData { get; }

		IValidatedDecision ValidatedDecision { get; }

		IReadOnlyList<SimilarFindResult> SimilarFindResults { get; }

		IVehicleRegistrationLogFieldValues FieldValues { get; }
	}
}
