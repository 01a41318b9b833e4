/*
 * Declares the definitions of registration-log fields (type, order, name, display name and
 * permissions) and a writeable repository for them. On top of the base operations, the repository
 * removes fields, modifies one field or a batch keyed by field id, pages through a field's stored
 * values, and checks whether a field is linked to the vehicle database.
 */
using Dalledor.Primitives;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
	public interface IVehicleRegistrationLogField : IIdentifiable<long>
	{
		string Type { get; }

		int Order { get; }

		string Name { get; }

		string DisplayName { get; }

		Permissions Permissions { get; }
	}

	public interface IVehicleRegistrationLogFieldsRepository : IWriteableRepository<IVehicleRegistrationLogField, VehicleRegistrationLogFieldsFilter, Order<VehicleRegistrationLogFieldsEntryField>, VehicleRegistrationLogFieldData>
	{
		bool RemoveRecord(long fieldId);

		Task<bool> RemoveRecordAsync(long fieldId);

		IVehicleRegistrationLogField ModifyRecord(IVehicleRegistrationLogField field, VehicleRegistrationLogFieldModification modification);

		Task<IVehicleRegistrationLogField> ModifyRecordAsync(IVehicleRegistrationLogField field, VehicleRegistrationLogFieldModification modification);

		/// <summary>
		/// The dictionary is keyed by field id, so a batch holds at most one modification per
		/// field. It returns the modified fields.
		/// </summary>
		Task<IReadOnlyList<IVehicleRegistrationLogField>> ModifyRecordsAsync(IReadOnlyDictionary<long, VehicleRegistrationLogFieldModification> modifications,
			CancellationToken cancellationToken);

		/// <summary>
		/// Returns the raw string values of one field, limited by a RequestWindow.
		/// </summary>
		IReadOnlyList<string> FetchValues(long fieldId, RequestWindow window);

		Task<IReadOnlyList<string>> FetchValuesAsync(long fieldId, RequestWindow window, CancellationToken cancellationToken);

		Task<IReadOnlyList<IVehicleRegistrationLogField>> AddRecordsAsync(IReadOnlyList<VehicleRegistrationLogFieldData> recordDatas, CancellationToken cancellationToken);
		/// <summary>
		/// Takes an array of field ids and returns an int, unlike the single-field remove, which
		/// returns a bool.
		/// </summary>
		Task<int> RemoveRecordsAsync(long[] fieldIds, CancellationToken cancellationToken);
		bool HasRelatedToVehicleDatabase(long fieldId);
		Task<bool> HasRelatedToVehilceDatabaseAsync(long fieldId);
	}
}
