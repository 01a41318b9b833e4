/*
 * Extends a writeable repository with modifying an object from modification data, returning the
 * resulting object, and deleting an object. Unlike IDeletableRepository, the async delete here
 * takes no cancellation token and there is no delete by filter.
 */
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
    public interface IModifiableRepository<TObject, in TFilter, in TOrder, in TData, in TModificationData> :
        IWriteableRepository<TObject, TFilter, TOrder, TData>
        where TObject : class
        where TFilter : class, IFilter
        where TData : class
        where TModificationData : class
    {
        TObject ModifyRecord(TObject modificationRecord, TModificationData modificationData);

        Task<TObject> ModifyRecordAsync(TObject modificationRecord, TModificationData modificationData);

        void DeleteRecord(TObject deletedRecord);

        Task DeleteRecordAsync(TObject deletedRecord);
    }
}
