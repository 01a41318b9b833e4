/*
 * Typed counterpart of the saving grid controller, its rows restricted to row controllers of type
 * T, with the same bool-returning save methods.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.Controls
{
    public interface IGridController<T> : IRefreshableGridController<T> where T : IRowController
    {
        bool SaveChanges();
        Task<bool> SaveChangesAsync(CancellationToken cancellationToken);
    }
}
