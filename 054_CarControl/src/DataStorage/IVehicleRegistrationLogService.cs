/*
 * Declares the registration log service: a repository of IVehicleRegistrationLogRecord that also
 * adds records from an IVehicleRegistrationLogContext, edits and deletes them, and reports storage
 * use. FreeSpaceEnded is raised with no data, while LogContextCommitFailed carries
 * VehicleRegistrationLogContextCommitFailedEventArgs. Storage use is reported both as an int and
 * as a double ratio per filter.
 */
using Dalledor.Primitives;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
	public interface IVehicleRegistrationLogService : IRepository<IVehicleRegistrationLogRecord, VehicleRegistrationLogFilter, Order<VehicleRegistrationLogEntryField>>
	{
		event System.EventHandler FreeSpaceEnded;

		event System.EventHandler<VehicleRegistrationLogContextCommitFailedEventArgs> LogContextCommitFailed;

		/// <summary>
		/// Takes no RequestWindow, so it returns the whole matching set. Progress reporting is
		/// optional and comes last.
		/// </summary>
		Task<IReadOnlyList<IVehicleRegistrationLogRecord>> FetchRecordsByPartsAsync(VehicleRegistrationLogFilter filter, Order<VehicleRegistrationLogEntryField> order, CancellationToken cancellationToken, System.IProgress<ProgressReport>? progress = default);

		/// <summary>
		/// Returns an AddRecordOperationResult rather than the created record.
		/// </summary>
		AddRecordOperationResult AddRecord(IVehicleRegistrationLogContext context);

		Task<AddRecordOperationResult> AddRecordAsync(IVehicleRegistrationLogContext context);

		Range<System.DateTime> GetTimestampRange(VehicleRegistrationLogFilter filter);

		Task<Range<System.DateTime>> GetTimestampRangeAsync(VehicleRegistrationLogFilter filter, CancellationToken cancellationToken);

		Task<IReadOnlyList<IVehicleRegistrationLogField>> GetVehicleRegistrationLogFieldsAsync(VehicleRegistrationLogFieldsFilter filter);

		Task<IReadOnlyList<IVehicleDataField>> GetVehicleDataFieldsAsync();

		IVehicleRegistrationLogRecord ModifyRecord(IVehicleRegistrationLogRecord record, VehicleRegistrationLogModification modification);

		Task<IVehicleRegistrationLogRecord> ModifyRecordAsync(IVehicleRegistrationLogRecord record, VehicleRegistrationLogModification modification);

		bool DeleteRecord(IVehicleRegistrationLogRecord record);

		Task<bool> DeleteRecordAsync(IVehicleRegistrationLogRecord record);
		/// <summary>
		/// Removes by filter and returns an int, whereas DeleteRecords below removes by id list and
		/// returns nothing.
		/// </summary>
		int RemoveRecords(VehicleRegistrationLogFilter filter, System.IProgress<ProgressReport>? progress = default);

		Task<int> RemoveRecordsAsync(VehicleRegistrationLogFilter filter, CancellationToken cancellationToken, System.IProgress<ProgressReport>? progress = default);

		Task<IReadOnlyList<TerritoryStatistic>> FetchTerritoriesStatisticAsync(CancellationToken cancellationToken);

		int LimitRecordsInContext { get; }

		double GetOccupiedSpaceRatio(VehicleRegistrationLogFilter filter);

		Task<double> GetOccupiedSpaceRatioAsync(VehicleRegistrationLogFilter filter, CancellationToken cancellationToken);

		/// <summary>
		/// Returns a dictionary keyed by IPlateData with a Size for each entry. Both logId and
		/// videoChannels default to null.
		/// </summary>
		Task<IReadOnlyDictionary<IPlateData, Size>> FetchPlateDatasAsync(RequestWindow window, long? logId = null, IReadOnlyList<IVideoChannelRecord>? videoChannels = null);

		/// <summary>
		/// Returns a Task without an Async suffix. It takes the same optional channel list as
		/// FetchPlateDatasAsync, so it can be used to size that method's windows.
		/// </summary>
		Task<int> PlateDatasCount(IReadOnlyList<IVideoChannelRecord>? videoChannels = null);

		void ClearFileStream();

		Task ClearFileStreamAsync();

		void DeleteRecords(IReadOnlyList<long> recordsId);

		Task DeleteRecordsAsync(IReadOnlyList<long> recordsId);

		/// <summary>
		/// The result is nullable, so callers must handle the case where no id is returned.
		/// </summary>
		long? GetLastRecordId();

		Task<long?> GetLastRecordIdAsync(CancellationToken cancellationToken);

		int GetOccupiedSpace(VehicleRegistrationLogFilter filter);

		Task<int> GetOccupiedSpaceAsync(VehicleRegistrationLogFilter filter, CancellationToken cancellationToken);
	}
}
