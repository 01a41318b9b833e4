/*
 * Declares the storage contract for vehicle databases and the entities that belong to them: data
 * records looked up by plate, passes and pass templates, drivers, schedules, and references that
 * link databases and records to data directories. Generic create, fetch and modify operations on
 * IVehicleDatabase come from IModifiableRepository, using VehicleDatabaseFilter,
 * Order<VehicleDatabaseEntryField>, VehicleDatabaseData and VehicleDatabaseModification. The
 * members declared here cover the child entities. Most operations come as a blocking method and a
 * Task-returning twin, but the two forms are not always alike: some async forms add a
 * CancellationToken, some return a different type, and a few exist in only one form. Bulk
 * operations take an optional IProgress<ProgressReport>, which defaults to null.
 */
using System;
using Dalledor.Primitives;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
	public interface IVehicleDatabasesRepository : IModifiableRepository<IVehicleDatabase,VehicleDatabaseFilter, Order<VehicleDatabaseEntryField>,  VehicleDatabaseData, VehicleDatabaseModification>
	{
		string GuestPassesListName { get; }

		/// <summary>
		/// Takes only a filter, with no Order or RequestWindow, so a caller cannot ask for sorting
		/// or paging through this call.
		/// </summary>
		IReadOnlyList<VehicleDatabaseHistoryGroup> FetchHistoryGroup(VehicleDatabasesHistoryGroupsFilter filter);
		Task<IReadOnlyList<VehicleDatabaseHistoryGroup>> FetchHistoryGroupAsync(VehicleDatabasesHistoryGroupsFilter filter, CancellationToken cancellationToken);

		IVehicleDatabase ModifyRecord(long vehicleDatabaseId, VehicleDatabaseModification modification);
		Task<IVehicleDatabase> ModifyRecordAsync(long vehicleDatabaseId, VehicleDatabaseModification modification);

		/// <summary>
		/// Dictionary keys are unique, so a batch holds at most one modification per database id.
		/// The blocking form returns nothing, so a caller that needs the updated entities has to
		/// fetch them again.
		/// </summary>
		void ModifyRecords(IReadOnlyDictionary<long, VehicleDatabaseModification> modifications);
		Task ModifyRecordsAsync(IReadOnlyDictionary<long, VehicleDatabaseModification> modifications, CancellationToken cancellationToken);

		/// <summary>
		/// Uses the same VehicleDataRecordFilter as FetchVehicleDataRecords, so it can be used to
		/// size pages before requesting them with a RequestWindow.
		/// </summary>
		int GetVehicleDataRecordsCount(VehicleDataRecordFilter filter);
		Task<int> GetVehicleDataRecordsCountAsync(VehicleDataRecordFilter filter, CancellationToken cancellationToken);

		IReadOnlyList<IVehicleDataRecord> FetchVehicleDataRecords(VehicleDataRecordFilter filter, Order<VehicleDataRecordEntryField> order, RequestWindow window);
		Task<IReadOnlyList<IVehicleDataRecord>> FetchVehicleDataRecordsAsync(VehicleDataRecordFilter filter, Order<VehicleDataRecordEntryField> order, RequestWindow window, CancellationToken cancellationToken);

		IVehicleDataRecord AddVehicleDataRecord(VehicleDataRecordData data);
		Task<IVehicleDataRecord> AddVehicleDataRecordAsync(VehicleDataRecordData data);

		/// <summary>
		/// The blocking form returns the created records. The async form below returns only a bool
		/// and takes a CancellationToken, so async callers get no entities back.
		/// </summary>
		IReadOnlyList<IVehicleDataRecord> AddVehicleDataRecords(IReadOnlyList<VehicleDataRecordData> vehicleDataRecordsData, IProgress<ProgressReport> progress = default);
		Task<bool> AddVehicleDataRecordsAsync(IReadOnlyList<VehicleDataRecordData> vehicleDataRecordsData, CancellationToken token, IProgress<ProgressReport> progress = null);

		void RemoveVehicleDataRecords(IReadOnlyList<long> vehicleDataRecordIds, IProgress<ProgressReport> progress = null);

		/// <summary>
		/// Removes one record by id and returns a bool. The batch form above returns nothing and
		/// reports progress instead.
		/// </summary>
		bool RemoveVehicleDataRecord(long vehicleDataRecordId);
		Task<bool> RemoveVehicleDataRecordAsync(long vehicleDataRecordId);
		Task RemoveVehicleDataRecordsAsync(IReadOnlyList<long> vehicleDataRecordIds, CancellationToken cancellationToken, IProgress<ProgressReport> progress = default);

		IVehicleDataRecord ModifyVehicleDataRecord(IVehicleDataRecord vehicleDataRecord, VehicleDataRecordModification modification);
		/// <summary>
		/// Keyed by the record object rather than its id, so a key counts as unique according to
		/// IVehicleDataRecord equality.
		/// </summary>
		void ModifyVehicleDataRecords(IReadOnlyDictionary<IVehicleDataRecord, VehicleDataRecordModification> vehicleDataRecordModifications);
		Task<IVehicleDataRecord> ModifyVehicleDataRecordAsync(IVehicleDataRecord vehicleDataRecord, VehicleDataRecordModification modification);
		Task ModifyVehicleDataRecordsAsync(IReadOnlyDictionary<IVehicleDataRecord, VehicleDataRecordModification> vehicleDataRecordModifications, CancellationToken cancellationToken);

		/// <summary>
		/// Pairs one VehicleDatabaseModification with a VehicleDatabaseFilter instead of a list of
		/// ids. It has no blocking form.
		/// </summary>
		Task<bool> ModifyRecordsByFilterAsync(VehicleDatabaseFilter filter, VehicleDatabaseModification modification, CancellationToken cancellationToken);

		/// <summary>
		/// Looks a record up by the plate string alone, with no database id and no
		/// CancellationToken on either form.
		/// </summary>
		IVehicleDataRecord FindVehicleDataRecord(string plate);
		Task<IVehicleDataRecord> FindVehicleDataRecordAsync(string plate);

		void ModifySchedule(long scheduleId, ScheduleModification scheduleModification);
		Task ModifyScheduleAsync(long scheduleId, ScheduleModification scheduleModification);

		IReadOnlyList<IPassTemplate> FetchPassTemplate(PassTemplateFilter filter, Order<PassTemplateEntryField> order, RequestWindow window);

		Task<IReadOnlyList<IPassTemplate>> FetchPassTemplateAsync(PassTemplateFilter filter, Order<PassTemplateEntryField> order, RequestWindow window,
			CancellationToken cancellationToken);

		IPassTemplate AddPassTemplate(PassTemplateData data);
		Task<IPassTemplate> AddPassTemplateAsync(PassTemplateData data);

		/// <summary>
		/// Takes no data, unlike AddPassTemplate, so the repository decides the template's
		/// contents.
		/// </summary>
		IPassTemplate AddDefaultPassTemplate();
		Task<IPassTemplate> AddDefaultPassTemplateAsync();

		IPassTemplate ModifyPassTemplate(IPassTemplate passTemplate, PassTemplateModification modificationData);
		Task<IPassTemplate> ModifyPassTemplateAsync(IPassTemplate passTemplate, PassTemplateModification modificationData);
		bool RemovePassTemplate(long passTemplateId);
		Task<bool> RemovePassTemplateAsync(long passTemplateId);

		/// <summary>
		/// Accepts a filter and a window but no Order, unlike the template and record fetches.
		/// </summary>
		IReadOnlyList<IPass> FetchPass(PassFilter filter, RequestWindow window);
		Task<IReadOnlyList<IPass>> FetchPassAsync(PassFilter filter,  RequestWindow window, CancellationToken cancellationToken);

		/// <summary>
		/// Attaches the new pass to the data record given by id.
		/// </summary>
		IPass AddPass(long dataRecordId, PassData data);
		Task<IPass> AddPassAsync(long dataRecordId, PassData data);

		/// <summary>
		/// Takes a mutable Dictionary rather than IReadOnlyDictionary, and allows one PassData per
		/// long key in each call.
		/// </summary>
		IReadOnlyList<IPass> AddPasses(Dictionary<long, PassData> newPasses);
		Task<IReadOnlyList<IPass>> AddPassesAsync(Dictionary<long, PassData> newPasses);

		IPass ModifyPass(IPass pass, PassModification modificationData);
		Task<IPass> ModifyPassAsync(IPass pass, PassModification modificationData);

		/// <summary>
		/// Exists only in async form and returns the modified passes. The per-pass ModifyPass has
		/// both forms.
		/// </summary>
		Task<IReadOnlyList<IPass>> ModifyPassesAsync(IReadOnlyDictionary<IPass, PassModification> modifications, CancellationToken cancellationToken);

		bool RemovePass(long passId);
		Task<bool> RemovePassAsync(long passId);

		/// <summary>
		/// Only an async form is declared. It shares DriversFilter with FetchDrivers, so it can be
		/// used to page through drivers.
		/// </summary>
		Task<int> GetVehicleDataDriversCountAsync(DriversFilter filter, CancellationToken cancellationToken);

		IReadOnlyList<IVehicleDriver> FetchDrivers(DriversFilter filter, Order<DriversEntryField> order, RequestWindow window);
		Task<IReadOnlyList<IVehicleDriver>> FetchDriversAsync(DriversFilter filter, Order<DriversEntryField> order, RequestWindow window, CancellationToken cancellationToken);

		IVehicleDriver AddVehicleDriver(VehicleDriverData data);
		Task<IVehicleDriver> AddVehicleDriverAsync(VehicleDriverData data);

		IReadOnlyList<IVehicleDriver> AddVehicleDrivers(IReadOnlyList<VehicleDriverData> vehicleDriverData);
		Task<IReadOnlyList<IVehicleDriver>> AddVehicleDriversAsync(IReadOnlyList<VehicleDriverData> vehicleDriverData);

		IVehicleDriver ModifyVehicleDriver(IVehicleDriver vehicleDriver, VehicleDriverModification modification);
		Task<IVehicleDriver> ModifyVehicleDriverAsync(IVehicleDriver vehicleDriver, VehicleDriverModification modification);

		/// <summary>
		/// Both overloads return nothing in blocking form, while the async overloads return a bool.
		/// </summary>
		void DeleteVehicleDriver(long vehicleDriverId);
		void DeleteVehicleDriver(IVehicleDriver vehicleDriver);
		Task<bool> DeleteVehicleDriverAsync(long vehicleDriverId);
		Task<bool> DeleteVehicleDriverAsync(IVehicleDriver vehicleDriver);

		/// <summary>
		/// Takes a list of driver ids, not data record ids.
		/// </summary>
		void RemoveVehicleDriverDataRecords(IReadOnlyList<long> vehicleDriversId);
		Task RemoveVehicleDriverDataRecordsAsync(IReadOnlyList<long> vehicleDriversId, CancellationToken cancellationToken);

		IVehicleDatabaseToDataDirectoryReference AddVehicleDatabaseReference(VehicleDatabaseReferenceData data);
		Task<IVehicleDatabaseToDataDirectoryReference> AddVehicleDatabaseReferenceAsync(VehicleDatabaseReferenceData data, CancellationToken cancellationToken);

		IReadOnlyList<IVehicleDatabaseToDataDirectoryReference> FetchVehicleDatabaseReference(VehicleDatabaseReferenceFilter filter);
		Task<IReadOnlyList<IVehicleDatabaseToDataDirectoryReference>> FetchVehicleDatabaseReferenceAsync(VehicleDatabaseReferenceFilter filter, CancellationToken cancellationToken);

		/// <summary>
		/// Returns a Task even though the name has no Async suffix, and there is no blocking
		/// counterpart.
		/// </summary>
		Task<IVehicleDatabaseToDataDirectoryReference> ModificationVehicleDatabaseReference(long vehicleDatabaseReferenceId,
			VehicleDatabaseReferenceModification modification);
		bool RemoveVehicleDatabaseReference(long databaseId);

		Task<bool> RemoveVehicleDatabaseReferenceAsync(long databaseId);
		/// <summary>
		/// Removes only the listed directory references under a single database id, unlike
		/// RemoveVehicleDatabaseReference, which takes just the id.
		/// </summary>
		void RemoveDataDirectoryReferencesForVehicleDatabaseReference(long databaseId, IReadOnlyList<long> directoryReferences);

		Task RemoveDataDirectoryReferencesForVehicleDatabaseReferenceAsync(long databaseId, IReadOnlyList<long> directoryReferences);

		IVehicleDataRecordReference AddVehicleDataRecordReference(VehicleDataRecordReferenceData data);
		Task<IVehicleDataRecordReference> AddVehicleDataRecordReferenceAsync(VehicleDataRecordReferenceData data);

		IReadOnlyList<IVehicleDataRecordReference> FetchVehicleDataRecordReferences(VehicleDataRecordReferenceFilter filter, RequestWindow requestWindow);
		Task<IReadOnlyList<IVehicleDataRecordReference>> FetchVehicleDataRecordReferencesAsync(VehicleDataRecordReferenceFilter filter, RequestWindow requestWindow,
			CancellationToken cancellationToken);

		/// <summary>
		/// The blocking form removes by reference id, while the async form removes by filter, so
		/// the two can act on different sets.
		/// </summary>
		bool RemoveVehicleDataRecordReference(long vehicleDataRecordReferenceId);
		Task<bool> RemoveVehicleDataRecordReferenceAsync(VehicleDataRecordReferenceFilter filter);

		IVehicleDataRecordReference VehicleDataRecordReferenceModification(long vehicleDataRecordReferenceId,
			VehicleDataRecordReferenceModification modification);
		Task<IVehicleDataRecordReference> VehicleDataRecordReferenceModificationAsync(long vehicleDataRecordReferenceId,
			VehicleDataRecordReferenceModification modification);

		Task<int> GetVehicleDatbaseReferencesCountAsync(VehicleDatabaseReferenceFilter filter);
		int GetVehicleDatbaseReferencesCount(VehicleDatabaseReferenceFilter filter);

		/// <summary>
		/// Moves drivers from one database id to another. The async twin below uses the spelling
		/// ChangeDatabase.
		/// </summary>
		void ChangeDatbaseForVehicleDrivers(long oldDatabaseId, long newDatabaseId);

		Task ChangeDatabaseForVehicleDriversAsync(long oldDatabaseId, long newDatabaseId);

		/// <summary>
		/// isPlateWithoutRegion defaults to false and returns a list, so a plate can match more
		/// than one pass.
		/// </summary>
		IReadOnlyList<IPass> CheckPassForPlate(string plateNumber, bool isPlateWithoutRegion = false);
		Task<IReadOnlyList<IPass>> CheckPassForPlateAsync(string plateNumber, bool isPlateWithoutRegion = false);

		int RemovePassesOnStatus(PassStatus status);
		Task<int> RemovePassesOnSatusAsync(PassStatus passStatus);

		/// <summary>
		/// In the async form the CancellationToken comes before the optional order, because C#
		/// requires optional parameters to come last.
		/// </summary>
		IReadOnlyList<IVehicleDatabase> FetchRecords(IEnumerable<long> vehicleDatabasesId, Order<VehicleDatabaseEntryField>? order = default);
		Task<IReadOnlyList<IVehicleDatabase>> FetchRecordsAsync(IEnumerable<long> vehicleDatabasesId, CancellationToken cancellationToken, Order<VehicleDatabaseEntryField>? order = default);
		void DeleteRecords(IEnumerable<long> vehicleDatabasesId);
		Task DeleteRecordsAsync(IEnumerable<long> vehicleDatabasesId, CancellationToken cancellationToken, IProgress<ProgressReport>? progress = default);

		/// <summary>
		/// The result is nullable, so callers must handle null. includingOrder defaults to false.
		/// </summary>
		IVehicleDatabase? GetLastRecord(bool includingOrder = false);
		Task<IVehicleDatabase?> GetLastRecordAsync(CancellationToken cancellationToken, bool includingOrder = false);

		IReadOnlyList<IVehicleDatabase> FetchRecordsBySid(System.Guid sid);
		Task<IReadOnlyList<IVehicleDatabase>> FetchRecordsBySidAsync(System.Guid sid);

		IReadOnlyList<IVehicleDatabase> FetchRecordsByInstanceId(IEnumerable<long> instanceId);
		Task<IReadOnlyList<IVehicleDatabase>> FetchRecordsByInstanceIdAsync(IEnumerable<long> instanceId, CancellationToken cancellationToken);

		/// <summary>
		/// Goes the opposite way from the plate lookups: it takes a registration-log field filter
		/// and a value and returns a plate string.
		/// </summary>
		string FindPlateNumberByFieldValue(VehicleRegistrationLogFieldsFilter targetFieldFilter, string value);
		Task<string> FindPlateNumberByFieldValueAsync(VehicleRegistrationLogFieldsFilter targetFieldFilter, string value, CancellationToken cancellationToken);

		/// <summary>
		/// An overload of RemoveVehicleDataRecordsAsync that takes database entities instead of
		/// record ids.
		/// </summary>
		Task RemoveVehicleDataRecordsAsync(IReadOnlyList<IVehicleDatabase> vehicleDatabases, CancellationToken cancellationToken, IProgress<ProgressReport> progress = null);

		/// <summary>
		/// Exists only in async form and returns a single IVehicleDatabase built from
		/// VehicleDatabaseMergeData, with optional progress reporting.
		/// </summary>
		Task<IVehicleDatabase> MergeAsync(VehicleDatabaseMergeData data, CancellationToken cancellationToken, IProgress<ProgressReport> progress = null);
	}
}
