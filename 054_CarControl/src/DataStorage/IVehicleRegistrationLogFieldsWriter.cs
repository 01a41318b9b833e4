/*
 * Declares a writer that stores field values by field id, either as a ready string or as a
 * function of a writer context, and reports whether it is frozen.
 */
namespace CarControl.DataStorage
{
	public interface IVehicleRegistrationLogFieldsWriter
	{
		bool IsFrozen { get; }

		void Write(long fieldId, string value);

		void Write(long fieldId, System.Func<IVehicleRegistrationLogFieldsWriterContext, string> value);
	}
}
