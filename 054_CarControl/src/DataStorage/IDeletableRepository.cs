/*
 * Deletes stored objects one at a time by object, or in bulk by filter returning a count; each
 * operation has an async form taking a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
    public interface IDeletableRepository<TObject, in TFilter>
        where TObject : class
        where TFilter : class, IFilter
    {
        void DeleteRecord(TObject deletedRecord);

        Task DeleteRecordAsync(TObject deletedRecord, CancellationToken cancellationToken);

        int DeleteRecords(TFilter filter);

        Task<int> DeleteRecordsAsync(TFilter   filter, CancellationToken cancellationToken);
    }
}
