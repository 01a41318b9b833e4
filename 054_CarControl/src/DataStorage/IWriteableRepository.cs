/*
 * Adds record creation to a generic repository: AddRecord turns a class-typed TData into a
 * TObject, with a Task-returning twin.
 */
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
    public interface IWriteableRepository<TObject, in TFilter, in TOrder, in TData> : IRepository<TObject, TFilter, TOrder>
        where TObject: class
        where TFilter : class, IFilter
        where TData : class
    {
        TObject AddRecord(TData recordData);

        Task<TObject> AddRecordAsync(TData recordData);

    }
}
