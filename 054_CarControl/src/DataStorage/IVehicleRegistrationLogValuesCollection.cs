/*
 * Declares the read-only field values of a log record, indexable by field id or by field name.
 */
using System.Collections.Generic;

namespace CarControl.DataStorage
{
	public interface IVehicleRegistrationLogValuesCollection : IReadOnlyCollection<IVehicleRegistrationLogFieldValue>
	{
		IVehicleRegistrationLogFieldValue this[long fieldId] { get; }
		IVehicleRegistrationLogFieldValue this[string fieldName] { get; }
	}
}
