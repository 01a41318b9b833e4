/*
 * Read side of storage: for a filter, tells whether any object matches, counts the matches, or
 * fetches them sorted by an order and limited to a request window. Each query has an async form
 * taking a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
    public interface IRepository<TObject, in TFilter, in TOrder>
        where TObject : class
        where TFilter : class, IFilter
    {
        bool HasAnyRecords(TFilter filter);

        Task<bool> HasAnyRecordsAsync(TFilter filter, CancellationToken cancellationToken);

        int GetRecordsCount(TFilter filter);

        Task<int> GetRecordsCountAsync(TFilter filter, CancellationToken cancellationToken);

        IReadOnlyList<TObject> FetchRecords(TFilter filter, TOrder order, RequestWindow window);

        Task<IReadOnlyList<TObject>> FetchRecordsAsync(TFilter filter, TOrder order, RequestWindow window,
            CancellationToken cancellationToken);
    }
}
