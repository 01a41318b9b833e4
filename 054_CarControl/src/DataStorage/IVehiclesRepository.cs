/*
 * Declares a vehicle lookup by similarity: a SimilarFindContext goes in and a SimilarFindResult
 * comes out, either synchronously or as a cancellable Task.
 */
using System.Threading;
using System.Threading.Tasks;
using Dalledor.Geometry;

namespace CarControl.DataStorage
{
    public interface IVehiclesRepository
    {
        SimilarFindResult SimilarFind(SimilarFindContext context);

        Task<SimilarFindResult> SimilarFindAsync(SimilarFindContext context, CancellationToken cancellationToken);
    }
}
