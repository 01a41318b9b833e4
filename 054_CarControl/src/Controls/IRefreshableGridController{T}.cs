/*
 * Typed refreshable controller: Collection hides the base property with a typed row collection,
 * while Reload and ReloadAsync are redeclared with the same signatures.
 */
using System.Threading;
using System.Threading.Tasks;
using Dalledor;

namespace CarControl.Controls
{
    public interface IRefreshableGridController<T> : IRefreshableGridController where T : IRowController
    {
        [NotNull]
        IRowCollection<T> Collection { get; }

        void Reload();

        Task ReloadAsync(CancellationToken cancellationToken);
    }
}
