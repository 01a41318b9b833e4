/*
 * Declares one stored string value, linking a log entry (LogId, Log) to a field definition
 * (FieldId, Field).
 */
using Dalledor.Primitives;

namespace CarControl.DataStorage
{
	public interface IVehicleRegistrationLogFieldValue : IIdentifiable<long>
	{
		string Value { get; }

		long LogId { get; }

		long FieldId { get; }

		IVehicleRegistrationLogField Field { get; }

		IVehicleRegistrationLogRecord Log { get; }
	}
}
