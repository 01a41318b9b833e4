namespace Dalledor.FFmpeg;

/// <summary>
/// A request posted to the playback thread, which completes it.
/// </summary>
public interface IAsyncRequest
{
    AsyncRequestCompletion TryNotifyCompleted();

    bool TryNotifyCanceled();

    bool TryNotifyError(System.Exception exception);
}
