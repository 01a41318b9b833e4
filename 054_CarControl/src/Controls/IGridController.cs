/*
 * A refreshable grid controller that also saves changes, blocking or async, reporting success as a
 * bool.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.Controls
{
    public interface IGridController : IRefreshableGridController
    {
        bool SaveChanges();
        Task<bool> SaveChangesAsync(CancellationToken cancellationToken);
    }
}
