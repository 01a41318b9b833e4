/*
 * Checks asynchronously, with cancellation, whether the application configuration is correct.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CarControl
{
    public interface IApplicationConfigurationChecker
    {
        Task<bool> CheckCorrectnessAsync(CancellationToken cancellationToken);
    }
}
