/*
 * Stores data directories and what hangs off them: records holding per-field string values,
 * references that map directory fields onto vehicle registration log fields, and the reference
 * values tied to vehicle databases. Most operations come as a blocking method and an async twin;
 * bulk operations take lists, dictionaries or filters and return counts, while single ones return
 * the changed entity or a bool. Inherited members add modifying and deleting a directory passed as
 * an object.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
    public interface IDataDirectoriesRepository : 
        IModifiableRepository<IDataDirectory, DataDirectoriesFilter, Order<DataDirectoryEntryField>, 
            DataDirectoryData, DataDirectoryModification>
    {
        #region Modification

        /// <summary>
        /// Modifies a directory found by id, whereas the inherited ModifyRecord takes the directory
        /// object itself.
        /// </summary>
        IDataDirectory ModifyRecord(long dataDirectoryId, DataDirectoryModification modification);
        Task<IDataDirectory> ModifyRecordAsync(long dataDirectoryId, DataDirectoryModification modification);
        /// <summary>
        /// Modifications are keyed by directory id, and a dictionary holds each key once, so one
        /// directory gets at most one modification per call.
        /// </summary>
        IReadOnlyList<IDataDirectory> ModifyRecords(IReadOnlyDictionary<long, DataDirectoryModification> modifications);
        Task<IReadOnlyList<IDataDirectory>> ModifyRecordsAsync(
            IReadOnlyDictionary<long, DataDirectoryModification> modifications, CancellationToken cancellationToken);

        #endregion

        #region Reading records

        /// <summary>
        /// Record queries take a record filter, not the directory filter used by the inherited
        /// directory queries.
        /// </summary>
        bool HasAnyRecords(DataDirectoryRecordsFilter filter);

        Task<bool> HasAnyRecordsAsync(DataDirectoryRecordsFilter filter, CancellationToken cancellationToken);

        int GetRecordsCount(DataDirectoryRecordsFilter filter);

        Task<int> GetRecordsCountAsync(DataDirectoryRecordsFilter filter, CancellationToken cancellationToken);

        /// <summary>
        /// Records come back paged by the request window and sorted by
        /// DataDirectoryRecordEntryField keys.
        /// </summary>
        IReadOnlyList<IDataDirectoryRecord> FetchRecords(DataDirectoryRecordsFilter filter,
            Order<DataDirectoryRecordEntryField> order, RequestWindow window);

        Task<IReadOnlyList<IDataDirectoryRecord>> FetchRecordsAsync(DataDirectoryRecordsFilter filter,
            Order<DataDirectoryRecordEntryField> order, RequestWindow window, CancellationToken cancellationToken);

        #endregion

        #region Modification records values and records

        /// <summary>
        /// Edits a single field value by its value id, whereas ModifyDataDirectoryRecord changes a
        /// whole record through a modification object.
        /// </summary>
        IDataDirectoryFieldValue ModifyRecordValue(long valueId, string newValue);

        Task<IDataDirectoryFieldValue> ModifyRecordValueAsync(long valueId, string newValue);

        IDataDirectoryRecord ModifyDataDirectoryRecord(long dataDirectoryRecordId,
            DataDirectoryRecordModification modification);

        Task<IDataDirectoryRecord> ModifyDataDirectoryRecordAsync(long dataDirectoryRecordId,
            DataDirectoryRecordModification modification);

        #endregion

        #region Create records and records values

        /// <summary>
        /// This overload adds whole directories from their data, while the next adds record data
        /// under one existing directory id; both return an int.
        /// </summary>
        int AddRecords(IReadOnlyList<DataDirectoryData> datas);

        Task<int> AddRecordsAsync(IReadOnlyList<DataDirectoryData> datas);
        
        int AddRecords(long dataDirectoryId, IReadOnlyList<DataDirectoryRecordData> recordsData);

        Task<int> AddRecordsAsync(long dataDirectoryId, IReadOnlyList<DataDirectoryRecordData> recordsData);

        #endregion

        #region Deleting records and records values

        /// <summary>
        /// Removal comes in three shapes: one id returning a bool, a list of ids returning an int,
        /// or a directory filter returning an int.
        /// </summary>
        bool RemoveRecord(long removedRecord);

        Task<bool> RemoveRecordAsync(long removedRecord);

        int RemoveRecords(IReadOnlyList<long> removedRecords);

        Task<int> RemoveRecordsAsync(IReadOnlyList<long> removedRecords);

        Task<int> RemoveRecordsAsync(IReadOnlyList<long> removedDataDirectories, CancellationToken cancellationToken);

        /// <summary>
        /// The filter here is the storage IFilter over directories, carrying both a predicate and
        /// an expression, in place of a list of ids.
        /// </summary>
        int RemoveRecords(IFilter<IDataDirectory> filter);

        Task<int> RemoveRecordsAsync(IFilter<IDataDirectory> filter, CancellationToken cancellationToken);

        #endregion

        #region Reading references

        /// <summary>
        /// Reads references paged and sorted the same way records are, with
        /// DataDirectoryReferenceEntryField as the sort key.
        /// </summary>
        IReadOnlyList<IDataDirectoryReference> FetchReferences(DataDirectoryReferencesFilter filter,
            Order<DataDirectoryReferenceEntryField> order, RequestWindow window);

        Task<IReadOnlyList<IDataDirectoryReference>> FetchReferencesAsync(DataDirectoryReferencesFilter filter,
            Order<DataDirectoryReferenceEntryField> order, RequestWindow window, CancellationToken cancellationToken);

        #endregion

        #region Creating references

        /// <summary>
        /// A new reference is created under the directory with the given id, from its reference
        /// data.
        /// </summary>
        IDataDirectoryReference AddReference(long dataDirectoryId, DataDirectoryReferenceData data);

        Task<IDataDirectoryReference> AddReferenceAsync(long dataDirectoryId, DataDirectoryReferenceData data);

        #endregion

        #region Modification references

        IDataDirectoryReference ModifyDataDirectoryReference(long dataDirectoryReferenceId,
            DataDirectoryReferenceModification modification);

        Task<IDataDirectoryReference> ModifyDataDirectoryReferenceAsync(long dataDirectoryReferenceId,
            DataDirectoryReferenceModification modification);

        #endregion

        #region Deleting references

        bool RemoveReference(long dataDirectoryReferenceId);

        Task<bool> RemoveReferenceAsync(long dataDirectoryReferenceId);

        #endregion

        /// <summary>
        /// Creates one value for a record and field pair given by their ids.
        /// </summary>
        IDataDirectoryFieldValue CreateValue(long dataDirectoryRecordId, long dataDirectoryFieldId, string value);

        Task<IDataDirectoryFieldValue> CreateValueAsync(long dataDirectoryRecordId,
            long dataDirectoryFieldId, string value);

        /// <summary>
        /// The FetchRecordsFor overloads select by vehicle database id, database object or filter,
        /// all yielding reference values tied to vehicle databases.
        /// </summary>
        IReadOnlyList<IVehicleDatabaseReferenceValues> FetchRecordsFor(long vehicleDatabaseId);

        Task<IReadOnlyList<IVehicleDatabaseReferenceValues>> FetchRecordsForAsync(long vehicleDatabaseId);

        IReadOnlyList<IVehicleDatabaseReferenceValues> FetchRecordsFor(IVehicleDatabase vehicleDatabase);

        /// <summary>
        /// Unlike its neighbours, this async overload takes a filter over database-to-directory
        /// references and a cancellation token.
        /// </summary>
        Task<IReadOnlyList<IVehicleDatabaseReferenceValues>> FetchRecordsForAsync(
            IFilter<IVehicleDatabaseToDataDirectoryReference> filter, CancellationToken cancellationToken);

        Task<IReadOnlyList<IVehicleDatabaseReferenceValues>> FetchRecordsForAsync(
            IVehicleDatabase vehicleDatabase);

        IReadOnlyList<IDataDirectoryFieldReference> FetchFieldsReference(DataDirectoryFieldsReferencesFilter filter);

        Task<IReadOnlyList<IDataDirectoryFieldReference>> FetchFieldsReferenceAsync(
            DataDirectoryFieldsReferencesFilter filter, CancellationToken cancellationToken);

        IReadOnlyList<IVehicleDatabaseReferenceValues> FetchRecordsFor(IFilter<IVehicleDatabaseToDataDirectoryReference> filter);

        /// <summary>
        /// Returns directory records rather than reference values, and has no blocking twin.
        /// </summary>
        Task<IReadOnlyList<IDataDirectoryRecord>> FetchReferenceRecordsAsync(IFilter<IDataDirectoryReference> filter,
            CancellationToken cancellationToken);

        /// <summary>
        /// Removes references matching a filter and returns a count, beside RemoveReference, which
        /// takes one id and returns a bool.
        /// </summary>
        int RemoveReferences(DataDirectoryReferencesFilter filter);
        
        Task<int> RemoveReferencesAsync(DataDirectoryReferencesFilter filter, CancellationToken cancellationToken);
    }
}
