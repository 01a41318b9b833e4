/*
 * Turns a cancellation token into a Task that completes successfully, not as canceled, once
 * cancellation is requested; for a token that can never be canceled the task never finishes.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace Dalledor.Framework;

public static class CancellationTokenExtensions
{
    private static async Task AsTaskCore(CancellationToken cancellationToken)
    {
        var tcs = new TaskCompletionSource<bool>();

        using var registration = cancellationToken.Register(() => tcs.TrySetResult(true));

        await tcs.Task.ConfigureAwait(false);
    }

    public static Task AsTask(this CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested)
            return Task.CompletedTask;

        return AsTaskCore(cancellationToken);
    }
}
