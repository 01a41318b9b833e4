/*
 * A virtual grid controller exposing its row collection, marked never null, and reloading either
 * blocking or asynchronously with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using Dalledor;

namespace CarControl.Controls
{
    public interface IRefreshableGridController : IVirtualGridController
    {
        [NotNull]
        IRowCollection Collection { get; }

        void Reload();

        Task ReloadAsync(CancellationToken cancellationToken);
    }
}
